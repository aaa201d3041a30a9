/*
 * Tab button that passes its serialized index to the one callback set by RegisterAction, where a
 * later call replaces the earlier one, and shows its slider while chosen.
 */
using System;
using UnityEngine;

public class StickerTypeButton : MonoBehaviour
{
    [SerializeField] private int currentIndex;
    [SerializeField] private GameObject _slider;
    private Action<int> onButtonClicked;
    public void RegisterAction(Action<int> action)
    {
        onButtonClicked = action;
    }
    public void OnClickCurrent()
    {
        onButtonClicked?.Invoke(currentIndex);
    }
    public void OnChoose(bool _isChoose)
    {
        if (_slider)
        {
            _slider.SetActive(_isChoose);
        }
    }
}
