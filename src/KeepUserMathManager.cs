/*
 * Handles two buttons of a popup: one logs an analytics event, hides the popup, shows a wait
 * indicator and reloads the current math level half a second later; the other scrolls the
 * registration view to the top and deactivates the popup.
 */
using UnityEngine;

public class KeepUserMathManager : MonoBehaviour
{
    [SerializeField] private GameObject Canvas2;
    
    public void OnExit()
    {
        UsingFirebaseAnalytic.instance.TrackingMathMHBLBuy();
        // Zero scale hides the popup while keeping the object active, since the delayed scene load
        // below is scheduled on this component.
        gameObject.transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        },.5f);
    }
    
    public void OnRegister()
    {
        FindObjectOfType<RegisterVipMathManager>().OnScrollToTop();
        UsingFirebaseAnalytic.instance.TrackingMathMHBLClose();
        gameObject.SetActive(false);
    }
}
