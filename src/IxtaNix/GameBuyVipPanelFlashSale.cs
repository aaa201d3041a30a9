/*
 * Two flash-sale buy-VIP popups that differ only in the source they record, Game or Supermarket.
 * Each sets sourceMHBLFlashSale in Start and logs a view, and resets the source to NONE before
 * destroying itself on close. On buy, each logs a click, scales itself to zero and loads the
 * flash-sale scene after DEFINE.TIME_LOADING.
 */
namespace IxtaNix
{
	using UnityEngine;

	public class GameBuyVipPanelFlashSale : MonoBehaviour
	{
		void Start()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Categories_Game_BuyVip_FS;
			Flashsale.TrackingIxtaNix_ViewPopup();
		}

		public void OnClose()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
			Destroy(gameObject);
		}

		/// <summary>
		/// Unlike CategoriesBuyVipPanel, this leaves the source set and does not touch
		/// CategoriesData.isIgnoreCheckBack.
		/// </summary>
		public void OnBuy()
		{
			transform.localScale = Vector3.zero;
			Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			WaitingCycle.WaitingForResponse();
			TaskUtil.Delay(this, () => { DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE); }, DEFINE.TIME_LOADING);
		}
	}

	public class SuperMarketBuyVipPanelFlashSale : MonoBehaviour
	{
		void Start()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Categories_Supermarket_BuyVip_FS;
			Flashsale.TrackingIxtaNix_ViewPopup();
		}

		public void OnClose()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
			Destroy(gameObject);
		}

		public void OnBuy()
		{
			transform.localScale = Vector3.zero;
			Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			WaitingCycle.WaitingForResponse();
			TaskUtil.Delay(this, () => { DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE); }, DEFINE.TIME_LOADING);
		}
	}
}
