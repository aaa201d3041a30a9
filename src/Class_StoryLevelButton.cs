/*
 * Acts as one tab button. It carries a serialized index, reports that index to a callback
 * registered by its panel on click, and shows selection only by alpha, keeping the RGB of its
 * color. Both alpha methods do nothing when there is no ProceduralImage on the object.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class Class_StoryLevelButton : MonoBehaviour
{
    [SerializeField]
    private int currentIndex;

    private Action<int> onButtonClicked;

    private ProceduralImage currentImage;

    private void Awake()
    {
        currentImage = GetComponent<ProceduralImage>();
    }

    public void RegisterAction(Action<int> action)
    {
        onButtonClicked = action;
    }

    public void OnClickCurrent()
    {
        onButtonClicked?.Invoke(currentIndex);
    }

    public void ResetToDefault()
    {
        if (currentImage)
        {
            Color newColor = currentImage.color;
            newColor.a = 1f;

            currentImage.color = newColor;
        }
    }

    public void SetHideCurrent()
    {
        if (currentImage)
        {
            Color newColor = currentImage.color;
            newColor.a = 0f;

            currentImage.color = newColor;
        }
    }
}
