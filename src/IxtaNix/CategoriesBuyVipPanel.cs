/*
 * Buy-VIP popup for the categories screen. Start sets the purchase source and logs a view, and
 * closing resets the source to NONE and destroys the popup. Buying keeps the source, hides the
 * popup by scaling it to zero, sets isIgnoreCheckBack and loads the purchase scene.
 */
namespace IxtaNix
{
	using UnityEngine;

	public class CategoriesBuyVipPanel : MonoBehaviour
	{
		void Start()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Categories_BuyVip;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
		}

		public void OnClose()
		{
			DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
			Destroy(gameObject);
		}

		public void OnBuy()
		{
			transform.localScale = Vector3.zero;
			CategoriesData.isIgnoreCheckBack = true;
			UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
			WaitingCycle.WaitingForResponse();
			TaskUtil.Delay(this, () => { DEFINE.LoadScene(DEFINE.SCENE_MHBL); }, DEFINE.TIME_LOADING);
		}
	}
}
