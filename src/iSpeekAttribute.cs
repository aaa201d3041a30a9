/*
 * Runs one spoken-answer exercise: it plays the prompt, records for up to seven seconds, turns the
 * score into zero to three stars, and posts events through EventDispatcherExtensionISpeak. Awake
 * reads a remote flag that picks the scorer: a VoiceKidsAttribute whose callback is
 * HandlerScoreVoidKidsAPI, or a LorrorixSmartTeacherCtrl found in the scene that calls
 * OnReceiveResult. Start launches StartSpeechSesion, which ends in Timeout unless a result arrives
 * first. Every result goes through CalulateResult, which stops that session and allows one retry
 * for a score under 30. Otherwise it hides the UI, posts OnFinishSuccess and disables the object.
 */
using DG.Tweening;
using Firebase.Analytics;
using Newtonsoft.Json;
using StoryGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Policy;
using VoiceKids;
using MiniGameFrameWork;

/// <summary>
/// Ispeak Mini Game Template
/// </summary>
public class iSpeekAttribute : MonoBehaviour
{
    public enum TYPE_SPEAK_VOICE_START
    {
        SPEAK_AT_WORD_SPEECH,
        NONE
    }

    /// <summary>
    /// Only SPEAK_AT_WORD_SPEECH posts OnSpeakVoiceStart with mISpeakVoice on the first attempt;
    /// with NONE no prompt event is posted.
    /// </summary>
    public TYPE_SPEAK_VOICE_START typeSpeakStart = TYPE_SPEAK_VOICE_START.NONE;

    public enum TYPE_ISPEAK_PANEL
    {
        IS_PEAK_PANEL,
        NONE
    }

    /// <summary>
    /// IS_PEAK_PANEL enables the panel's scale-in animation and the red or white tint of its first
    /// child; HideAllObject hides mIspeakPanel either way, so it must be assigned.
    /// </summary>
    public TYPE_ISPEAK_PANEL typePanel = TYPE_ISPEAK_PANEL.NONE;
    public delegate void FinishCallback();
    public AudioClip mISpeakVoice;
    public AudioClip mAnswerVoice;
    public AudioClip mRepeatVoice;

    public AudioClip mGoodJobAudio;
    public AudioClip mExellenAudio;
    public List<AudioClip> mListConfestiAudio;
    
    public string mIspeakText;
    public RecordButtonCtrl mRecordBtn;

    public FinishCallback mFinishCallback;

    public GameObject mIspeakPanel;


    public GameObject ParticleStarPrefab;
    public GameObject mStartPlaceHolder;
    private GameObject _pointStarObj;

    private bool mIsTimeout;

    private int mScore;

    /// <summary>
    /// Counts failed attempts; 0 means the first attempt, and at most one retry is run.
    /// </summary>
    private int mNumOfRetry;

    private int star;

    /// <summary>
    /// Kept so CalulateResult can stop the running session before its seven-second wait calls
    /// Timeout.
    /// </summary>
    private Coroutine mSpeechSesion;

    /// <summary>
    /// Reset at the start of each attempt and set once a result is handled, so later results for
    /// the same attempt, such as one following Timeout, are ignored.
    /// </summary>
    private bool mSessionFininhed;

    private LorrorixSmartTeacherCtrl mIspeakHandler;

    /// <summary>
    /// Overwritten in Awake from remote config; true selects the VoiceKidsAttribute scorer, false
    /// selects the scene handler and the homonym request.
    /// </summary>
    private bool isUsingVoiceKidsAPI = true;

    private void Awake()
    {
        InitVoiceKids();
    }

    private VoiceKidsAttribute voiceKids;

    private void Start()
    {
        mIsTimeout = false;
        mScore = 0;
        mNumOfRetry = 0;
        mSpeechSesion = StartCoroutine(StartSpeechSesion());
    }

    /// <summary>
    /// Builds a comma-terminated word list from the cleaned text; for example "Good job!" gives
    /// "good,job,". Consecutive spaces leave empty entries such as "good,,job,".
    /// </summary>
    private void RequestListHomonym()
    {
        string __listDA = "";

        foreach (string singleWord in RemoveSpecChars(mIspeakText).Split(' '))
        {
            __listDA = __listDA + singleWord + ",";
        }

        Debug.Log("__listDA: " + __listDA);

        if(isUsingVoiceKidsAPI == false)
        {
            
            StartCoroutine(APIRequest.instance.ApiGetTuDongAm(__listDA));
        }
    }

    /// <summary>
    /// Strips slashes, periods, commas, question and exclamation marks, then trims and lowercases;
    /// other punctuation such as apostrophes is kept.
    /// </summary>
    string RemoveSpecChars(string inputString)
    {
        Regex rgx = new Regex(@"[/.,?!]");
        return rgx.Replace(inputString, string.Empty).Trim().ToLower();
    }

