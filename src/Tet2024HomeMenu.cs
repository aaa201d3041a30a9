/*
 * Handles the Tet event home menu buttons. Closing shows loading, switches to portrait and returns
 * home after the loading delay, and the dice button picks a popup or panel from the event's
 * progress.
 */
using UnityEngine;

public class Tet2024HomeMenu : MonoBehaviour
{
    [SerializeField]
    private Tet2024HomeMenuPopup mMainPopup;
	public void OnClickClose()
	{
		TetEventManager.Instance.ShowLoadingWhenQuit ();
		FullScreen.instance.ShowPortraid ();
		TaskUtil.Delay (this, () => {
			TetEventManager.Instance?.BackToHome ();
		}, IxtaNix.DEFINE.TIME_LOADING);
	}

	public void OnClickDice()
    {
		// The checks run in order: all unlocked shows the complete popup, owned stickers open the
		// lucky money panel, a per-day value below 2 shows the study popup, and 2 or more shows
		// the daily limit popup.
		if (Tet2024EventManager.IsUnlockedAll ())
		{
            mMainPopup.CurrentTypePopup = Tet2024HomeMenuPopup.CURRENT_TYPE.COMPLETE;
            mMainPopup.ShowPopupInMenu();
		}
		else if(Tet2024EventManager.LocalProfile.totalEventSticker > 0)
		{
			TetEventManager.Instance?.ShowOpenLuckyMoneyPanel();
        }
		else if(Tet2024EventManager.GetValuePerDay() < 2)
		{
            mMainPopup.CurrentTypePopup = Tet2024HomeMenuPopup.CURRENT_TYPE.STUDY;
            mMainPopup.ShowPopupInMenu();
        }
		else
		{
            mMainPopup.CurrentTypePopup = Tet2024HomeMenuPopup.CURRENT_TYPE.LIMIT;
            mMainPopup.ShowPopupInMenu();
		}
	}

	public void OnClickLuckyMoneyCollection()
	{
		TetEventManager.Instance?.ShowCollectionStickerPanel();
	}

	public void OnClickRules()
	{
		TetEventManager.Instance?.ShowRulesPanel(true);
	}

}
