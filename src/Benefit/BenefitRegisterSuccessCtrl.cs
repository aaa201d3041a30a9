/*
 * Shown after a successful benefit sign-up. Each time it is enabled it logs a view with source
 * PopupSuccess and stores the current short date string under the popup-time key. Five seconds
 * later it calls OnClose.
 */
namespace Benefit
{
	using UnityEngine;

	public class BenefitRegisterSuccessCtrl : MonoBehaviour
	{
		void OnEnable()
		{
			TrackingView();
			Invoke("OnClose", 5);
		}

		private void TrackingView()
		{
			BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.PopupSuccess;
			BenefitClass.TrackingBenifit_View();
			string time = System.DateTime.Now.ToShortDateString();
			PlayerPrefs.SetString(BenefitClass.KEY_TIME_SHOW_POPUP_BENEFIT, time);
		}

		public void OnClose()
		{
			WaitingCycle.WaitingForResponse();
			// After a waiting indicator and half a second, this loads the home scene or the
			// current math level, chosen by sourceSceen; any other value loads nothing.
			TaskUtil.Delay(this, () =>
			{
				switch (BenefitClass.sourceSceen)
				{
					case BenefitClass.BENEFIT_SOURCE_SCENE.HOME_ENGLISH:
						BenefitClass.Reset();
						Define.loadScene(Define.SCENE_HOME);
						break;

					case BenefitClass.BENEFIT_SOURCE_SCENE.HOME_MATH:
						BenefitClass.Reset();
						Define.loadScene(DataManager.Instance.getMathLevelCurrent());
						break;
				}
			}, 0.5f);
		}
	}
}
