/*
 * Gift-box UI component that reports a popup view each time it is enabled. On click, it stores its
 * SOURCE_MHBL as the current source and asks the home screen to show the spin box.
 */
using UnityEngine;
using UnityEngine.UI;
using IxtaNix;
using TMPro;

namespace IxtaNix
{
    public class GiftBox : MonoBehaviour
    {
        public SOURCE_MHBL type;

        private RectTransform _recTransform;

        void Start()
        {
            _recTransform = GetComponent<RectTransform>();
            // Unity runs Start once, after the first OnEnable, so the 100-unit upward shift on PC
            // is applied only once per instance.
            if (Define.isPC()) //pc
            {
                _recTransform.anchoredPosition = new Vector2(_recTransform.anchoredPosition.x, _recTransform.anchoredPosition.y + 100);
            }
        }

        private void OnEnable()
        {
            if (Flashsale.isON())
            {
                Flashsale.TrackingIxtaNix_ViewPopup(type.ToString());
            }
            else
            {
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup(type.ToString());
            }
        }

        public void OnClickGift()
        {
           this.PostEvent(EventID.HOME_CANCEL_ALL_CORORINE);

            // sourceMHBL and stateGame are set before HOME_SHOW_SPIN_BOX is posted, so handlers of
            // that event see this box's type.
            DataManager.Instance.ixtaNixConfig.sourceMHBL = type;
            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;

            this.PostEvent(EventID.HOME_SHOW_SPIN_BOX);

            if (Flashsale.isON())
            {
                Flashsale.TrackingIxtaNix_CTA_click();
            }
            else
            {
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_click();
            }
        }
    }
}
