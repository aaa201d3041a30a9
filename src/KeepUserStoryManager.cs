/*
 * Handles the two choices on the keep-user panel of the VIP story page: leave for the categories
 * scene, or stay and scroll to the registration form.
 */
using DG.Tweening;
using UnityEngine;

public class KeepUserStoryManager : MonoBehaviour
{
    [SerializeField] private GameObject Canvas2;

    public void OnExit()
    {
        {
            UsingFirebaseAnalytic.instance.TrackingMathMHBLBuy();
        }

        // The panel is hidden by scaling it to zero while the waiting indicator shows and the
        // scene loads half a second later.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        this.Delay(() =>
        {
            Define.loadScene(Define.SCENE_CATEGORIES);
        }, 0.5f);
    }

    public void OnRegister()
    {
        // Needs a RegisterVipStoryManager in the scene, which scrolls its content up to the form.
        FindObjectOfType<RegisterVipStoryManager>().OnScrollToTop();

        {
            UsingFirebaseAnalytic.instance.TrackingMathMHBLClose();
        }

        this.gameObject.SetActive(false);
    }
}
