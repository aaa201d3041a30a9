/*
 * Popup that sets the shared isPopupAlive flag, logs a view and loads its data on start. Register
 * hides it, sets flags for the MHBL scene and loads that scene after DEFINE.TIME_LOADING. Close
 * clears the flags and destroys it.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
	public class PanelKeepUserReport : PopupBase
	{
		void Start ()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
            GetDataByType().Forget();
        }

        public void OnClickRegister()
		{
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport = true;
// Scaling to zero hides the popup while it stays in place for the delayed load.
transform.localScale = Vector3.zero;
			DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = true;
this.PostEvent (EventID.SHOW_LOADING_CIRCLE, true);
TaskUtil.Delay(this, ()=>{
UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
DEFINE.LoadScene (DEFINE.SCENE_MHBL);
}, DEFINE.TIME_LOADING);
		}

		public void OnClose ()
		{
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            Destroy (gameObject);
		}
	}
}
