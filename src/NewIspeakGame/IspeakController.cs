/*
 * Runs one speak-aloud exercise: TurnOnIspeak sets the target sentence, picture and answer clip
 * and activates the object, whose OnEnable starts StartSpeechSession. The session plays prompt
 * voices, or a repeat voice on retry, then records through either the VoiceKids API or a
 * LorrorixSmartTeacherCtrl handler, chosen by remote config in Awake, with a 7-second limit ending
 * in Timeout. Every score path ends in CalulateResult, which maps the score to 0–3 stars, allows
 * one retry under 30, posts ISpeak events and then hides the panel. mSessionFininhed stops an
 * attempt being scored twice when a callback and the timeout both report.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Text.RegularExpressions;
using StoryGame;
using UnityEngine.UI.ProceduralImage;
using VoiceKids;

namespace NewIspeakGame {
    /// <summary>
    /// NONE posts OnSpeakVoiceStart on the first attempt; PLAY_VALUE_AT_START skips that event.
    /// </summary>
    public enum TYPE_SPEAK_VOICE_START
    {
		NONE,
		PLAY_VALUE_AT_START
    }

	/// <summary>
	/// NONE enables the picture pop-in and its red/white result tint; PANEL_WITH_CHARACTER leaves
	/// the picture untouched.
	/// </summary>
	public enum TYPE_ISPEAK_PANEL
    {
		NONE,
		PANEL_WITH_CHARACTER
    }
	
	public class IspeakController : MonoBehaviour	{

		public delegate void FinishCallback();

		[SerializeField] GameManager gameManager;

		public AudioSource audioSource;
		public AudioClip mISpeakVoice;
		public MrPinkIspeak MrPink;
		public AudioClip mAnswerVoice;
		public AudioClip mRepeatVoice;
		public AudioClip mGoodJobAudio;
		public AudioClip mExcellentAudio;

		public string mIspeakText;
		public Image imageIspeak;
		public Image background;
		[SerializeField] float transparentBackgroundTarget;
		[SerializeField] float transparentBackgroundTime;
		[SerializeField] float recordBtnScaleTarget;

		public RecordButtonCtrl mRecordBtn;
		public FinishCallback mFinishCallback;
	
		public GameObject procedualImage;
		public GameObject ParticleStarPrefab;
		public GameObject mStarPlaceHolder;
		public GameObject OwlGuilding;
		
		GameObject _pointStarObj;

		public TYPE_SPEAK_VOICE_START typeSpeakStart = TYPE_SPEAK_VOICE_START.NONE;
		public TYPE_ISPEAK_PANEL typePanel = TYPE_ISPEAK_PANEL.NONE;

		public bool isIspeakEnd 	= false;

		public bool mIsTimeout = false;
		/// <summary>
		/// Score from whichever backend is active, compared against 30, 50 and 80 by
		/// CalulateResult.
		/// </summary>
		private int mScore;
		/// <summary>
		/// Count of failed attempts; retries stop once it reaches 1, so a sentence gets at most two
		/// tries.
		/// </summary>
		private int mNumOfRetry;
		
		public Coroutine mSpeechSesion;
		public Coroutine mCalculateResult;
		/// <summary>
		/// Cleared when an attempt starts and set once it is scored, so further CalulateResult
		/// calls for that attempt do nothing.
		/// </summary>
		public bool mSessionFininhed = false;
		
		/// <summary>
		/// Stars from the last scored attempt, 0 on failure.
		/// </summary>
		private int star;
		#region VoiceKid
		private  bool isUsingVoiceKidsAPI = true;
		private VoiceKidsAttribute voiceKids;
		private LorrorixSmartTeacherCtrl mIspeakHandler;

		#endregion
		
		public void Awake()
        {
			this.InitVoiceKids();
        }

		public void OnEnable()
		{
			// Kept so CalulateResult and HideAllObject can stop the session, which also cancels
			// its pending timeout.
			mSpeechSesion = StartCoroutine(StartSpeechSession()) ;
			background.DOFade(transparentBackgroundTarget, transparentBackgroundTime);
		}

		/// <summary>
		/// Resets retry, score and end flags before activation, because activating an inactive
		/// panel runs OnEnable and starts a session straight away.
		/// </summary>
		public void TurnOnIspeak(string _data, Sprite imgContent, AudioClip answerClip)
		{
			mNumOfRetry = 0;
			mScore = 0;
			isIspeakEnd = false;
			mIsTimeout = false;
			
			mIspeakText = _data;
			imageIspeak.sprite = imgContent;
			imageIspeak.SetNativeSize();
			mAnswerVoice = answerClip;
			gameObject.SetActive(true);
		}

		private void InitVoiceKids()
        {
			// The backend is picked here; for VoiceKids the response callback is routed into
			// HandlerScoreVoiceKidsAPI.
			this.isUsingVoiceKidsAPI = VoiceKids.VoiceKidsDataHelper.GetConfigIspeakRemoteConfig();
			Debug.Log("UsingVoiceKidsAPI: " + this.isUsingVoiceKidsAPI);
			if (this.isUsingVoiceKidsAPI)
            {
				this.voiceKids = new VoiceKidsAttribute();
				this.voiceKids.CallBackResponse = this.HandlerScoreVoiceKidsAPI;
			}
        }

		/// <summary>
		/// Builds a comma-terminated word list, e.g. "Hello, world!" becomes "hello,world,"; the
		/// homonym request is sent only when the handler backend is in use.
		/// </summary>
		private void RequestListHomonym()
        {
			string str = "";
			var words = RemoveSpecChars(this.mIspeakText).Split(' ');
			foreach (var word in words)
			{
				str += word + ",";
			}
			Debug.Log("__listDA: " + str);
			if (this.isUsingVoiceKidsAPI == false)
			{
				StartCoroutine(APIRequest.instance.ApiGetTuDongAm(str));
			}
		}
		
		/// <summary>
		/// Strips / . , ? ! characters, then trims and lowercases.
		/// </summary>
		private string RemoveSpecChars(string inputString)
		{
			return Regex.Replace(inputString, @"[\/.,?!]", string.Empty).Trim().ToLower();
		}

		public IEnumerator StartSpeechSession()
		{
			procedualImage.transform.DOScale(1.0f, 1.0f);
			mRecordBtn.transform.DOScale(recordBtnScaleTarget, 1.0f);
			// Zero-duration fades hide the three record-button layers at once.
			mRecordBtn.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			mRecordBtn.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			mRecordBtn.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			
			
			Debug.Log("Start speed: " + mNumOfRetry);
			// First attempt only: fetch homonyms and pop the picture in from 0.3 scale, then pause
			// 0.7 s.
			if (mNumOfRetry == 0)
			{
				RequestListHomonym();
				if (typePanel == TYPE_ISPEAK_PANEL.NONE)
				{
					procedualImage.GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1.0f);
					procedualImage.gameObject.SetActive(true);
					procedualImage.GetComponent<RectTransform>().DOScale(1.0f, 0.4f).SetEase(Ease.InBack);
				}
				yield return new WaitForSeconds(0.7f);
			}
			
			
			mSessionFininhed = false;
			if (mNumOfRetry == 0)
			{
				Debug.Log("play on shot");
				if (typeSpeakStart == TYPE_SPEAK_VOICE_START.NONE)
                {
					this.PostEvent(EventISpeakID.OnSpeakVoiceStart, mISpeakVoice);

				}
				float timeWaitForSecondVoice = 0f;
				// Without an answer clip only the prompt plays, and the wait is its length.
				if (mAnswerVoice == null)
                {
					audioSource.PlayOneShot(mISpeakVoice);
					timeWaitForSecondVoice = this.mISpeakVoice.length;
					Debug.Log("turn 22222222222: " + timeWaitForSecondVoice);
				}
                else
                {
					MrPink.gameObject.SetActive(true);
					// MrPink's intro runs first; the wait is its two clip lengths plus 3 s, then
					// it is switched off.
					float sumInstructionVoiceAndGuildingVoiceAnimationTime = MrPink.InstructionVoice.length + 
						MrPink.GuildingVoice.length + 3f;
					yield return new WaitForSeconds(sumInstructionVoiceAndGuildingVoiceAnimationTime);
					MrPink.gameObject.SetActive(false);
					audioSource.PlayOneShot(mISpeakVoice);
					yield return new WaitForSeconds(mISpeakVoice.length + 1f);
					audioSource.PlayOneShot(mAnswerVoice);
					// This wait starts as the answer clip starts, so a 2 s prompt and 3 s answer
					// delay recording by 5 s.
					timeWaitForSecondVoice = this.mISpeakVoice.length + this.mAnswerVoice.length;
					Debug.Log("turn 1111111111: " + timeWaitForSecondVoice);
				}
				
				yield return new WaitForSeconds(timeWaitForSecondVoice);
			}
			else
            {
				Debug.Log("play repeat");
				// Retry: plays the repeat prompt, waits its length plus 2 s, and turns the red
				// failure tint set by CalulateResult back to white.
				this.PostEvent(EventISpeakID.OnSpeakRepeat, 0);
				float timeWaitForRepeatVoice = mRepeatVoice.length;
				audioSource.PlayOneShot(mRepeatVoice);
				yield return new WaitForSeconds(timeWaitForRepeatVoice + 2f);
				if (typePanel == TYPE_ISPEAK_PANEL.NONE)
				{
					procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.white;
				}
			}

			// Removes the previous attempt's star effect before recording again.
			if (_pointStarObj != null)
            {
				Destroy(_pointStarObj);
				_pointStarObj = null;
			}

			
			if (this.isUsingVoiceKidsAPI == true)
            {
				if (this.voiceKids == null)
                {
					this.voiceKids = new VoiceKidsAttribute();
				}
				if (mRecordBtn)
				{
					// The record button only receives clicks with a GraphicRaycaster on the
					// parent, so one is added if missing.
					if (transform.parent.GetComponent<GraphicRaycaster>() == null)
					{
						transform.parent?.gameObject?.AddComponent<GraphicRaycaster>();
					}
					var button = mRecordBtn.GetComponentInChildren<Button>();
					if (button)
					{
						button.interactable = true;
						// Clearing first keeps retries from stacking duplicate stop handlers.
						button.onClick.RemoveAllListeners();
						button.onClick.AddListener(OnBtnStopRecordCick);
					}
					else
                    {
						Debug.Log("Btn Record is Null");
                    }
				}
				// The game id comes from an object named MiniGame if one exists, otherwise -1.
				GameObject miniGameObj = GameObject.Find("MiniGame");
				MiniGameFrameWork.EduMiniGame gameMinigame = miniGameObj != null ? miniGameObj.GetComponent<MiniGameFrameWork.EduMiniGame>() : null;
				voiceKids.InitDataVoiceKid(mRecordBtn, this.mIspeakText, gameMinigame == null ? -1 : gameMinigame.GetGameID());
				voiceKids.StartRecording(7);
			}
			else
            {
				mIspeakHandler = FindObjectOfType<LorrorixSmartTeacherCtrl>();
				// With no handler the attempt is scored 0 at once, which counts as a failure.
				if (mIspeakHandler == null)
				{
					Debug.Log("Ispeak handler is null");
					mScore = 0;
					mCalculateResult = StartCoroutine(CalulateResult());
					yield break;
				}
				
				mIspeakHandler.RegisterReceiveResult(OnReceiveResult);
				mIspeakHandler.SetCorrectString(mIspeakText);
				mIspeakHandler.StarListion();

            }
			
			mRecordBtn.PlayRecording();
			
			// If a score arrives earlier, CalulateResult stops this coroutine and Timeout never
			// runs.
			yield return new WaitForSeconds(7.0f);
			
			Timeout();
		}

		/// <summary>
		/// Handler callback: takes the total score, leaves the per-word scores unused, hides the
		/// record layers and scores the attempt.
		/// </summary>
		public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore)
        {
			Debug.Log("tester11111: " + mScore);
			mScore = totalScore;
			mRecordBtn.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			mRecordBtn.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			mRecordBtn.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.0f, 0.0f);
			mCalculateResult =  StartCoroutine(CalulateResult());
		}

		public int getStar(){
			return star;
		}
		
		/// <summary>
		/// Maps score to stars: below 30 fails, 30–50 gives 1, 51–80 gives 2, above 80 gives 3;
		/// e.g. 65 plays good job with 2 stars. A pass waits 3.5 s, posts OnFinishSuccess with the
		/// stars and hides the panel.
		/// </summary>
		public IEnumerator CalulateResult()
		{
			if (!mSessionFininhed)
			{

				// Stopping the session cancels its pending 7-second timeout.
				if (mSpeechSesion != null)
				{
					StopCoroutine(mSpeechSesion);
				}
				Debug.Log("Calculate result: -----------: " + mScore);
				this.PostEvent(EventISpeakID.OnFinishScore, mScore);
				if (mScore >= 30)
				{
					mSessionFininhed = true;
					mRecordBtn.StopRecording();
					if (mScore <= 50)
                    {
						this.PostEvent(EventISpeakID.OnGoodjob, 0);
						audioSource.PlayOneShot(mGoodJobAudio);
						ShowStarEffect(1);
						star = 1;
					} 
					else if (mScore <= 80)
                    {
						this.PostEvent(EventISpeakID.OnGoodjob, 0);
						audioSource.PlayOneShot(mGoodJobAudio);
						ShowStarEffect(2);
						star = 2;
					} else
                    {
						this.PostEvent(EventISpeakID.OnExcellent, 0);
						audioSource.PlayOneShot(mExcellentAudio);
						ShowStarEffect(3);
						star = 3;
					}
					
					yield return new WaitForSeconds(3.5f);
					this.PostEvent(EventISpeakID.OnFinishSuccess, star);
					this.HideAllObject();
				}
				else
				{
					Debug.Log("Run again ------------");
					mRecordBtn.StopRecording();
					ShowStarEffect(0);
					star = 0;
					mSessionFininhed = true;
					// A first failure tints the picture red and restarts the session after 1.5 s;
					// a second failure posts OnFinishSuccess with 0 after 3.5 s and hides.
					if (mNumOfRetry < 1)
					{
						mNumOfRetry++;
						if (typePanel == TYPE_ISPEAK_PANEL.NONE)
                        {
							procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.red;
						}
						yield return new WaitForSeconds(1.5f);
						mSpeechSesion = StartCoroutine(StartSpeechSession());
					}
					else
                    {
						if (typePanel == TYPE_ISPEAK_PANEL.NONE)
						{
							procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.red;
						}
						yield return new WaitForSeconds(3.5f);
						this.PostEvent(EventISpeakID.OnFinishSuccess, 0);
						HideAllObject();
					}
				}
			}
		}

        /// <summary>
        /// Ends the exercise; deactivating this object runs OnDisable, which calls
        /// gameManager.EndGame and stops the result coroutine.
        /// </summary>
        private void HideAllObject() {
            isIspeakEnd = true;
            StopCoroutine(mSpeechSesion);
            background.DOFade(0f, transparentBackgroundTime);
            Debug.Log("Hide All Object");
            if(_pointStarObj != null){
                Destroy(_pointStarObj);
                _pointStarObj = null;
            }
            gameObject.SetActive(false);
            mRecordBtn.gameObject.SetActive(false);
            procedualImage.gameObject.SetActive(false);
        }

        public int GetScore(){
			return mScore;
		}
		
		
		
		/// <summary>
		/// Stops both the record button and the VoiceKids recording, each only if present.
		/// </summary>
		private void OnBtnStopRecordCick()
        {
			if (mRecordBtn)
			{
				mRecordBtn.StopRecording();
			}
			if (this.voiceKids != null)
            {
				this.voiceKids.OnBtnStopRecordCick();
			}
		}
		/// <summary>
		/// Handler backend: the partial score is read directly and scored. VoiceKids backend:
		/// recording stops and the score arrives later through HandlerScoreVoiceKidsAPI.
		/// </summary>
		public void Timeout()
        {
			this.mIsTimeout = true;
			if (this.isUsingVoiceKidsAPI == false)
			{
				mIspeakHandler.StopListion();
				mRecordBtn.StopRecording();
				mScore = mIspeakHandler.GetTemScore();
				mCalculateResult = StartCoroutine(CalulateResult());
            }
            else
            {
				this.OnBtnStopRecordCick();
			}
        }
		
		
		
		/// <summary>
		/// The value is written into the prefab's component before instantiating, so the new
		/// instance under mStarPlaceHolder carries it; the instance is kept so it can be destroyed
		/// later.
		/// </summary>
		public void ShowStarEffect(int numOfStar)
        {
			ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
			_pointStarObj = UnityEngine.Object.Instantiate(ParticleStarPrefab, mStarPlaceHolder.transform);
		}


		/// <summary>
		/// total_score is multiplied by 100 and rounded, e.g. 0.734 gives 73; a null response
		/// scores 0.
		/// </summary>
		private void HandlerScoreVoiceKidsAPI(VoiceKidsAPIData voiceKidsAPIData)
        {
			if (voiceKidsAPIData != null)
            {
				this.mScore = (int) Math.Round(voiceKidsAPIData.total_score * 100);
            }
            else
            {
				this.mScore = 0;
			}
			StartCoroutine(this.CalulateResult());
        }
		
		/// <summary>
		/// Runs on every hide, so EndGame is called whenever the panel closes.
		/// </summary>
		private void OnDisable()
		{
			gameManager.EndGame();
			if (mCalculateResult != null)
            {
				StopCoroutine(mCalculateResult);
            }
		}

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Called by MrPinkIspeak after its instruction voice; does nothing without a gameManager.
        /// </summary>
        public void ShowCameraPermission()
        {
			if (gameManager)
            {
				gameManager.CheckCameraPermission();
			}
		}
	}
}
