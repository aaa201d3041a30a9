/*
 * Offers a free user two recommended lessons, a call lesson and a math lesson, whose objects pulse
 * in scale without end. The second object starts a quarter second after the first. Start clears a
 * stored flag, starts the pulses and sends a screen-view tracking event. Each button shows a
 * waiting spinner over canvas2 and records the choice. Half a second later, the call path destroys
 * this panel and hides the spinner, and the math path loads the current math level scene.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StudyCallOrMathPanel : MonoBehaviour
{
	[SerializeField] private GameObject babiCallLesson;
	[SerializeField] private GameObject mathLesson;

	// Start is called before the first frame update
	private void Start()
	{
		RemindLessonsForFreeUser.SetBackFromL1NewValue(false);
		StartCoroutine(ShowScaleAnimations());
		UsingFirebaseAnalytic.instance.SendTrackingEvent("onScreen_Recommend_Free");
	}

	private IEnumerator ShowScaleAnimations()
	{
		Transform babiCallTrans = babiCallLesson.transform;
		Transform mathTrans = mathLesson.transform;
		// A loop count of -1 keeps the yoyo running until the tween is killed; one trip from 1 to
		// 1.1 and back takes 1 second.
		babiCallTrans.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		// The 0.25 s wait is half of the 0.5 s tween, so the two objects reach full size at
		// different moments.
		yield return new WaitForSeconds(.25f);
		mathTrans.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
	}

	public void OnClickCallButton()
	{
		UsingFirebaseAnalytic.instance.GoToMathFromHome("onClick_Recommend_Free", "JalnenixCall");

		RemindLessonsForFreeUser.SetOffSkipCallButtonValue(true);
		HomeManager.instance.GoToFirstJalnenixCall();
		WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
		// The panel stays alive for 0.5 s after the call lesson is started, then removes itself
		// and the spinner together.
		TaskUtil.Delay(this, () =>
		{
			Destroy(gameObject);
			WaitingCycle.HideCycle();
		}, .5f);
	}

	public void OnClickMathButton()
	{
		WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);

		Define.SetJalnenixMath();
		PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
		DataManager.Instance.jalnenixMathConfig.streamToMath =
			MATH_JALNENIX.STREAM_TO_MATH_SCENE.DAILY_LESSONS_MATH;
		UsingFirebaseAnalytic.instance.GoToMathFromHome("onClick_Recommend_Free", "Math");

		// The date is stored as ddMMyyyy digits, with day and month zero-padded.
		string _time = DateTime.Today.ToString("ddMMyyyy");
		PlayerPrefs.SetString(DataInfo.KEY_SHOW_SUGGEST_LEARN_MATH, _time);
		IsFinishedLevel isFinish = APIRequest.instance.GetNextLvMathInfomation();
		// The config and prefs get the next level only when a scene named "Math_" plus that level
		// is in the build; for example, level 3 checks "Math_3". Otherwise the config keeps its
		// existing level values.
		if (Application.CanStreamedLevelBeLoaded("Math_" + isFinish.level))
		{
			DataManager.Instance.jalnenixMathConfig.levelMath = isFinish.level;
			DataManager.Instance.jalnenixMathConfig.idLevelMath = isFinish.idLv;

			PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, isFinish.idLv);
			PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, isFinish.level);
		}

		// The scene to load is read from the data manager only when the 0.5 s delay ends, after
		// the level fields above have been written.
		TaskUtil.Delay(this, () => { Define.loadScene(DataManager.Instance.getMathLevelCurrent()); }, .5f);
	}
}
