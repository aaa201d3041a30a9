/*
 * List cell used as a next or previous button: SetData stores the direction value and callback,
 * and a click passes that value back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NextAndPreviousLiveClassItem : CellLiveClassView
{
    private UnityAction<int> callBackClicked;
    private int typeClick;

    /// <summary>
    /// Write-only from outside, because the getter is private.
    /// </summary>
    public int TypeClick
    {
        private get
        {
            return typeClick;
        }
        set
        {
            typeClick = value;
        }
    }

    public override void SetData(int nextOrPrevious, UnityAction<int> actionCallback)
    {
        TypeClick = nextOrPrevious;
        callBackClicked = actionCallback;
    }

    public void OnBtnClicked()
    {
        Debug.Log("Type Click: " + TypeClick);
        // With no callback set, a click only logs.
        callBackClicked?.Invoke(TypeClick);
    }
  
}
