/*
 * Runs one speaking exercise. TurnOnIspeak loads the target sentence, image and optional answer
 * clip, resets the counters and activates the object. OnEnable then starts StartSpeechSession and
 * fades the background in. The session plays the prompts, then records through either the
 * VoiceKids attribute (chosen in Awake from remote config) or a LorrorixSmartTeacherCtrl found in
 * the scene, and has a 7 second timeout. Scores come through OnReceiveResult,
 * HandlerScoreVoiceKidsAPI or Timeout and go to CalulateResult, which turns them into stars,
 * allows one retry below 30, then posts OnFinishSuccess and hides everything.
 */
using StoryGame;
using Dichuyentimdo;
using MiniGameFrameWork;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

namespace Dichuyentimdo
{
public class IspeakController : MonoBehaviour
{
    #region === Declare ===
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
    public Image ispeakBackGround;
    public RecordButtonCtrl mRecordBtn;
    public FinishCallback mFinishCallback;
	public delegate void FinishCallback();
    public GameObject procedualImage;
    public GameObject ParticleStarPrefab;
    public GameObject mStarPlaceHolder;
    public GameObject OwlGuilding;
    GameObject _pointStarObj = null;
    public bool isIspeakEnd = false;
    public bool mIsTimeout = false;
    /// <summary>
    /// A score from 0 to 100; the VoiceKids path scales total_score by 100 to reach it.
    /// </summary>
    private int mScore = 0;
    /// <summary>
    /// It is 0 on the first attempt and 1 on the single retry, and that value switches
    /// StartSpeechSession between the full prompt and the repeat prompt.
    /// </summary>
    private int mNumOfRetry = 0;
    private int star = 0;
    public Coroutine mSpeechSesion;
    public Coroutine mCalculateResult;
    /// <summary>
    /// Once set, later results for the same attempt are ignored by CalulateResult;
    /// StartSpeechSession clears it before each recording.
    /// </summary>
    public bool mSessionFininhed = false;
    private LorrorixSmartTeacherCtrl mIspeakHandler;
    #endregion

    #region === VOICE KID ===
    public TYPE_SPEAK_VOICE_START typeSpeakStart = TYPE_SPEAK_VOICE_START.NONE;
    public TYPE_ISPEAK_PANEL typePanel = TYPE_ISPEAK_PANEL.NONE;
    VoiceKids.VoiceKidsAttribute voiceKids;
    /// <summary>
    /// Awake replaces this default with the remote config value.
    /// </summary>
    bool isUsingVoiceKidsAPI = true;
    #endregion

    #region === Unity method ===
    public void Awake()
    {
        InitVoiceKids();
    }
    public void OnEnable() {
        // The session starts on every enable, so each activation by TurnOnIspeak begins a new
        // attempt.
        mSpeechSesion = StartCoroutine(StartSpeechSession());
        FadeInBackGround();
    }

    public void TurnOnIspeak(string _data, Sprite imgContent, AudioClip answerClip)
    {
        isIspeakEnd = false;
        mIsTimeout = false;
        mScore = 0;
        mNumOfRetry = 0;
        mIspeakText = _data;
        imageIspeak.sprite = imgContent;
        imageIspeak.SetNativeSize();
        mAnswerVoice = answerClip;
        // Activation triggers OnEnable and starts the session, so every field above must be set
        // before this line.
        gameObject.SetActive(true);
    }
    private void InitVoiceKids() {
        isUsingVoiceKidsAPI = VoiceKids.VoiceKidsDataHelper.GetConfigIspeakRemoteConfig();
        Debug.Log("UsingVoiceKidsAPI: " + isUsingVoiceKidsAPI);
        if (isUsingVoiceKidsAPI) {
            voiceKids = new VoiceKids.VoiceKidsAttribute();
            voiceKids.CallBackResponse = HandlerScoreVoiceKidsAPI;
        }
    }
    /// <summary>
    /// Builds a word list, each word followed by a comma, from the cleaned sentence; for example
    /// "Hello, World!" becomes "hello,world,". It is sent to the API only on the non-VoiceKids
    /// path.
    /// </summary>
    private void RequestListHomonym() {
        var new_str = RemoveSpecChars(this.mIspeakText);
        string[] value = new_str.Split(' ');
        string list = "";
        foreach (var item in value)
        {
            list = list + item + ",";
        }
        Debug.Log("__listDA: " + list);
        if (!isUsingVoiceKidsAPI) {
             StartCoroutine(APIRequest.instance.ApiGetTuDongAm(list));
        }
    }
    private string RemoveSpecChars(string inputString)
    {
        // Removes slash, full stop, comma, question mark and exclamation mark, then trims and
        // lowercases the text.
        Regex replace_spec_regex = new Regex(@"[/.,?!]");
        return replace_spec_regex.Replace(inputString, string.Empty).Trim().ToLower();
    }
    #endregion

