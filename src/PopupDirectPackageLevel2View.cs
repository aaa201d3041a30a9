/*
 * Tracks views and clicks of the level-2 package popup. Buying spawns a parent-gate prefab under
 * the same parent, routes its equation result to the home manager, then destroys this popup.
 * Closing also destroys it, and every destruction resets the home manager's current popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupDirectPackageLevel2View : MonoBehaviour {
    [SerializeField] GameObject m_ParentGadePrf;

    void OnEnable() {
        UsingFirebaseAnalytic.instance.Package2PopupViewTracking();
    }

    public void OnBtnBuyPackageLevel2Clicked() {
        UsingFirebaseAnalytic.instance.Package2PopupClickTracking();
        if (m_ParentGadePrf != null) {
            var obj = Instantiate(m_ParentGadePrf, transform.parent);
            var parentGadeView = obj.GetComponent<Home.ParentGade.ParentGateView>();
            if (parentGadeView != null && HomeManager.instance != null) {
                parentGadeView.CallbackResultEquation = new(HomeManager.instance.CallbackResultEquation);
            }

            // Destroy sits inside the prefab check, so without a prefab the buy button leaves the
            // popup open.
            Destroy(gameObject);
        }
    }

    public void OnBtnClosePopupClicked() {
        Destroy(gameObject);
    }

    void OnDestroy() {
        HomeManager.instance?.ResetPopupCurrent();
    }
}
