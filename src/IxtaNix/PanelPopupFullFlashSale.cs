/*
 * Full-screen flash-sale popup on the home screen. Start first places its two buttons to suit the
 * screen shape, then marks a popup as open, tags the source Home_Popup_Full_FS and logs a view.
 * Register shows the loading circle and, after DEFINE.TIME_LOADING, clears the flag, logs the
 * click and loads the MHBL flash-sale scene. Close clears the flag and source, posts
 * HOME_SHOW_TUTORIAL and destroys the popup.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using IxtaNix;

namespace IxtaNix
{	
	public class PanelPopupFullFlashSale : MonoBehaviour {

		[SerializeField] private RectTransform _rectBtnCTA;
		[SerializeField] private RectTransform _rectBtnClose;
		
		void Start () 
		{
			setPositionButtonByScreen();
			DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Popup_Full_FS;
			Flashsale.TrackingIxtaNix_ViewPopup(null);
		}
		
		public void OnClickRegister()
		{
			this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
			this.Delay(()=> {
				DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
				DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Home_Popup_Full_FS;
				Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
				DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
			}, DEFINE.TIME_LOADING);
		}

		public void OnClose()
		{
			DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
			this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
			Destroy(this.gameObject);
		}

		void setPositionButtonByScreen()
		{
			// The tall layout applies only when DEFINE.isScreenRabbit holds and both iPad checks
			// fail. In that layout the CTA sits 65 units higher (180 vs 115) and the close button
			// 65 units lower (-145 vs -80).
			if (DEFINE.isScreenRabbit && !Define.IsIpad() && !FullScreen.instance.IsIpad())
			{
				_rectBtnCTA.anchoredPosition = new Vector2(0, 180);
				_rectBtnClose.anchoredPosition = new Vector2(-75, -145);
			}
			else
			{
				_rectBtnCTA.anchoredPosition = new Vector2(0, 115);
				_rectBtnClose.anchoredPosition = new Vector2(-75, -80);
			}
			
		}
	}
}
