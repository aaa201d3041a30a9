/*
 * Popup for unlocking an already studied part. On start it records that origin in sourceMHBL, logs
 * a view, marks a popup open and loads its data. Register posts the unlock event and loads the
 * MHBL scene after DEFINE.TIME_LOADING. Close resets the source and destroys it.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
	public class PanelLearnAgain : PopupBase
	{
		void Start ()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.ListPart_Popup_UnlockStudiedPart;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;

            GetDataByType().Forget();
		}

		public void OnClickRegister ()
		{
			this.PostEvent (EventID.SHOW_LOADING_CIRCLE, true);
      DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.ListPart_Popup_UnlockStudiedPart;
      UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			
            

      this.PostEvent (EventID.L1NEW_UNLOCKSTUDIEDPART);
      TaskUtil.Delay(this, ()=>{
        // isPopupAlive is cleared only inside the delayed callback, so it stays set during the
        // loading wait.
        DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
        DEFINE.LoadScene (DEFINE.SCENE_MHBL);
      }, DEFINE.TIME_LOADING);
		}

		public void OnClose ()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			Destroy (gameObject);
		}
	}
}