    public IEnumerator StartSpeechSesion()
    {
        Debug.Log("Start speed: " + mNumOfRetry);
        if (mNumOfRetry == 0)
        {

            RequestListHomonym();

            if(typePanel == TYPE_ISPEAK_PANEL.IS_PEAK_PANEL)
            {
                // The panel starts at 30% scale and grows to full size in 0.4 s; the 0.7 s wait
                // below lets that finish before the prompt.
                mIspeakPanel.GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1f);
                mIspeakPanel.gameObject.SetActive(true);
                mIspeakPanel.GetComponent<RectTransform>().DOScale(1.0f, 0.4f).SetEase(Ease.InBack);
            }
            yield return new WaitForSeconds(0.7f);
        }

        mSessionFininhed = false;

        if (mNumOfRetry == 0)
        {

            Debug.Log("play on shot");
            if (typeSpeakStart == TYPE_SPEAK_VOICE_START.SPEAK_AT_WORD_SPEECH)
            {
                EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnSpeakVoiceStart, mISpeakVoice);
            }

            // Waits for the prompt and, if present, the answer clip, plus two seconds; for example
            // 1.5 s and 1.0 s clips give 4.5 s before recording.
            float waitTime = 0.0f;
            if (mAnswerVoice == null)
            {
                waitTime = mISpeakVoice.length;
            }
            else
            {
                waitTime = mISpeakVoice.length + mAnswerVoice.length;
            }
            yield return new WaitForSeconds(waitTime + 2);
        }
        else
        {
            Debug.Log("play repeat");
            // On the retry the repeat prompt replaces the first-attempt audio, and the panel tint
            // set red by the failure is restored to white afterwards.
            EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnSpeakRepeat, 0);
            float waitTime = mRepeatVoice.length;
            yield return new WaitForSeconds(waitTime + 2);
            if(typePanel == TYPE_ISPEAK_PANEL.IS_PEAK_PANEL)
            {
                mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        }

        // Removes the star effect left by a failed attempt before recording again.
        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }

        if (isUsingVoiceKidsAPI == true)
        {
            if (voiceKids == null) {
                voiceKids = new VoiceKidsAttribute();
            }

            if (mRecordBtn)
            {
                // Adds a GraphicRaycaster to the parent when missing, so clicks on the record
                // button reach the UI event system.
                if (transform.parent.GetComponent<GraphicRaycaster>() == null)
                {
                    transform.parent?.gameObject?.AddComponent<GraphicRaycaster>();
                }

                Button btn = mRecordBtn.GetComponentInChildren<Button>();
                if (btn)
                {
                    btn.interactable = true;
                    // Listeners are cleared first so a retry does not attach the stop handler
                    // twice.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnBtnStopRecordCick);
                }
                else
                {
                    Debug.Log("Btn Record is Null");
                }
            }
            EduMiniGame game = GameObject.Find("MiniGame")?.GetComponent<EduMiniGame>();
            // Passes -1 as the game id when no object named MiniGame with an EduMiniGame is found;
            // the recording limit of 7 matches the wait below.
            voiceKids.InitDataVoiceKid(mRecordBtn, mIspeakText, game == null ? -1 : game.GetGameID());
            voiceKids.StartRecording(7);
        }
        else
        {
            mIspeakHandler = FindObjectOfType<LorrorixSmartTeacherCtrl>();
            // Without a handler the attempt scores 0 at once and this session ends, skipping the
            // record button and the timeout.
            if (mIspeakHandler == null)
            {
                Debug.Log("nuillllllllllllllllllllllllllllll");
                mScore = 0;
                StartCoroutine(CalulateResult());
                yield break;
            }

            mIspeakHandler.RegisterReceiveResult(OnReceiveResult);
            mIspeakHandler.SetCorrectString(mIspeakText);
            mIspeakHandler.StarListion();
        }

        mRecordBtn.gameObject.SetActive(true);
        mRecordBtn.PlayRecording();

        // If no result has stopped this coroutine after seven seconds, Timeout forces one.
        yield return new WaitForSeconds(7);
        Timeout();
    }

    /// <summary>
    /// Only totalScore is used; the log prints the previous score because it runs before the
    /// assignment.
    /// </summary>
    public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore)
    {
        Debug.Log("tester11111: " + mScore);

        mScore = totalScore;
        StartCoroutine(CalulateResult());
    }
    public int getStar()
    {
        return star;
    }
    public IEnumerator CalulateResult()
    {
        if (mSessionFininhed == false)
        {
            if (mSpeechSesion != null)
            {
                StopCoroutine(mSpeechSesion);

            }

            Debug.Log("Calculate result: -----------: " + mScore);
            EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishScore, mScore);
            // Score bands: below 30 fails, 30 to 50 gives 1 star, 51 to 80 gives 2, and above 80
            // gives 3; for example 65 posts OnGoodjob and shows two stars. OnFinishScore is posted
            // before this check for every score.
            if (mScore >= 30)
            {
                mSessionFininhed = true;
                mRecordBtn.StopRecording();
                if (mScore <= 50)
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnGoodjob, 0);
                    ShowStarEffect(1);
                    star = 1;
                }
                else if (mScore <= 80)
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnGoodjob, 0);
                    ShowStarEffect(2);
                    star = 2;
                }
                else
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnExcellent, 0);
                    ShowStarEffect(3);
                    star = 3;
                }
                // Leaves 3.5 s for the star effect before the UI is hidden and the object
                // disabled.
                yield return new WaitForSeconds(3.5f);

                HideAllObject();
                EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishSuccess, star);
                gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("Run again ------------");
                mRecordBtn.StopRecording();
                // A failed attempt still shows the star effect, with zero stars.
                ShowStarEffect(0);
                star =  0;
                mSessionFininhed = true;
                // The first failure waits 1.5 s and starts a new session; a second failure
                // finishes with 0 stars after 3.5 s.
                if (mNumOfRetry < 1)
                {

                    mNumOfRetry++;
                    if(typePanel == TYPE_ISPEAK_PANEL.IS_PEAK_PANEL)
                    {
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;

                    }
                    yield return new WaitForSeconds(1.5f);
                    mSpeechSesion = StartCoroutine(StartSpeechSesion());
                }
                else
                {
                    if (typePanel == TYPE_ISPEAK_PANEL.IS_PEAK_PANEL)
                    {
                        mIspeakPanel.transform.GetChild(0).GetComponent<Image>().color = Color.red;

                    }
                    yield return new WaitForSeconds(3.5f);

                    HideAllObject();
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishSuccess, 0);
                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void HideAllObject()
    {
       
        if (isUsingVoiceKidsAPI == true)
        {
            // Sends the final score to analytics only on the VoiceKidsAttribute path.
            UsingFirebaseAnalytic.instance.Real_2023ISpeak_Point_Start(mScore);
        }
        Debug.Log("Hide All Object");
        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }

        mRecordBtn.gameObject.SetActive(false);
        mIspeakPanel.gameObject.SetActive(false);
    }

    public int GetScore()
    {
        return mScore;
    }

    public void Timeout()
    {
        mIsTimeout = true;
        // The scene handler path takes the handler's provisional score here; the
        // VoiceKidsAttribute path only stops recording and leaves scoring to the callback set in
        // InitVoiceKids.
        if (isUsingVoiceKidsAPI == false)
        {
            mIspeakHandler.StopListion();
            mRecordBtn.StopRecording();
            mScore = mIspeakHandler.GetTemScore();
            StartCoroutine(CalulateResult());
        }
        else
        {
            OnBtnStopRecordCick();
        }
        Debug.Log("timeOut----------: " + mScore);

    }

    public void ShowStarEffect(int numOfStar)
    {
        // Set on the prefab asset before instantiation, so the clone starts with this count; the
        // prefab keeps the last value afterwards.
        ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
        _pointStarObj = UnityEngine.Object.Instantiate(ParticleStarPrefab, mStartPlaceHolder.transform);
    }

    private void InitVoiceKids()
    {
        isUsingVoiceKidsAPI = VoiceKidsDataHelper.GetConfigIspeakRemoteConfig();
        UnityEngine.Debug.Log("UsingVoiceKidsAPI: " + isUsingVoiceKidsAPI);
        if (isUsingVoiceKidsAPI == true)
        {
            voiceKids = new VoiceKidsAttribute();
            voiceKids.CallBackResponse = HandlerScoreVoidKidsAPI;
        }
    }

    private void OnBtnStopRecordCick()
    {
        if (mRecordBtn)
        {
            mRecordBtn.StopRecording();
        }
        
        if(voiceKids != null)
        {
            voiceKids.OnBtnStopRecordCick();
        }
    }

    private void HandlerScoreVoidKidsAPI(VoiceKidsAPIData voiceKidsAPIData)
    {
        if(voiceKidsAPIData != null)
        {
            // total_score is scaled by 100 and rounded, so 0.736 becomes 74; a null response
            // counts as 0 and therefore as a failed attempt.
            mScore = (int) Math.Round(voiceKidsAPIData.total_score * 100, 0);
        }
        else
        {
            mScore = 0;
        }
        StartCoroutine(CalulateResult());
    }

    private void OnDisable()
    {
        
    }

    private void OnDestroy()
    {
        
    }
}
