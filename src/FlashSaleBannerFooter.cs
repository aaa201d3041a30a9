/*
 * Footer banner that loads its marketing content under the BannerFooter4 key on Start. On a CTA
 * click it tags the flash-sale channel and registration sources, shows a waiting indicator and
 * then opens the purchase registration flow.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class FlashSaleBannerFooter : AdjustMKTPopup.MarketingPopup
{
	[SerializeField] private GameObject popupTransform;

	void Start()
	{
		FetchDataPopup("BannerFooter4", imgBackground, imgClose, audioSource, null).Forget();
	}

	public void OnClickCTA()
	{
		FlashSale.channel = FLASH_SALE_CHANNEL.BannerFooter4;
		UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.BannerFooter);
		DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.SETTING;
		DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.BannerFooter;
		WaitingCycle.WaitingForResponse(popupTransform.transform);
		// Runs after one second through TaskUtil.Delay, passing the parent-info channel name set
		// just above.
		TaskUtil.Delay(this, () =>
		{
			PanelAccountDetail.instance.OnClickDangKyMua(false, DataManager.Instance.jalnenixState.channelInfoParent.ToString());
		}, 1.0f);
	}
}
