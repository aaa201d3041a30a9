/*
 * Full-screen register popup. On start it places its two buttons for the screen shape, records the
 * Home_Popup_Full origin, marks a popup open, logs a view and loads data. Register defers every
 * state change to the callback run after DEFINE.TIME_LOADING. Close resets the source and posts
 * the home tutorial event.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace IxtaNix
{
    public class PopupFullController : PopupBase
    {
        [SerializeField]
        private RectTransform _rectBtnCTA;
        [SerializeField]
        private RectTransform _rectBtnClose;
        // Start is called before the first frame update
        void Start()
        {
            setPositionButtonByScreen();
            DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Popup_Full;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
            GetDataByType().Forget();
        }

        public void OnClickRegister()
        {
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            TaskUtil.Delay(this, () =>
            {
                // Because these steps run after the delay, isPopupAlive stays set while the
                // loading circle shows.
                DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
                DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Home_Popup_Full;
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);

        }


        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            Destroy(gameObject);
        }

        private void setPositionButtonByScreen()
        {
            // The taller layout applies only when DEFINE.isScreenRabbit holds and neither iPad
            // check reports an iPad. In that case the CTA sits at y 180 and close at (-75, -145),
            // versus y 115 and (-75, -80) otherwise, so each button moves 65 units outward.
            if (DEFINE.isScreenRabbit && !Define.IsIpad() && !FullScreen.instance.IsIpad())
            {
                _rectBtnCTA.anchoredPosition = new Vector2(0, 180f);
                _rectBtnClose.anchoredPosition = new Vector2(-75f, -145f);
            }
            else
            {
                _rectBtnCTA.anchoredPosition = new Vector2(0, 115f);
                _rectBtnClose.anchoredPosition = new Vector2(-75f, -80f);
            }
        }
    }
}