    #region=== Logic method ===
    public IEnumerator StartSpeechSession()
    {
        procedualImage.SetActive(true);
        mRecordBtn.gameObject.SetActive(true);
        // Children 0 to 2 of the record button are made transparent at once before each attempt;
        // OnReceiveResult does the same when a score arrives.
        mRecordBtn.transform.GetChild(2).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        mRecordBtn.transform.GetChild(1).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        mRecordBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        Debug.Log("Start speed: " + mNumOfRetry);
        // The homonym request and the panel pop-in happen only on the first attempt.
        if (mNumOfRetry == 0)
        {
            RequestListHomonym();
            if (typePanel == TYPE_ISPEAK_PANEL.LAB_LYNGS) {
                procedualImage.GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1);
                procedualImage.gameObject.SetActive(true);
                procedualImage.GetComponent<RectTransform>().DOScale(1, 0.4f).SetEase(Ease.InBack);
            }
            
            yield return new WaitForSeconds(0.7f);
        }
        
        mSessionFininhed = false;
        if (mNumOfRetry == 0)
        {
            Debug.Log("play on shot");
            
            if(typeSpeakStart == TYPE_SPEAK_VOICE_START.SHOT_PACKAGE) {
                EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnSpeakVoiceStart, mISpeakVoice);
            }
            float timeVoice = 0;
            
