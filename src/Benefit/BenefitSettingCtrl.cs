/*
 * Button handler that logs a footer-banner click and stores the scene it came from in
 * BenefitClass.sourceSceen. It then shows a waiting indicator on canvasPopup and loads the benefit
 * scene half a second later.
 */
namespace Benefit
{
	using UnityEngine;

	public class BenefitSettingCtrl : MonoBehaviour
	{
		public BenefitClass.BENEFIT_SOURCE_SCENE source;

		[SerializeField] private Transform canvasPopup;
		public void OnRegister()
		{
			BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.BannerFooter;
			BenefitClass.TrackingBenifit_Click();
			BenefitClass.sourceSceen = source;
			WaitingCycle.WaitingForResponse(canvasPopup);
			TaskUtil.Delay(this, () => { Define.loadScene(Define.SCENE_MHBL_BENEFIT); }, 0.5f);
		}
	}
}
