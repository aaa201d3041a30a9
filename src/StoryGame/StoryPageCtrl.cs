/*
 * Drives one page of a flip-book story. Init and Start load its text, picture and narration, and
 * PlayPage plays the narration; pages that need reading then record the child reading aloud and
 * turn the score into stars. Scoring runs through one of two paths, chosen from remote config in
 * Start. One is the LorrorixSmartTeacherCtrl listener, which reports through OnReceiveFinalResult
 * or a timed StopSpeaking; the other is a VoiceKids recording scored in HandlerScoreVoidKidsAPI.
 * Both paths end in the CaculateResult coroutine, which retries once or runs EndReadingPart and
 * then PageDone, which reports the score and completion to registered callbacks. Page flips are
 * DOTween rotations that swap the front and back sides halfway through.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG;
using DG.Tweening;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using VoiceKids;

namespace StoryGame
{

	public class StoryPageCtrl : MonoBehaviour
	{
		public delegate void OnPageDone(int pageIndex);
		public delegate void OnPageTransitionDone(int pageIndex, ePageTransition trans);
		/// <summary>
		/// SendPageScore calls these with the page id, the score, the story text, a time of 0, the
		/// type "Story" and null.
		/// </summary>
		public delegate void PageScoreCallback(int pageIndex, int score, string text, int time, string typeGame, string rateTimeOut);

		public int mPageId;

		/// <summary>
		/// Start and SetStage map front to a Y rotation of 180 degrees and back to 0; DoTransition
		/// switches the stage mid-flip.
		/// </summary>
		public ePageStage mCurrentStage;
		/// <summary>
		/// Seconds each page-flip rotation takes in DoTransition.
		/// </summary>
		public float mStransitionDuration;
		/// <summary>
		/// The callback lists are only appended to, and null entries are skipped when they are
		/// invoked.
		/// </summary>
		readonly List<OnPageTransitionDone> mListTranstionDoneCB = new List<OnPageTransitionDone>();
		readonly List<OnPageDone> mListPageDoneCB = new List<OnPageDone>();
		readonly List<PageScoreCallback> mListPageScoreCB = new List<PageScoreCallback>();
		public TextMeshProUGUI mPageNumberTxt;
		public GameObject mReadingPartObjs;
		public GameObject mFrontPage;
		public GameObject mBackPage;
		public RecordButtonCtrl mRecordBtn;
		//----Content Info ------
		//----Story Front Page----
		string mStoryText;
		/// <summary>
		/// Per-word timing JSON passed to TextFocusCtrl.Init, or the text "Empty" when there is no
		/// timeline.
		/// </summary>
		string mFocusConfigString;
		//----Story Back Page----
		Sprite mStoryImage;
		//----Story Content----
		AudioClip mAudio;
		//----Audio -------
		public AudioClip mGoodJobAudio;
		public AudioClip mNotBadAudio;
		public AudioClip mPerfectAudio;
		public AudioClip mExellentAudio;
		public AudioClip mRetryAudio;
		public AudioClip mPageTransAudio;
		//----------------
		bool mIsStarted = false;
		/// <summary>
		/// Fetched in Start, so an Init call made before Start leaves the focus setup to Start.
		/// </summary>
		TextFocusCtrl mTextFocusCtrl;
		AudioSource mAudioPlayer;

		//----States---------
		bool mIsTransitioning = false;
		/// <summary>
		/// When false, or on the cover page, PlayPage skips the reading part and scores the page
		/// 100.
		/// </summary>
		bool mIsRequireReading = false;
		bool mAllowAutoNext = true;
		bool mIsCoverPage = false;
		bool mIsStudyDone = false;
		/// <summary>
		/// PlayPage sets mIsPageStarted; ManualStarPage or TurnOffManualStartpage set
		/// mIsManualStartpage; DoTransition clears both so a revisited page can play again.
		/// </summary>
		bool mIsPageStarted = false;
		bool mIsManualStartpage = false;

		//--- Minigame ---
		LorrorixSmartTeacherCtrl mSmartTeacher;

		/// <summary>
		/// Holds one false entry per space-separated word of the story and is rebuilt in Init and
		/// StartReadingPart.
		/// </summary>
		List<bool> mDetailScore = new List<bool>();
		/// <summary>
		/// Counts retries for the current reading: CaculateResult allows one, and PageDone resets
		/// the count to 0.
		/// </summary>
		int mNumOfRetry = 0;


		public float mTimeToNext;

		//---- Cover Page ----
		public GameObject mCoverpageUI;
		public TextMeshProUGUI mStoryName;
		public TextMeshProUGUI mAuthor;

		//---- Point Star ---
		bool mReceivedPoint = false;
		/// <summary>
		/// Holds whichever scoring coroutine is running (CaculateResult, RetryTurn or
		/// EndReadingPart), so CancleAllTask can stop it.
		/// </summary>
		Coroutine mCaculatePointSlave = null;
		public GameObject ParticleStarPrefab;
		public GameObject _pointStarObj;

		/// <summary>
		/// Reading score from 0 to 100, checked against the star thresholds; pages without reading
		/// get 100.
		/// </summary>
		int mScore;
		/// <summary>
		/// Set when the smart-teacher listener delivered a final result; used only to label
		/// zero-score tracking.
		/// </summary>
		bool isReceivedResult = false;

		/// <summary>
		/// Read from remote config in Start; true selects the VoiceKids recording path instead of
		/// the smart-teacher listener.
		/// </summary>
		bool isUsingVoiceKidsAPI = false;

		/// <summary>
		/// Turns the page into a cover: hides the story text, shows the cover panel and fills in
		/// title and author. On iPad the title gets a fixed 40-pt top-left layout.
		/// </summary>
		public void SetCoverInfor(string storyname, string author)
		{
			//----make sure that story text is invisible----
			mFrontPage.transform.Find("TextStory").gameObject.SetActive(false);
			mCoverpageUI.SetActive(true);

			//---set info---
			mStoryName.text = storyname;

			if (Define.IsIpad())
			{
				TextMeshProUGUI storyNameTxt = mStoryName.gameObject.GetComponent<TextMeshProUGUI>();
				storyNameTxt.alignment = TextAlignmentOptions.TopLeft;
				storyNameTxt.enableAutoSizing = false;
				storyNameTxt.fontSize = 40;
				storyNameTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 120);
				storyNameTxt.GetComponent<RectTransform>().anchoredPosition = new Vector3(-80, 78, 0);
			}

			mAuthor.text = author;

			if (Define.IsIpad())
			{
				TextMeshProUGUI storyNameTxt = mStoryName.gameObject.GetComponent<TextMeshProUGUI>();
				storyNameTxt.alignment = TextAlignmentOptions.TopLeft;
				storyNameTxt.enableAutoSizing = false;
				storyNameTxt.fontSize = 40;
				storyNameTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 120);
				storyNameTxt.GetComponent<RectTransform>().anchoredPosition = new Vector3(-80, 78, 0);
			}
		}

		public bool IsStudyDone()
		{
			return mIsStudyDone;
		}

		/// <summary>
		/// Returns true until the page is started manually or TurnOffManualStartpage is called;
		/// DoTransition makes it true again.
		/// </summary>
		public bool IsAllowAutoNext()
		{
			return (mIsManualStartpage == false);
		}

		public bool IsPageStartedPlay()
		{
			return mIsPageStarted;
		}

		/// <summary>
		/// Sets the manual-start flag, which makes IsAllowAutoNext return false and ManualStarPage
		/// return without playing.
		/// </summary>
		public void TurnOffManualStartpage()
		{
			mIsManualStartpage = true;
		}

		/// <summary>
		/// Drops sprite, prefab, audio and button references, and kills DOTween tweens whose target
		/// or id is this component.
		/// </summary>
		void OnDestroy()
		{
			mBackPage.GetComponent<Image>().sprite = null;
			mFrontPage.GetComponent<Image>().sprite = null;
			mFrontPage = null;
			mBackPage = null;
			ParticleStarPrefab = null;
			_pointStarObj = null;
			mAudio = null;
			mGoodJobAudio = null;
			mNotBadAudio = null;
			mPerfectAudio = null;
			mExellentAudio = null;
			mRetryAudio = null;
			mPageTransAudio = null;
			mRecordBtn = null;
			DOTween.Kill(this);
		}

		/// <summary>
		/// Plays the page at most once per visit: returns if it already started by any route or was
		/// marked manual.
		/// </summary>
		public void ManualStarPage()
		{
			if (mIsManualStartpage || mIsPageStarted)
			{
				return;
			}

			PlayPage();
			mIsManualStartpage = true;
		}

		/// <summary>
		/// PlayOneShot layers the narration over anything already playing, and neither the focus
		/// highlight nor any timers restart.
		/// </summary>
		public void UserClickPlayAudio()
		{
			mAllowAutoNext = false;
			if (mAudio != null)
			{
				mAudioPlayer.PlayOneShot(mAudio);
			}
		}

		/// <summary>
		/// Does nothing when the VoiceKids path is on. That flag is loaded in Start, so before
		/// Start it is still false and the teacher is kept. StartReadingPart registers the same
		/// handler again for each attempt.
		/// </summary>
		public void AssignTeacher(LorrorixSmartTeacherCtrl t)
		{
			if (isUsingVoiceKidsAPI) return;

			Debug.Log($"AssignTeacher {isUsingVoiceKidsAPI}");
			mSmartTeacher = t;
			mSmartTeacher.RegisterReceiveResult(OnReceiveFinalResult);
		}

		public void SetCoverPage(bool iscover)
		{
			mIsCoverPage = iscover;
		}

		public void RegisterTrasnCB(OnPageTransitionDone cb)
		{
			mListTranstionDoneCB.Add(cb);
		}

		public void RegisterPageDoneCB(OnPageDone cb)
		{
			mListPageDoneCB.Add(cb);
		}

		public void RegisterPageScoreCB(PageScoreCallback cb)
		{
			mListPageScoreCB.Add(cb);
		}

		/// <summary>
		/// Applies content set by Init to the UI, sets the rotation and visible side for the
		/// current stage, and starts cover pages playing.
		/// </summary>
		public void Start()
		{
			mTextFocusCtrl = gameObject.GetComponent<TextFocusCtrl>();
			if (mFrontPage)
			{
				mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>().text = mStoryText;
			}
			if (mBackPage)
			{
				mBackPage.transform.Find("Image").GetComponent<Image>().sprite = mStoryImage;
			}
			if (mTextFocusCtrl)
			{
				float audioLen = 1.0f;
				if (mAudio)
				{
					audioLen = mAudio.length;
				}
				// The focus control exists only after it is fetched above, so it is initialised
				// here. A length of 1 second is used when there is no narration.
				mTextFocusCtrl.Init(mStoryText, mFocusConfigString, audioLen);
			}

			switch (mCurrentStage)
			{
				case ePageStage.ePage_front:
				gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
				mFrontPage.SetActive(true);
				mBackPage.SetActive(false);
				break;
				case ePageStage.ePage_back:
				gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
				mFrontPage.SetActive(false);
				mBackPage.SetActive(true);
				break;
			}
			// From here on, SetStage applies stage changes to the UI instead of only storing them.
			mIsStarted = true;

			if (mIsCoverPage)
			{
                PlayPage();
            }

			//turn off study part
			mPageNumberTxt.text = mPageId.ToString() + "/" + (gameObject.transform.parent.childCount - 1).ToString();
			// The page label counts siblings minus one, so page 3 under a parent with 11 children
			// shows "3/10".
			if (!mIsRequireReading || mIsCoverPage)
			{
				mReadingPartObjs.SetActive(false);
			}
			// Runs last in Start, so isUsingVoiceKidsAPI stays false until this point.
			InitVoiceKids();
		}
		
		void InitVoiceKids()
		{
			isUsingVoiceKidsAPI = VoiceKidsDataHelper.GetConfigIspeakRemoteConfig();
			Debug.Log("UsingVoiceKidsAPI: " + isUsingVoiceKidsAPI);
		}

		public bool IsCoverPage()
		{
			return mIsCoverPage;
		}

		public void AssigneAudioPlayer(AudioSource source)
		{
			mAudioPlayer = source;
		}

		/// <summary>
		/// Plays the narration with word highlighting. After the clip's length it either finishes
		/// the page with score 100 (no reading required, or cover) or starts the reading part. For
		/// example, a 4.2 s clip delays by 4.2 s, and no clip by 0 s.
		/// </summary>
		public void PlayPage()
		{
			mIsPageStarted = true;
			var delayTimer = 0.0f;
			if (mAudio != null)
			{
				mAudioPlayer.PlayOneShot(mAudio);
				if (mTextFocusCtrl) mTextFocusCtrl.StartPlayAutoFocus();
			}
			if (mIsRequireReading == false || mIsCoverPage)
			{
				mScore = 100;
				delayTimer = mAudio != null ? mAudio.length : 0.0f;
				Invoke("PageDone", delayTimer);
			}
			else
			{
				delayTimer = mAudio != null ? mAudio.length : 0.0f;
				Invoke("StartReadingPart", delayTimer);
			}
		}

		//--------Point star effect-------
		public void ShowStarEffect(int numOfStar)
		{
			// The count goes to the prefab's starFxController before it is instantiated under the
			// reading-part objects. RetryTurn, PageDone or CancleAllTask destroy the instance.
			ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
			_pointStarObj = Instantiate(ParticleStarPrefab, mReadingPartObjs.transform);
		}

		/// <summary>
		/// Smart-teacher result handler: keeps the total score, cancels the pending 7-second
		/// timeout and calls StopSpeaking now, which starts scoring unless scoring already started.
		/// </summary>
		public void OnReceiveFinalResult(int totalScore, Dictionary<string, int> mListWordScore)
		{
			if (isUsingVoiceKidsAPI) return;

			mScore = totalScore;
			Debug.Log(" Page OnReceiveFinalResult: " + totalScore.ToString());
			CancelInvoke("StopSpeaking");
			StopSpeaking();
			// Set after StopSpeaking has started CaculateResult; that coroutine reads it only
			// after its 1-second wait.
			isReceivedResult = true;
		}

		/// <summary>
		/// Begins one reading attempt and is called again by RetryTurn. It clears the score and the
		/// received flags so that the next result is taken.
		/// </summary>
		void StartReadingPart()
		{
			mDetailScore.Clear();

			foreach (var w in mStoryText.Split(' '))
			{
				mDetailScore.Add(false);
			}

			mScore = 0;

			// The VoiceKids path records and is scored in HandlerScoreVoidKidsAPI. Otherwise the
			// teacher listens, and StopSpeaking is forced after 7 seconds if no result arrives
			// first.
			if (isUsingVoiceKidsAPI)
            {
				StartRecording();
			}
            else
            {
				mSmartTeacher.SetCorrectString(mStoryText);
				mSmartTeacher.RegisterReceiveResult(OnReceiveFinalResult);
				mSmartTeacher.StarListion();

				var delayTimer = 7.0f;
				Invoke("StopSpeaking", delayTimer);

			}
			mRecordBtn.PlayRecording();

			isReceivedResult = false;
			mReceivedPoint = false;
		}


		#region Voice Kid new API
		/// <summary>
		/// Turns the record button into a stop button and starts a VoiceKids recording, which stops
		/// on a tap or after 7.5 seconds, whichever comes first.
		/// </summary>
		void StartRecording()
        {
			var storyCtrl = FindObjectOfType<StoryCtrl>();
			Debug.Log($"isUsingVoiceKidsV2 Game Bundle: {storyCtrl.GetGameID()}");

			if (mRecordBtn) 
			{
				GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
				if (raycaster)
				{
					// Lets clicks reach graphics facing away from the camera, since the front side
					// is shown with the page turned 180 degrees about Y.
					raycaster.ignoreReversedGraphics = false;
				}
				Button recordBtn = mRecordBtn.GetComponentInChildren<Button>();
				if (recordBtn)
				{
					recordBtn.interactable = true;
					// Removing listeners first keeps retries from stacking duplicate stop
					// handlers.
					recordBtn.onClick.RemoveAllListeners();
					recordBtn.onClick.AddListener(OnBtnStopRecordCick);
				}
				else
				{
					Debug.Log("Btn Record is Null");
				}
			}

			VoiceKidsDataHelper.StartRecord(ref mAudioClipRecord, 7);
			Invoke(nameof(OnBtnStopRecordCick), 7.5f);
			isRecording = true;
        }

		bool isRecording = false;
		AudioClip mAudioClipRecord;
		/// <summary>
		/// Runs from the button or from the timed Invoke, and isRecording makes the second caller
		/// return. It sends the clip, story text and game ID for scoring without awaiting; the
		/// result arrives in HandlerScoreVoidKidsAPI.
		/// </summary>
		void OnBtnStopRecordCick()
		{
			Debug.Log($"OnBtnStopRecordCick isRecording = {isRecording}");
			if (!isRecording) return;

			isRecording = false;

			if (mRecordBtn)
			{
				mRecordBtn.StopRecording();
			}

			var storyCtrl = FindObjectOfType<StoryCtrl>();
			VoiceKidsDataHelper.StopRecord(mAudioClipRecord, mStoryText, storyCtrl.GetGameID(), HandlerScoreVoidKidsAPI).Forget();
			CancelInvoke(nameof(OnBtnStopRecordCick));	
		}


		/// <summary>
		/// Takes only the first result per attempt. total_score is scaled by 100 and rounded, so
		/// 0.734 gives 73 (two stars); a null result counts as 0.
		/// </summary>
		private void HandlerScoreVoidKidsAPI(VoiceKidsAPIData voiceKidsAPIData)
        {
			mAudioClipRecord = null;
			if (mReceivedPoint) return;
			mReceivedPoint = true;
			if (voiceKidsAPIData != null)
            {
				Debug.Log($"HandlerScoreVoidKidsAPI: {JsonUtility.ToJson(voiceKidsAPIData)}");
				mScore = (int)Math.Round(voiceKidsAPIData.total_score * 100f, 0);
			}
            else
            {
				mScore = 0;
            }

			// On this path mReceivedPoint marks the result as taken and the coroutine handle is
			// kept, so CancleAllTask can stop this coroutine.
			mCaculatePointSlave = StartCoroutine(CaculateResult());
		}
		#endregion
		/// <summary>
		/// Ends smart-teacher listening and starts CaculateResult once per attempt, and only while
		/// the page object is active. On Win7 builds a zero score is replaced by the teacher's
		/// temporary score.
		/// </summary>
		private void StopSpeaking()
		{
			if (isUsingVoiceKidsAPI == false)
			{
				mSmartTeacher.StopListion();
			}

			if (AppConfig.GetInstance().mIsWin7Build && mScore == 0)
			{
				mScore = mSmartTeacher.GetTemScore();
			}

			if (gameObject.activeSelf && mReceivedPoint == false)
			{
				Debug.Log("STOP Speaking");
				mCaculatePointSlave = StartCoroutine(CaculateResult());
				mReceivedPoint = true;
			}
		}

		/// <summary>
		/// Waits 1 second after stopping the record button, maps the score to stars and stores the
		/// next coroutine in mCaculatePointSlave.
		/// </summary>
		IEnumerator CaculateResult()
		{
			Debug.Log("CaculateResult");
			mRecordBtn.StopRecording();
			yield return new WaitForSeconds(1.0f);
			Debug.Log("----CaculateResult listion----");
			mTextFocusCtrl.ClearFocus();
			// The smart-teacher path falls back to the teacher's temporary score when no final
			// score arrived.
			if (mScore == 0 && !isUsingVoiceKidsAPI) // not received from WebSocket || win 7
			{
				//-------Tracking--------//
				mScore = mSmartTeacher.GetTemScore();
			}

			//-------Tracking--------//
			if (mScore == 0)
			{
				// A zero score is logged as a non-empty or empty server response, and when service
				// and permission are OK the story text is logged too.
				if (isReceivedResult)
				{
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_RealPoint_0", "ISpeakResponse", "NotEmpty"); // Server has returned data, but the final result is point = 0
				}
				else
				{
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_RealPoint_0", "ISpeakResponse", "Empty"); // Server does not return data
				}

				if(!isUsingVoiceKidsAPI && mSmartTeacher.mIsServiceOK && mSmartTeacher.mIsPermiosionOk)
                {
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_Content_Point0", "IspeakContent", mStoryText); // Log Ispeak content when point = 0	
				}
			}

			// Stars: 75 and up gives 3, 50 to 74 gives 2, 1 to 49 gives 1, and 0 gives 0. A score
			// of 60, for example, shows two stars and ends the reading.
			int resultNum = 0;
			if (mScore >= 50)
			{
				if (mScore >= 75)
				{
					ShowStarEffect(3);
					resultNum = 3;
				}
				else
				{
					ShowStarEffect(2);
					resultNum = 2;
				}
				mCaculatePointSlave = StartCoroutine(EndReadingPart(resultNum));
			}
			else
			{
				if (mScore > 0)
				{
					resultNum = 1;
					ShowStarEffect(1);
				}
				else
				{
					resultNum = 0;
					ShowStarEffect(0);
				}


				// A first score below 50 gets one retry; a second low score ends the reading with
				// its stars.
				if (mNumOfRetry == 0)
				{
					mNumOfRetry = mNumOfRetry + 1;
					mCaculatePointSlave = StartCoroutine(RetryTurn());
				}
				else
				{
					mCaculatePointSlave = StartCoroutine(EndReadingPart(resultNum));
				}
			}
		}

		//------ Retry---------
		IEnumerator RetryTurn()
		{
			// Waits for the stars and plays the retry prompt, then waits its length plus 0.75 s,
			// clears the highlight and stars, and starts a new attempt.
			yield return new WaitForSeconds(1.05f);
			float audioLen = mRetryAudio.length;
			mAudioPlayer.PlayOneShot(mRetryAudio);

			yield return new WaitForSeconds(audioLen + 0.75f);

			mTextFocusCtrl.ClearFocus();
			if (isUsingVoiceKidsAPI==false)
			{
				mSmartTeacher.SetCorrectString(mStoryText);
			}
			Destroy(_pointStarObj.gameObject);
			StartReadingPart();
		}

		/// <summary>
		/// Praise depends on stars: 0 plays not-bad, 1 or 2 plays good-job, and 3 picks perfect or
		/// excellent. PageDone follows 3 seconds after this starts.
		/// </summary>
		IEnumerator EndReadingPart(int stars)
		{
			yield return new WaitForSeconds(1.5f);

			if (stars == 0)
			{
				mAudioPlayer.PlayOneShot(mNotBadAudio);
			}
			else if (stars == 1 || stars == 2)
			{
				mAudioPlayer.PlayOneShot(mGoodJobAudio);
			}
			else
			{
				// Random.Range with int arguments excludes the maximum, so this is an even pick
				// between 0 and 1.
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					mAudioPlayer.PlayOneShot(mPerfectAudio);
				}
				else
				{
					mAudioPlayer.PlayOneShot(mExellentAudio);
				}
			}

			// Only the VoiceKids path reports the score here.
			if (isUsingVoiceKidsAPI)
			{
				UsingFirebaseAnalytic.instance.Real_2023ISpeak_Point_Start(mScore);
			}
			
			yield return new WaitForSeconds(1.5f);
			PageDone();
		}

		/// <summary>
		/// Before Start this only stores the stage, which Start then applies; after Start it sets
		/// the rotation and visible side at once.
		/// </summary>
		public void SetStage(ePageStage newStage)
		{
			mCurrentStage = newStage;

			if (mIsStarted == false)
				return;

			switch (mCurrentStage)
			{
				case ePageStage.ePage_front:
				gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
				mFrontPage.SetActive(true);
				mBackPage.SetActive(false);
				break;
				case ePageStage.ePage_back:
				gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
				mFrontPage.SetActive(false);
				mBackPage.SetActive(true);
				break;
			}
		}

		/// <summary>
		/// Stores the page content and writes text and image straight to the UI when present. Start
		/// writes them again, and TextFocusCtrl is initialised here only if Start already ran.
		/// </summary>
		public void Init(string text, AudioClip Audio, Sprite image, string focusData)
		{
			mAudio = Audio;
			mStoryText = text;
			mStoryImage = image;
			mFocusConfigString = focusData;

			mDetailScore.Clear();
			// Splitting on single spaces means a double space adds an empty word.
			foreach (var w in mStoryText.Split(' '))
			{
				mDetailScore.Add(false);
			}

			if (mFrontPage)
			{
				TextMeshProUGUI storyTxt = mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>();
				storyTxt.text = text;
				// iPad layout: fixed 40-pt top-left text in a 450 by 275 box.
				if (Define.IsIpad())
				{
					storyTxt.alignment = TextAlignmentOptions.TopLeft;
					storyTxt.enableAutoSizing = false;
					storyTxt.fontSize = 40;
					storyTxt.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 275);
					storyTxt.GetComponent<RectTransform>().anchoredPosition = new Vector3(-65, -45, 0);
				}
			}

			if (mBackPage)
			{
				mBackPage.transform.Find("Image").GetComponent<Image>().sprite = mStoryImage;
			}

			if (mTextFocusCtrl)
			{
				float audioLen = 1.0f;
				if (mAudio)
				{
					audioLen = mAudio.length;
				}
				mTextFocusCtrl.Init(mStoryText, mFocusConfigString, audioLen);
			}
		}


		/// <summary>
		/// Marks the page studied and resets retries, reports the score except on cover pages, then
		/// notifies page-done callbacks and removes the star effect.
		/// </summary>
		void PageDone()
		{
			mIsStudyDone = true;
			mNumOfRetry = 0;
			if (mIsCoverPage == false)
			{
				SendPageScore();
			}

			foreach (var cb in mListPageDoneCB)
			{
				if (cb != null)
				{
					cb(mPageId);
				}
			}

			if (_pointStarObj)
			{
				Destroy(_pointStarObj.gameObject);
			}
		}

		public void SendPageScore()
		{
			foreach (var cb in mListPageScoreCB)
			{
				if (cb != null)
				{
					cb(mPageId, mScore, mStoryText, 0, "Story", null);
				}
			}
		}

		public bool IsDoneJob()
		{
			return false;
		}

		public void OnGetResult()
		{

		}

		public void PlayAudio()
		{

		}

		public void SetReadingRequired(bool isReadingRequired)
		{
			mIsRequireReading = isReadingRequired;
		}

		/// <summary>
		/// Ignored while a flip is running; only Next and Previous start one.
		/// </summary>
		public void TransitionPage(ePageTransition trans)
		{
			if (mIsTransitioning)
			{
				return;
			}

			switch (trans)
			{
				case ePageTransition.ePage_Next:
				{
					DoTransition(trans);
				}
				break;
				case ePageTransition.ePage_Previous:
				{
					DoTransition(trans);
				}
				break;
			}
		}

		/// <summary>
		/// Resets the start flags so the page can play again, raises the canvas sort order during
		/// the flip, and rotates to Y 0 for Next or 180 for Previous.
		/// </summary>
		void DoTransition(ePageTransition trans)
		{
			//--- Reset Page ---
			mIsPageStarted = false;
			mIsManualStartpage = false;
			//----------
			mAudioPlayer.PlayOneShot(mPageTransAudio);
			Vector3 rot = new Vector3(0.0f, 0.0f, 0.0f);

			if (trans == ePageTransition.ePage_Previous)
			{
				rot = new Vector3(0.0f, 180.0f, 0.0f);
			}
			else if (trans == ePageTransition.ePage_Next)
			{
				rot = new Vector3(0.0f, 0.0f, 0.0f);
			}

			mIsTransitioning = true;
			gameObject.GetComponent<Canvas>().sortingOrder = 2;
			gameObject.GetComponent<RectTransform>().DOLocalRotate(rot, mStransitionDuration).OnUpdate(
				delegate()
				{
					// Sides swap once the rotation crosses 90 degrees, where the page is edge-on:
					// Next swaps front to back, Previous swaps back to front.
					if (trans == ePageTransition.ePage_Next)
					{
						if ((mCurrentStage == ePageStage.ePage_front) &&
							(gameObject.GetComponent<RectTransform>().localEulerAngles.y <= 90))
						{
							mCurrentStage = ePageStage.ePage_back;
							mFrontPage.SetActive(false);
							mBackPage.SetActive(true);
						}
					}
					else if (trans == ePageTransition.ePage_Previous)
					{
						if ((mCurrentStage == ePageStage.ePage_back) &&
							(gameObject.GetComponent<RectTransform>().localEulerAngles.y >= 90))
						{
							mCurrentStage = ePageStage.ePage_front;
							mFrontPage.SetActive(true);
							mBackPage.SetActive(false);
						}
					}
				}).OnComplete(
				delegate()
				{
					// Restores the sort order, unlocks transitions and passes the page id and
					// direction to the callbacks.
					gameObject.GetComponent<Canvas>().sortingOrder = 1;
					mIsTransitioning = false;
					foreach (var cb in mListTranstionDoneCB)
					{
						if (cb != null)
						{
							cb(mPageId, trans);
						}
					}
				});
		}

		/// <summary>
		/// Stops every pending Invoke (page done, reading start, timeout, auto-stop), the audio,
		/// star effect, recording and listening. Setting mReceivedPoint makes late results skip
		/// scoring, and the running scoring coroutine is stopped.
		/// </summary>
		public void CancleAllTask()
		{
			CancelInvoke();
			if (mAudioPlayer.isPlaying)
			{
				mAudioPlayer.Stop();
			}
			if (_pointStarObj != null)
			{
				Destroy(_pointStarObj.gameObject);
			}
			mRecordBtn.StopRecording();
			if (isUsingVoiceKidsAPI==false)
			{
				mSmartTeacher?.StopListion();
			}
			mTextFocusCtrl.ClearFocus();
			mReceivedPoint = true;
			if (mCaculatePointSlave != null)
			{
				StopCoroutine(mCaculatePointSlave);
				mCaculatePointSlave = null;
			}
		}
	}
}