            // Without an answer clip only the question plays. With one, Mr Pink's intro plays
            // first, then the question, a 1 second gap, and the answer.
            if(mAnswerVoice == null){

                audioSource.PlayOneShot(mISpeakVoice);
                timeVoice = mISpeakVoice.length;
                Debug.Log("turn 22222222222: " + timeVoice);
            }else {
                MrPink.gameObject.SetActive(true);
                // Waits for both of MrPinkIspeak's voice clips plus 3 seconds, which covers its
                // 1.5 second fly-in before it starts talking.
                var timeVoicePrepa = MrPink.InstructionVoice.length + MrPink.GuildingVoice.length + 3f;
                yield return new WaitForSeconds(timeVoicePrepa);

                MrPink.gameObject.SetActive(false);
                audioSource.PlayOneShot(mISpeakVoice);

                yield return new WaitForSeconds(mISpeakVoice.length + 1);
                audioSource.PlayOneShot(mAnswerVoice);
                // The wait that follows covers both clip lengths; for example, a 2 second question
                // and a 3 second answer give 5 more seconds after the answer starts.
                timeVoice = mISpeakVoice.length + mAnswerVoice.length;
                Debug.Log("turn 1111111111: " + timeVoice);

            }
            yield return new WaitForSeconds(timeVoice);
        }
        else
        {
            Debug.Log("play repeat");
            // The retry plays only the repeat prompt, then waits 2 seconds longer than that clip.
            EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnSpeakRepeat, 0);
            var length = mRepeatVoice.length;
            audioSource.PlayOneShot(mRepeatVoice);
            yield return new WaitForSeconds(length + 2);
            if (typePanel == TYPE_ISPEAK_PANEL.LAB_LYNGS)
                procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        }
        // Clears the star effect left from the failed attempt before recording again.
        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }
        if (isUsingVoiceKidsAPI) {
            if (voiceKids == null) { voiceKids = new VoiceKids.VoiceKidsAttribute(); }
            if (mRecordBtn) {
                // Adds a GraphicRaycaster to the parent when it has none, so the record button can
                // receive clicks.
                if (transform.parent.GetComponent<GraphicRaycaster>() == null) {
                    transform.parent?.gameObject?.AddComponent<UnityEngine.UI.GraphicRaycaster>();
                }
                var btn = mRecordBtn.GetComponentInChildren<Button>();
                if (btn) {
                    btn.interactable = true;
                    // Listeners are cleared first, so a retry does not register
                    // OnBtnStopRecordCick twice.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnBtnStopRecordCick);
                }
                else {
                    Debug.Log("Btn Record is Null");
                }
            }
            EduMiniGame gameCtrl = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            // The game id comes from the object named MiniGame, or is -1 when that object has no
            // EduMiniGame.
            voiceKids.InitDataVoiceKid(mRecordBtn, mIspeakText, gameCtrl == null ? -1 : gameCtrl.GetGameID());
            voiceKids.StartRecording(7);
        }
        else {
            mIspeakHandler = FindObjectOfType<LorrorixSmartTeacherCtrl>();
            // With no handler the attempt scores 0 at once, which leads to the retry branch or the
            // failure branch of CalulateResult.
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

        // If no result has stopped this coroutine first, Timeout runs after 7 seconds;
        // CalulateResult stops mSpeechSesion when a result arrives earlier.
        yield return new WaitForSeconds(7f);
        Timeout();
    }

    public void OnReceiveResult(int totalScore, Dictionary<string, int> mListWordScore) {
        Debug.Log("tester11111: " + mScore);
        mScore = totalScore;
        mRecordBtn.transform.GetChild(2).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        mRecordBtn.transform.GetChild(1).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        mRecordBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().DOFade(0, 0);
        mCalculateResult = StartCoroutine(CalulateResult());
    }
    public int getStar()
    {
        return star;
    }
    /// <summary>
    /// Handles only the first result of each attempt, and stops the session coroutine so its
    /// pending timeout cannot fire as well.
    /// </summary>
    public IEnumerator CalulateResult() {
        if (!mSessionFininhed)
        {
            if (mSpeechSesion != null)
            {
                StopCoroutine(mSpeechSesion);
            }
            Debug.Log("Calculate result: -----------: " + mScore);
            EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishScore, this.mScore);
            // Score bands are 30 to 50 for one star, 51 to 80 for two, and above 80 for three. For
            // example, 65 posts OnGoodjob, plays the good-job clip and shows two stars.
            if (mScore >= 30)
            {
                // Set before the 3.5 second wait, so a late callback for this attempt is ignored.
                mSessionFininhed = true;
                mRecordBtn.StopRecording();
                if (this.mScore <= 50)
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnGoodjob, 0);
                    audioSource.PlayOneShot(mGoodJobAudio);

                    ShowStarEffect(1);
                    star = 1;
                }
                else if (this.mScore <= 80)
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnGoodjob, 0);
                    audioSource.PlayOneShot(mGoodJobAudio);

                    ShowStarEffect(2);
                    star = 2;
                }
                else
                {
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnExcellent, 0);
                    audioSource.PlayOneShot(mExcellentAudio);

                    ShowStarEffect(3);
                    star = 3;
                }
                yield return new WaitForSeconds(3.5f);
                EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishSuccess, star);
                HideAllObject();
            }
            else
            {
                Debug.Log("Run again ------------");
               
                mRecordBtn.StopRecording();
                ShowStarEffect(0);
                star = 0;
                mSessionFininhed = true;
                // Only one retry is allowed: the count goes from 0 to 1 here, and a second score
                // under 30 takes the else branch and finishes with 0 stars.
                if (this.mNumOfRetry < 1)
                {
                    mNumOfRetry++;
                    if (typePanel == TYPE_ISPEAK_PANEL.LAB_LYNGS)
                        procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                    yield return new WaitForSeconds(1.5f);
                    // mSessionFininhed stays true until the new session clears it, after its
                    // prompts.
                    mSpeechSesion = StartCoroutine(StartSpeechSession());
                }
                else
                {
                    if (typePanel == TYPE_ISPEAK_PANEL.LAB_LYNGS)
                        procedualImage.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                    yield return new WaitForSeconds(3.5f);
                    EventDispatcherExtensionISpeak.PostEvent(this, EventISpeakID.OnFinishSuccess, 0);
                    HideAllObject();
                }
            }
        }
    }

    /// <summary>
    /// Deactivating this object triggers OnDisable, which tells the GameManager to continue and
    /// stops mCalculateResult.
    /// </summary>
    private void HideAllObject()
    {
        isIspeakEnd = true;
        StopCoroutine(mSpeechSesion);
        FadeOutBackGround();
        Debug.Log("Hide All Object");
        if (_pointStarObj != null)
        {
            Destroy(_pointStarObj);
            _pointStarObj = null;
        }

        this.gameObject.SetActive(false);
        mRecordBtn.gameObject.SetActive(false);
        procedualImage.gameObject.SetActive(false);
    }

    public int GetScore()
    {
        return mScore;
    }

    private void OnBtnStopRecordCick() {
        if (mRecordBtn) {
            mRecordBtn.StopRecording();
        }
        if (voiceKids != null) {
            voiceKids.OnBtnStopRecordCick();
        }
    }
    #endregion

    /// <summary>
    /// On the teacher path this takes the handler's interim score and scores it at once. On the
    /// VoiceKids path it only stops recording, and the score comes through
    /// HandlerScoreVoiceKidsAPI.
    /// </summary>
    public void Timeout()
    {
        mIsTimeout = true;
        if (!isUsingVoiceKidsAPI) {
            mIspeakHandler.StopListion();
            mRecordBtn.StopRecording();
            mScore = mIspeakHandler.GetTemScore();
            mCalculateResult = StartCoroutine(CalulateResult());
        }
        else
        {
            OnBtnStopRecordCick();
        }
    }

    public void ShowStarEffect(int numOfStar)
    {
        // The star count is written to the prefab before it is instantiated, so the new copy
        // starts with that value.
        ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
        _pointStarObj = Instantiate(ParticleStarPrefab, mStarPlaceHolder.transform);
    }
    private void HandlerScoreVoiceKidsAPI(VoiceKidsAPIData voiceKidsAPIData) {
        if (voiceKidsAPIData != null) {
            // total_score is multiplied by 100 and rounded, so 0.734 becomes 73; a null response
            // scores 0.
            mScore = (int)(Math.Round((voiceKidsAPIData.total_score * 100), 0));
        }
        else {
            mScore = 0;
        }
        StartCoroutine(CalulateResult());
    }

    #region Fade
    Tween fadeTween;
    /// <summary>
    /// Fades the alpha of the given image to endValue over duration seconds.
    /// </summary>
    private void FadeImage(float endValue, float duration, Image image) {
        if (fadeTween != null)
            fadeTween.Kill();
        image.DOFade(endValue, duration);
    }
    
    void FadeInBackGround() {
        FadeImage(1, 1, ispeakBackGround);
    }
    void FadeOutBackGround() {
        FadeImage(0, 1, ispeakBackGround);
    }
    #endregion
    /// <summary>
    /// Each time the exercise closes, gameplay resumes and any result coroutine still running is
    /// stopped.
    /// </summary>
    private void OnDisable() {
        gameManager.ContinueMoveGameplay();
        if (mCalculateResult != null) {
            StopCoroutine(mCalculateResult);
        }
    }
    private void OnDestroy()
    {
    }
}
}
