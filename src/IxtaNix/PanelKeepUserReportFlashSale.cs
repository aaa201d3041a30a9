/*
 * Popup that marks itself open in ixtaNixConfig.isPopupAlive and logs a view on Start. Register
 * hides it by scaling it to zero, flags the report part to open automatically, and loads the MHBL
 * flash-sale scene after DEFINE.TIME_LOADING. Close clears the flag and the sale source, then
 * destroys the popup.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using IxtaNix;

namespace IxtaNix
{	
	public class PanelKeepUserReportFlashSale : MonoBehaviour {

		void Start () {
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
			Flashsale.TrackingIxtaNix_ViewPopup(null);
		}
		
		public void OnClickRegister()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			DataManager.Instance.ixtaNixConfig.isAutoOpenPartReport = true;
			// Scaling to zero hides the panel but keeps the object, so the delayed callback is
			// scheduled from a component that still exists.
			transform.localScale = Vector3.zero;
			DataManager.Instance.ixtaNixConfig.fromKeepUserToMHBL = true;
			this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
			this.Delay(()=> {
				Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
				DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
			}, DEFINE.TIME_LOADING);
		}

		public void OnClose()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
			Destroy(this.gameObject);
		}
		
	}
}
