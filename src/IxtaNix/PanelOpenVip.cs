/*
 * Popup that loads data, marks a popup open and logs a view on start. Register hides it, logs the
 * click, posts the loading-circle and limit-part events, then loads the MHBL scene after
 * DEFINE.TIME_LOADING.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
	public class PanelOpenVip : PopupBase
	{
		void Start ()
		{
			GetDataByType().Forget();
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
      UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
		}

		public void OnClickRegister()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			transform.localScale = Vector3.zero;
			this.PostEvent (EventID.SHOW_LOADING_CIRCLE, true);
        this.PostEvent(EventID.L1NEW_LIMITPART);
        TaskUtil.Delay(this, ()=>{
DEFINE.LoadScene (DEFINE.SCENE_MHBL);          
        }, DEFINE.TIME_LOADING);
		}

		public void OnClose ()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			// Only the Home_Popup_Limit and Home_Popup_Unlock origins return to the home tutorial
			// on close. sourceMHBL is read here before it is reset to NONE.
			if (DataManager.Instance.ixtaNixConfig.sourceMHBL == SOURCE_MHBL.Home_Popup_Limit
				||
				DataManager.Instance.ixtaNixConfig.sourceMHBL == SOURCE_MHBL.Home_Popup_Unlock)
            {
              this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            }
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
			Destroy (gameObject);
		}
	}
}
