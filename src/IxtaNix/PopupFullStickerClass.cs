/*
 * Full-sticker buy popup that records Categories_Sticker_Popup_Full as the purchase source and
 * logs a view. Close and buy both clear isShowPopupFullSticker. Close also resets the source and
 * destroys the popup, while buy keeps the source, scales the popup to zero and loads the purchase
 * scene.
 */
namespace IxtaNix
{
	using UnityEngine;

	public class PopupFullStickerClass : MonoBehaviour
	{
		private void Start()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Categories_Sticker_Popup_Full;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
		}

		public void OnClose()
		{
			CategoriesData.isShowPopupFullSticker = false;
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
			Destroy(gameObject);
		}

		public void OnBuy()
		{
			CategoriesData.isIgnoreCheckBack = true;
			CategoriesData.isShowPopupFullSticker = false;
			transform.localScale = Vector3.zero;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			WaitingCycle.WaitingForResponse();
			TaskUtil.Delay(this, () => { DEFINE.LoadScene(DEFINE.SCENE_MHBL); }, DEFINE.TIME_LOADING);
		}
	}
}
