/*
 * Runs one speaking exercise: for each question it shows a picture and characters, plays a prompt
 * clip, listens for the child's answer, scores it, shows stars, and after the last question hands
 * control back to the step manager. Control moves through PlayGame, LoadAudioClip and recordAudio.
 * Scoring comes from two sources that both write the shared `_diem`. Recognized text arrives
 * through the public OnPartialResults, OnFinalResult, OnReceiveFinalResults and OnResult methods
 * and is compared with `strCauHoi` locally. Remote VoiceKids scoring comes from CreateAFile.
 * Either ChamDiemLuon, on an early exact match or a button press, or the end of recordAudio then
 * calls tangDiem. tangDiem saves the score, advances `indexCauHoi` and either retries, moves to
 * the next question or ends the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using System.Linq;
using System.Text.RegularExpressions;
using Lean.Localization;
using Spine.Unity;
using KKSpeech;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using ProceduralImage = UnityEngine.UI.ProceduralImage;

/// <summary>
/// StartGame must be called before StartAStep. StartGame sizes the score array, builds the star
/// root object and requests the word list that the local scoring reads.
/// </summary>
public class GameSpeechController : MonoBehaviour
{

    #region Variables

    /// <summary>
    /// Found in a parent in Awake. It supplies the character prefabs and the NextStep call that
    /// ends this step.
    /// </summary>
    StatusManagerWhilePlayingGame gameManager; 
    /// <summary>
    /// Config for this step, read from APIRequest.instance.dicData using gameId as the key, so
    /// gameId must already be set when Awake runs.
    /// </summary>
    Data data;

    public GameObject LopPhu;
    public GameObject Voice;
    public Button btnVoice;
    public Text resultText;
    public Image bg;
    public GameObject Video;
    public Image item; // sprite chinh
    public Text Diem;
    public GameObject ConHayDocTo;

    public AudioClip AudioRight;

    public Text Round;

    public List<GameObject> listCharacter = new List<GameObject>();

    /// <summary>
    /// Static, so all instances share it. Holds the lowercased target text with `/ . , ? !`
    /// stripped, and every exact-match check compares recognized text against it.
    /// </summary>
    private static string strCauHoi = "";
    /// <summary>
    /// Static and shared. Holds the best score of the current attempt. PlayGame resets it to 0,
    /// local scoring only raises it, and a VoiceKids result replaces it.
    /// </summary>
    private static int _diem = 0;
    private bool isSupportDevice = true;
    [HideInInspector] public int gameId;
    [HideInInspector] public bool ISpeakLoai1;

    /// <summary>
    /// Counts scores of 30 or less on the current question. PlayGame resets it only when it is not
    /// a retry, so the count covers one question and its retries.
    /// </summary>
    private int checkSoLanDiemDuoi30 = 0;

    private int indexCauHoi = 0;

    private int _checkType = 0; // 0 -> Tu | 1 -> Cau | 2 -> ListTu | 3 -> ListCau

    /// <summary>
    /// Answer texts of the current question when ISpeakLoai1 is false; PlayGame fills it.
    /// </summary>
    private List<string> LisDA = null;

    /// <summary>
    /// A 7-second drain of the button's fill ring, started in recordAudio; ChamDiemLuon kills it
    /// when grading starts early.
    /// </summary>
    private Tween tweenFillAmount;

    /// <summary>
    /// Two slider countdowns used only in live class games, started by WaittingProgress.
    /// </summary>
    public Tween[] tweenCountDown = new Tween[2];

    /// <summary>
    /// Holds the running recordAudio so that ChamDiemLuon can stop it; otherwise the same question
    /// would be graded a second time.
    /// </summary>
    private Coroutine corRecord;
    /// <summary>
    /// Holds the running animationThu so that ChamDiemLuon can stop it.
    /// </summary>
    private Coroutine corThu;

    private int tongCauHoi = 0;

    private bool isCheckTime = true;

    public AudioClip audioGood;
    public AudioClip audioPerfect;
    public AudioClip audioExcellent;
    public AudioClip audioNotBad;

    /// <summary>
    /// When either flag is false, tangDiem skips the "Content_Point0" tracking. mIsPermiosionOk
    /// also stops LoadAudioClip from starting CreateAFile.
    /// </summary>
    private bool mIsServiceOK = true;
    private bool mIsPermiosionOk = true;

    private List<int> listDiemTu = new List<int>();
    private List<string> listResultTu = new List<string>();

    // List Câu
    private List<int> listDiemCau = new List<int>();
    private List<string> listResultCau = new List<string>();

    /// <summary>
    /// Final score per question, indexed by indexCauHoi. Its length comes from data.questions.Count
    /// in CreateBgOrVideo, and tangDiem averages it after the last question.
    /// </summary>
    private int[] diemTrungBinh;

    /// <summary>
    /// Set once any non-blank recognized text or a successful VoiceKids result arrives. tangDiem
    /// reads it to tell an empty response from a zero score.
    /// </summary>
    private bool isReceivedResult = false;
    private Coroutine cortinWaiting;
    /// <summary>
    /// Forced to true in Awake. It selects the retry rule in tangDiem and lets LoadAudioClip start
    /// CreateAFile.
    /// </summary>
    private bool isUsingVoiceKidsAPI = false;
    /// <summary>
    /// Guard that lets grading start only once per attempt. PlayGame clears it, and ChamDiemLuon's
    /// callers and recordAudio set it.
    /// </summary>
    private bool isChamDiemLuon = false;
    /// <summary>
    /// Attempt counter incremented by each PlayGame. CreateAFile compares it against a captured
    /// copy to drop remote scores that arrive after a newer attempt has begun.
    /// </summary>
    private int luotChoi = 0;

    #region LiveClass
    private bool isLiveClassGame = false;
    public GameObject Progress;

    #endregion

    /// <summary>
    /// Seconds accumulated by Update while isCheckTime is true; stored as the step time after the
    /// last question.
    /// </summary>
    private float timePlay = 0f;

    #endregion

    #region Star
    public GameObject Panel100Diem;
    public Transform Obj100d;
    public Transform ObjOwl;
    public Transform pointMoveToOwl;

    public GameObject ParticleStarPrefab;
    public GameObject ParticlePhaoGiay;
    public Transform PointPhaoHoaGiay;

    /// <summary>
    /// Star particle of the current round; PlayGame destroys it before the next question.
    /// </summary>
    GameObject _particle;
    /// <summary>
    /// Root object created by CreatPointParticleStar that holds the star and confetti anchors;
    /// destroyed in OnDisable and OnDestroy.
    /// </summary>
    GameObject _pointStarObj;
    /// <summary>
    /// Owl start position. PlayGame snaps ObjOwl back to it after OwlAnimByCountingStars has moved
    /// it.
    /// </summary>
    Vector3 localPosOwlStart;
    #endregion

    /// <summary>
    /// Runs before StartGame. It resolves the step data and the live class flag, which every later
    /// method reads.
    /// </summary>
    private void Awake()
    {
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        // Throws if dicData has no entry for this gameId, so gameId must be assigned before the
        // component wakes.
        data = APIRequest.instance.dicData[gameId.ToString()];
        DataManager.Instance.ixtaNixConfig.GameIdLiveClass = this.gameId;
        // Find returns null when no part identity matches the current part id, and reading
        // isLiveClass then throws, so the current part must be listed.
        if (LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass == true)
        {
            isLiveClassGame = true;
        }    

        isUsingVoiceKidsAPI = true;
        Debug.Log("UsingVoiceKidsAPI: " + isUsingVoiceKidsAPI.ToString());
    }

    /// <summary>
    /// Resets the question index and timer, prepares the background and star anchors, and starts
    /// fetching the word list that CheckNearlyCaseWord and CheckNearlyCasePhrase_V2 consult.
    /// </summary>
    public void StartGame()
    {
        isCheckTime = true;
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_Tracking_start");
        PlayerPrefs.SetInt("CheckQuyen", 1);
        indexCauHoi = 0;
        CreateBgOrVideo();
        CreatPointParticleStar();

        // Joins every word of every answer's first text with commas. For example, answers "Cat."
        // and "Red dog" give "cat,red,dog" after the trailing comma is removed.
        string tuDongAm = "";
        for (int i = 0; i < data.answers.Count; i++)
        {
            string[] words = RemoveSpecChars(data.answers[i].resource[0].text).Split(' ');
            foreach (string word in words)
            {
                tuDongAm += word + ",";
            }
        }
        // Expects at least one answer with text, because removing the last character needs a
        // non-empty string.
        tuDongAm = tuDongAm.Remove(tuDongAm.Length - 1, 1);
        StartCoroutine(APIRequest.instance.ApiGetTuDongAm(tuDongAm));
       

        StartCoroutine(AnimationDot());
        // Pressing the button grades early, but only after some recognized text has raised `_diem`
        // above 0 and only once per attempt.
        btnVoice.onClick.AddListener(() =>
        {
            if (_diem > 0 && isChamDiemLuon == false)
            {
                isChamDiemLuon = true;
                StartCoroutine(nameof(ChamDiemLuon));
            }
        });
    }

    /// <summary>
    /// Counts play time frame by frame until tangDiem clears isCheckTime after the last question.
    /// </summary>
    void Update()
    {
        if (isCheckTime)
        {
            timePlay += Time.deltaTime;
        }
    }
    public void StartAStep()
    {
        StartCoroutine(PlayGame(false));
    }
    /// <summary>
    /// Runs one attempt at question indexCauHoi. A true argument means a retry of the same question
    /// after a low score: it keeps the low-score counter, skips the 2-second pause and first plays
    /// the "speak louder" clip. The method ends by loading the prompt clip, and LoadAudioClip
    /// continues the flow from there.
    /// </summary>
    private IEnumerator PlayGame(bool checkConHayManhDanDocToVaRoRangHonNhe)
    {
        if (isLiveClassGame == true)
        {
            Round.gameObject.SetActive(false);
            StartCoroutine(nameof(WaittingProgress));
        }

        AudioListener.volume = 1f;

        _diem = 0;
        isChamDiemLuon = false;
        // Each attempt gets a new number, so a VoiceKids reply for an older attempt no longer
        // matches and cannot overwrite `_diem`.
        luotChoi++;
        if (!checkConHayManhDanDocToVaRoRangHonNhe)
        {
            checkSoLanDiemDuoi30 = 0;
        }

        btnVoice.transform.GetChild(5).gameObject.SetActive(true);
        btnVoice.transform.GetChild(5).DOScale(Vector3.zero, 0);

        // The pause applies only between questions, after the first question and never on a retry.
        if (indexCauHoi != 0 && !checkConHayManhDanDocToVaRoRangHonNhe)
        {
            yield return new WaitForSeconds(2);
        }

        item.enabled = false;
        
        Destroy(_particle);
        Panel100Diem.SetActive(false);
        Obj100d.DOScale(Vector3.zero, 0);
        Obj100d.GetChild(0).DOScale(new Vector3(1.2f,1.2f,1.2f), 0);

        Obj100d.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(1, 0);
        ObjOwl.DOLocalMove(localPosOwlStart, 0);

        // Characters whose id equals this 1-based round number are created for the question.
        InstantiateCharacter(indexCauHoi + 1);
        btnVoice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().fillAmount = 1f;
        btnVoice.interactable = false;
        item.enabled = true;
        Round.text = (indexCauHoi + 1).ToString() + "/" + tongCauHoi.ToString();


        string clipPath;
        // In this mode the picture comes from the "step{id}" sprites, and strCauHoi is set from
        // the first answer text. More than one space-separated word makes it a sentence (type 1),
        // otherwise a word (type 0).
        if (ISpeakLoai1)
        {
            int idStep = data.answers[indexCauHoi].id.Value;
            item.sprite = GameDataPool.resources[gameId.ToString()].allSprite[$"step{idStep}"].First(a => a.resourceName.Equals("0")).sprite;
            item.transform.localPosition = data.answers[indexCauHoi].resource[0].localPos[0];
            item.SetNativeSize();
            strCauHoi = RemoveSpecChars(data.answers[indexCauHoi].resource[0].text);
            if (strCauHoi.Split(' ').Length > 1)
            {
                _checkType = 1; // Câu
            }
            else
            {
                _checkType = 0; // Từ
            }
        }
        else
        {
            // In this mode the picture comes from "quesImg", all answer texts go to LisDA, and the
            // first text's word count picks type 3 or 2. strCauHoi is not changed on this path.
            int idStep = data.answers[indexCauHoi].id.Value;
            item.sprite = GameDataPool.resources[gameId.ToString()].allSprite["quesImg"].First(a => a.resourceName.Equals(idStep.ToString())).sprite;
            item.transform.localPosition = data.questions[indexCauHoi].localPos;
            item.SetNativeSize();
            LisDA = data.answers[indexCauHoi].resource.Select(a => a.text).ToList().ConvertAll(str => str);
            if (LisDA[0].Split(' ').Length > 1)
            {
                _checkType = 3;
            }
            else
            {
                _checkType = 2;
            }
        }

        if (checkConHayManhDanDocToVaRoRangHonNhe)
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.DOC_TO_RO_RANG);
            yield return new WaitForSeconds(SoundManager.instance.fxSource.clip.length);
        }

        // Builds a file URL to the locally stored prompt clip. For example, gameId 12 at question
        // 0 gives ".../AudioClip/<lessonId>/12A0.mp3".
        clipPath = "File://" + Application.persistentDataPath + "/AudioClip/" + DataManager.Instance.jalnenixKeyInt.idLesson.ToString() + "/" + gameId.ToString() + "A" + indexCauHoi + ".mp3";

        // The button is hidden and scaled to zero here; LoadAudioClip shows it again and scales it
        // up once the prompt has finished.
        btnVoice.gameObject.SetActive(false);
        btnVoice.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

        StartCoroutine(nameof(LoadAudioClip), clipPath);
    }
    /// <summary>
    /// Strips `/ . , ? !`, trims and lowercases the text, so "Hello, world!" becomes "hello world".
    /// Only these five characters are removed.
    /// </summary>
    private string RemoveSpecChars(string inputString)
    {
        Regex aa = new Regex("[/.,?!]");
        return aa.Replace(inputString, string.Empty).Trim().ToLower();
    }
    /// <summary>
    /// Uses the first question (indexCauHoi is 0 when StartGame calls it) to set the picture. It
    /// sets tongCauHoi and the score array from the question count. It loads the "bg" sprite only
    /// when data.image is non-empty and starts the "videoBg" video only when data.video is
    /// non-empty.
    /// </summary>
    private void CreateBgOrVideo()
    {
        int idStep = data.answers[indexCauHoi].id.Value;
        tongCauHoi = data.questions.Count;
        diemTrungBinh = new int[tongCauHoi];
        Round.text = 1.ToString() + "/" + tongCauHoi.ToString();
        item.sprite = GameDataPool.resources[gameId.ToString()].allSprite[$"step{idStep}"].First(a => a.resourceName.Equals("0")).sprite;
        item.transform.localPosition = data.answers[indexCauHoi].resource[0].localPos[0];
        item.SetNativeSize();
        if (!string.IsNullOrEmpty(data.image))
        {
            this.bg.GetComponent<Image>().sprite = GameDataPool.resources[gameId.ToString()].allSprite["bg"][0].sprite;
        }

        if (!string.IsNullOrEmpty(data.video))
        {
            Video.SetActive(true);
            Video.transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().url
                = GameDataPool.resources[gameId.ToString()].allVideo["videoBg"][0].url_Video;
            Video.transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Play();
        }
    }

    /// <summary>
    /// Moves the panel's first child and PointPhaoHoaGiay under a new object, which Unity places at
    /// the scene root. Because of that, the anchors are not destroyed along with this component's
    /// hierarchy.
    /// </summary>
    private void CreatPointParticleStar()
    {
        _pointStarObj = new GameObject("pointStar");
        Panel100Diem.transform.GetChild(0).SetParent(_pointStarObj.transform);
        PointPhaoHoaGiay.SetParent(_pointStarObj.transform);

        localPosOwlStart = Panel100Diem.transform.GetChild(1).localPosition;
    }
    /// <summary>
    /// The star root object sits outside this hierarchy, so both handlers destroy it explicitly to
    /// avoid leaving it behind.
    /// </summary>
    private void OnDisable()
    {
        Destroy(_pointStarObj);
    }
    private void OnDestroy()
    {
        Destroy(_pointStarObj);
    }

    private void EffectStar(int star, bool gameOver,bool excielient)
    {
        StartCoroutine(aniParticleStar(star, gameOver, excielient));
    }

    /// <summary>
    /// Shows the result effect for one graded question and then hands off to
    /// OwlAnimByCountingStars. In normal games, stars above 0 spawn the star particle, wait until
    /// it reports isEnd, then add confetti. 3 stars with a perfect score also pop the "100" badge.
    /// Live class games skip the panel and star particle, show only confetti, and re-enable the
    /// button.
    /// </summary>
    private IEnumerator aniParticleStar(int star, bool gameOver, bool excielient)
    {
        if (isLiveClassGame == false)
        {
            Panel100Diem.SetActive(true);
            if (star != 0)
            {
                // The value is set on the prefab before Instantiate so that the new copy starts
                // with it.
                ParticleStarPrefab.GetComponent<starFxController>().ea = star;
                _particle = Instantiate(ParticleStarPrefab, _pointStarObj.transform);
                _particle.transform.localPosition = new Vector3(_pointStarObj.transform.GetChild(0).localPosition.x, _pointStarObj.transform.GetChild(0).localPosition.y, 80);
                // Waits for the star particle to finish before the confetti appears; if it never
                // sets isEnd, the coroutine stops here.
                yield return new WaitUntil(() => _particle.GetComponent<starFxController>().isEnd == true);
                yield return new WaitForSeconds(0.5f);
                GameObject particleObj = Instantiate(ParticlePhaoGiay, _pointStarObj.transform);
                particleObj.transform.localPosition = new Vector3(PointPhaoHoaGiay.localPosition.x, PointPhaoHoaGiay.localPosition.y, 80);
                if (star == 3)
                {

                    if (excielient)
                    {
                        Obj100d.DOScale(Vector3.one, 0.3f).OnComplete(() => {
                            Obj100d.GetChild(0).DOScale(new Vector3(2.3f, 2.3f, 2.3f), 0.5f);
                            Obj100d.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0, 0.5f);
                        });
                    }
                }
            }

            OwlAnimByCountingStars(star, gameOver);
        } else
        {
            btnVoice.interactable = true;

            if (star != 0)
            {
                GameObject particleObj = Instantiate(ParticlePhaoGiay, _pointStarObj.transform);
                particleObj.transform.localPosition = new Vector3(PointPhaoHoaGiay.localPosition.x, PointPhaoHoaGiay.localPosition.y, 80);
            }    

            OwlAnimByCountingStars(star, gameOver);
        }    
    }

    /// <summary>
    /// In normal games it moves the owl, plays the praise clip, then starts the next question or,
    /// after the last one, delayGameOver. In live class games tangDiem reaches this method only
    /// after the last question, so it always ends the game.
    /// </summary>
    private void OwlAnimByCountingStars(int star, bool gameOver)
    {
        if (isLiveClassGame == false)
        {
            ObjOwl.DOLocalMove(pointMoveToOwl.localPosition, 0.5f).SetEase(Ease.InOutQuad);
            SoundManager.instance.PlayClip(GetVoiceByCountingStars(star));
            if (!gameOver)
            {
                StartCoroutine(PlayGame(false));
            }
            else
            {

                StartCoroutine(nameof(delayGameOver));
            }
        } else
        {
            StartCoroutine(nameof(delayGameOver));
        }    
    }

    /// <summary>
    /// Maps 3, 2, 1 and 0 stars to the excellent, perfect, good and not-bad clips; any other count
    /// gives null.
    /// </summary>
    private AudioClip GetVoiceByCountingStars(int star)
    {
        switch (star)
        {
            case 3:
                return audioExcellent;
            case 2:
                return audioPerfect;
            case 1:
                return audioGood;
            case 0:
                return audioNotBad;
            default:
                return null;
        }
    }

    /// <summary>
    /// Each partial transcript can raise `_diem`. A transcript equal to strCauHoi, ignoring case,
    /// starts early grading, once per attempt.
    /// </summary>
    public void OnPartialResults(string result)
    {
        CalculatePointOnReceiveText(result);
        if (strCauHoi.Equals(result.ToLower()) && isChamDiemLuon == false)
        {
            isChamDiemLuon = true;
            StartCoroutine(nameof(ChamDiemLuon));
        }
}

    /// <summary>
    /// Scores the final transcript only and never starts early grading on its own.
    /// </summary>
    public void OnFinalResult(string result)
    {
        CalculatePointOnReceiveText(result);
    }

    /// <param name="results">string separated by '~'</param>
    public void OnReceiveFinalResults(string results) 
    {
        char[] charSeparators = new char[] { '~' };
        string[] words = results.Split(charSeparators);

        foreach (string word in words)
        {
            CalculatePointOnReceiveText(word);

            if (strCauHoi.Equals(word.ToLower()) && isChamDiemLuon == false)
            {
                isChamDiemLuon = true;
                StartCoroutine(nameof(ChamDiemLuon));
                return;
            }
        }
    }
        #region Read from URL

        /// <summary>
        /// Plays the prompt clip and waits for the length of the clip on musicSource. It then shows
        /// the button, starts the waiting animations and begins listening. The prompt is loaded as
        /// MPEG from the file URL built in PlayGame.
        /// </summary>
        private IEnumerator LoadAudioClip(string urlFile)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlFile, AudioType.MPEG))
        {
            yield return www.SendWebRequest();
            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(www);
            SoundManager.instance.PlayClip(audioClip);
            yield return new WaitForSeconds(SoundManager.instance.musicSource.clip.length);
        }
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_tracking");
        yield return new WaitForSeconds(0.4f);
        btnVoice.gameObject.SetActive(true);
        btnVoice.interactable = true;
        btnVoice.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.6f);
        playAniWaiting();

        // Stored so that ChamDiemLuon can stop it when grading starts early.
        corRecord = StartCoroutine(nameof(recordAudio));
        if (this.isUsingVoiceKidsAPI && this.mIsPermiosionOk) // Nói
        {
            // Lúc này mới bắt đầu quay flie
            CreateAFile().Forget(); // Kick start
        }
    }

    /// <summary>
    /// Remote scoring for one attempt. It records with the step's timeout (4 seconds when none is
    /// set), sends the target text to VoiceKids, and on success replaces `_diem` with total_score ×
    /// 100 rounded, so 0.876 becomes 88. A non-success status, or any exception while parsing, is
    /// reported to tracking and leaves `_diem` unchanged.
    /// </summary>
    public async UniTaskVoid CreateAFile()
    {
        int timeout = data.answers[indexCauHoi].resource[0].timeout != null ? int.Parse(data.answers[indexCauHoi].resource[0].timeout.ToString()) : 4;
        // Captures the attempt number so the score is applied only if no newer attempt has started
        // while the request was in flight.
        int luot = luotChoi;

        if (true == await FileRecord.AfterStartRecord(timeout))
        {
            string structResultJson = await APIRequest.instance.ApiVoiceKidsV2(
                strCauHoi,
                DataManager.Instance.jalnenixKeyProfile.userId
                ); // Đặt tên cho file record, ở đây chỉ cần nhận set

            // Missing or null JSON members are ignored, so absent fields keep their defaults
            // instead of failing the parse.
            try
            {
                var setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                VoiceKidsAPIData dataJson = JsonConvert.DeserializeObject<VoiceKidsAPIData>(structResultJson, setting);
                if (dataJson.status == VoiceKidsStatus.Succes)
                {
                    int diemRemote = (int)Math.Round(dataJson.total_score * 100);
                    if (luot == luotChoi)
                    {
                        isReceivedResult = true;
                        _diem = diemRemote;
                    }

                    // The raw total is scaled the same way and is only logged; it never changes
                    // `_diem`.
                    int point_raw_processsd = (int)Math.Round(dataJson.total_score_raw * 100);

                    // The log is sent even when the attempt is stale; a missing audio URL is
                    // logged as "Not a url".
                    SendResultLogVoiceKidsAPI(string.IsNullOrEmpty(dataJson.audio_url) ? "Not a url" : dataJson.audio_url, diemRemote, point_raw_processsd, dataJson.id, (object)dataJson.result);
                }
                else
                {
                    this.JalnenixVoiceKidsAvailable(dataJson.status.ToString());

                    UsingFirebaseAnalytic.instance.IspeakTrackingErrorStart2023(dataJson.error_code, APIRequest.instance.deviceOS);

                }
            }
            catch (Exception)
            {
                this.JalnenixVoiceKidsAvailable();
            }
        }
    }

    /// <summary>
    /// Sends the target text, audio URL, both scores and the current level, lesson, part and step
    /// ids without waiting for the reply. The `data` parameter hides the Data field here, so
    /// ToString applies to the VoiceKids result object.
    /// </summary>
    public void SendResultLogVoiceKidsAPI(string url, int point, int point_raw, string id, object data)
    {
        string idLevel = DataManager.Instance.getIdLevel().ToString();
        string idLesson = DataManager.Instance.getIdLesson().ToString();
        string idPart = DataManager.Instance.getIdPart().ToString();

        APIRequest.instance.ApiSaveInfoISpeak(
            strCauHoi, url, idLevel, idLesson,
            idPart, this.gameId.ToString(),
            point, point_raw, id, data.ToString()
            ).Forget();
    }

    /// <summary>
    /// Early grading. It stops every listening animation and the recordAudio coroutine, shows the
    /// dot indicator for 1.5 seconds, then dispatches on `_checkType` to the scoring method. It
    /// must stop corRecord, because recordAudio would otherwise grade the same question again.
    /// </summary>
    private IEnumerator ChamDiemLuon()
    {
        btnVoice.interactable = false;
        ConHayDocTo.SetActive(false);
        DOTween.Kill(Voice.transform.GetChild(2));
        DOTween.Kill(Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(1));
        DOTween.Kill(Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(0));
        DOTween.Kill(Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>());
        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);
        if (corThu != null)
        {
            StopCoroutine(corThu);
        }
        // tweenFillAmount is created in recordAudio, so this line expects recordAudio to have
        // started before early grading.
        if (tweenFillAmount.IsPlaying())
        {
            tweenFillAmount.Kill();
        }
        if (corRecord != null)
        {
            StopCoroutine(corRecord);
        }
        btnVoice.transform.GetChild(5).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).gameObject.SetActive(false);
        LopPhu.SetActive(false);
        btnVoice.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        btnVoice.transform.GetChild(3).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).transform.DOScale(Vector3.one, 0);
        btnVoice.transform.GetChild(2).gameObject.SetActive(true);

        if (ISpeakLoai1)
        {
            // Types 0 and 1 belong to the ISpeakLoai1 mode and types 2 and 3 to the other mode; a
            // type outside the mode's pair does nothing.
            switch (_checkType)
            {
                case 0:
                    tinhDiemTu();
                    break;
                case 1:
                    tinhDiemCau();
                    break;
            }
        }
        else
        {
            switch (_checkType)
            {
                case 2:
                    tinhDiemListTu();
                    break;
                case 3:
                    tinhDiemListCau();
                    break;
            }
        }
    }

    /// <summary>
    /// Listening window. The fill ring drains over 7 seconds, and the "speakAgain" prompt appears
    /// after 4 seconds. After timeout − 1 more seconds the attempt closes and is graded. With the
    /// default timeout of 4 the window is 4 + 3 = 7 seconds, the same as the ring. With a timeout
    /// of 6 it is 9 seconds, and the ring is already empty at 7.
    /// </summary>
    private IEnumerator recordAudio()
    {
        LopPhu.SetActive(true);
        int _timeOut = 7;
        // The initial 7 is always overwritten: the step's timeout is used when present, otherwise
        // 4.
        if (data.answers[indexCauHoi].resource[0].timeout != null)
        {
            _timeOut = int.Parse(data.answers[indexCauHoi].resource[0].timeout.ToString());
        }
        else
        {
            _timeOut = 4;
        }
        btnVoice.interactable = true;
        ConHayDocTo.SetActive(false);
        tweenFillAmount = btnVoice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFillAmount(0, 7).SetEase(Ease.Linear);
        corThu = StartCoroutine(animationThu());
        yield return new WaitForSeconds(4);
        ConHayDocTo.SetActive(true);
        ConHayDocTo.GetComponent<Text>().text = LeanLocalization.GetTranslationText("iSpeak/speakAgain");
        yield return new WaitForSeconds(_timeOut - 1);
        // Set before cleanup so that late transcripts or a button press can no longer start
        // ChamDiemLuon for this attempt.
        isChamDiemLuon = true;
        ConHayDocTo.SetActive(false);
        DOTween.Kill(Voice.transform.GetChild(2));
        DOTween.Kill(Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(1));
        DOTween.Kill(Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(0));
        DOTween.Kill(Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>());
        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).gameObject.SetActive(false);
        btnVoice.transform.GetChild(5).gameObject.SetActive(false);
        LopPhu.SetActive(false);
        btnVoice.transform.GetChild(3).gameObject.SetActive(true);
        // Together these waits keep the dot indicator up for 2.3 seconds before scoring, which
        // gives CreateAFile that much longer to write `_diem`.
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(0.8f);
        btnVoice.transform.GetChild(3).gameObject.SetActive(false);
        btnVoice.transform.GetChild(2).transform.DOScale(Vector3.one, 0);
        btnVoice.transform.GetChild(2).gameObject.SetActive(true);

        

        if (ISpeakLoai1)
        {
            switch (_checkType)
            {
                case 0:
                    tinhDiemTu();
                    break;
                case 1:
                    tinhDiemCau();
                    break;
            }
        }
        else
        {
            switch (_checkType)
            {
                case 2:
                    tinhDiemListTu();
                    break;
                case 3:
                    tinhDiemListCau();
                    break;
            }
        }
    }

    #endregion

    #region Tinh Point
    /// <summary>
    /// Scores one transcript against strCauHoi and keeps the highest score seen in `_diem`. Blank
    /// or whitespace text is ignored entirely. Types 2 and 3 score 0 here, so for them the text
    /// only marks isReceivedResult.
    /// </summary>
    private void CalculatePointOnReceiveText(string resultText)
    {
        int tempCompareResult = 0;
        if (string.IsNullOrEmpty(resultText) || string.IsNullOrWhiteSpace(resultText))
        {
            return;
        }
        switch (_checkType)
        {
            case 0:
                string result = resultText.ToLower();
                tempCompareResult = this.CheckNearlyCaseWord(result);
                break;
            case 1:
                tempCompareResult = this.CheckNearlyCasePhrase_V2(resultText);
                break;
            case 2:
                break;
            case 3:
                break;
        }
        if (tempCompareResult > _diem)
        {
            _diem = tempCompareResult;
        }
        // Set for any non-blank text, even one that scores 0.
        isReceivedResult = true;
    }

    /// <summary>
    /// Character-overlap score of 0 to 70. An empty input on either side returns 10. Matching the
    /// first letter earns 50. The other 50 is split as distinct matched letters over length − 1,
    /// using integer division. For example, "cat" against "cap" gives 50 + 50×1/2 = 75. Any value
    /// above 60 is replaced by a random number from 60 to 70.
    /// </summary>
    private int CheckCharMatchCase_V2(string correctWord, string userWord)
    {
        if (string.IsNullOrEmpty(correctWord) || string.IsNullOrEmpty(userWord))
        {
            return 10;
        }
        char[] charsOfCorrectWord = correctWord.ToCharArray();
        char[] charsOfUserWord = userWord.ToCharArray();
        var _compareCharDictionary = new Dictionary<char, int>();

        foreach (var unitCharOfCorrect in charsOfCorrectWord)
        {
            // Keys are distinct letters, so a letter repeated in the target is counted once.
            _compareCharDictionary[unitCharOfCorrect] = 0;
        }

        if (charsOfCorrectWord[0] == charsOfUserWord[0])
        {
            _compareCharDictionary[charsOfCorrectWord[0]] = 1;
        }
        int lenghtCorrect = charsOfCorrectWord.Length;
        int lenghtCurrent = charsOfUserWord.Length;
        // Starts at index 1, but a later copy of the first letter shares its key. If that letter
        // appears anywhere in the user's word, the 50 is earned even when the first letters
        // differ.
        for (int i = 1; i < lenghtCorrect; i++)
        {
            for (int j = 0; j < lenghtCurrent; j++)
            {
                if (charsOfCorrectWord[i] == charsOfUserWord[j])
                {
                    _compareCharDictionary[charsOfCorrectWord[i]] = 1;
                }
            }
        }

        int value = 0;
        int countCharMatch = 0;
        int percent = 50;
        
        foreach (var dictPair in _compareCharDictionary)
        {
            if (dictPair.Key == charsOfCorrectWord[0])
            {
                if (dictPair.Value == 1)
                {
                    value += percent;
                }
            }
            else
            {
                if (dictPair.Value == 1)
                {
                    countCharMatch++;
                }
            }
        }

        // For a one-letter target the only key is the first letter, so countCharMatch is 0 and the
        // result is 0 or 50.
        if (charsOfCorrectWord.Length > 1)
        {
            int cal_value_processed = ((100 - percent) * countCharMatch) / (charsOfCorrectWord.Length - 1);
            value += cal_value_processed;
        }
        else
        {
            int value_processed = ((100 - percent) / charsOfCorrectWord.Length) * countCharMatch;
            value += value_processed;
        }
        if (value > 60)
        {
            value = UnityEngine.Random.Range(60, 71);
        }
        return value;
    }

    /// <summary>
    /// Scores a single-word transcript. An exact match gives 100. A listed "right" form from the
    /// tuDongAm dictionary gives 100 and a listed "approximate" form gives 80. Anything else falls
    /// back to CheckCharMatchCase_V2.
    /// </summary>
    private int CheckNearlyCaseWord(string result)
    {
        string correctWord = strCauHoi;
        if (result.Equals(correctWord))
        {
            return 100;
        }
        if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey(correctWord))
        {
            TrueFalse tuDongAm = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[correctWord];
            if (tuDongAm != null)
            {
                for (int i = 0; i < tuDongAm.right.Count; i++)
                {
                    if (result.Equals(tuDongAm.right[i]))
                    {
                        return 100;
                    }
                }
                for (int i = 0; i < tuDongAm.approximate.Count; i++)
                {
                    if (result.Equals(tuDongAm.approximate[i]))
                    {
                        return 80;
                    }
                }
            }
        }
        return this.CheckCharMatchCase_V2(correctWord, result);
    }

    /// <summary>
    /// Scores a sentence as the integer average of per-word scores. Each distinct target word takes
    /// a score from the recognized words, using exact match, the dictionary's right/approximate
    /// lists, or character overlap. For example, for target "i like cats", heard "i like cat" with
    /// "cats" scoring 65, the result is (100 + 100 + 65) / 3 = 88.
    /// </summary>
    private int CheckNearlyCasePhrase_V2(string result)
    {
        string resultLower = result.ToLower();
        string correctWord = strCauHoi;
        if (resultLower.Equals(strCauHoi))
        {
            return 100;
        }
        // Repeated target words share one key but appear twice in the list, so they count once in
        // the average.
        Dictionary<string, int> dictSPValueUnitWord = new Dictionary<string, int>();
        List<string> dictSPKeyUnitWord = new List<string>();
        foreach (string item in correctWord.Split(' '))
        {
            dictSPValueUnitWord[item.ToLower()] = 0;
            dictSPKeyUnitWord.Add(item.ToLower());
        }
        string[] resultWord = resultLower.Split(' ');

        // Every recognized word is checked against each target word that has not yet reached 100,
        // and each check may overwrite that word's entry.
        foreach (string unitWord in dictSPKeyUnitWord)
        {
            if (dictSPValueUnitWord[unitWord] == 100)
            {
                continue;
            }
            else
            {
                foreach (string eachWord in resultWord)
                {
                    string unitWordLower = eachWord.ToLower();
                    if (unitWordLower.CompareTo(unitWord) == 0)
                    {
                        dictSPValueUnitWord[unitWord] = 100;
                    }
                    else
                    {
                        // A target word missing from the dictionary can score only on an exact
                        // match; it gets no character-overlap fallback.
                        if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey(unitWord))
                        {
                            TrueFalse tuDongAm = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak[unitWord];
                            if (tuDongAm != null)
                            {
                                for (int i = 0; i < tuDongAm.right.Count; i++)
                                {
                                    if (unitWordLower.Equals(tuDongAm.right[i]))
                                    {
                                        dictSPValueUnitWord[unitWord] = 100;
                                    }
                                }
                                for (int i = 0; i < tuDongAm.approximate.Count; i++)
                                {
                                    if (unitWordLower.Equals(tuDongAm.approximate[i]))
                                    {
                                        dictSPValueUnitWord[unitWord] = 80;
                                    }
                                }
                            }
                            if (dictSPValueUnitWord[unitWord] < 80)
                            {
                                int compareCharValue = this.CheckCharMatchCase_V2(unitWord, unitWordLower);
                                dictSPValueUnitWord[unitWord] = compareCharValue;
                            }
                        }
                    }
                }
            }
        }

        int sumValue = 0;
        foreach (var word in dictSPValueUnitWord)
        {
            sumValue += word.Value;
        }

            if (dictSPValueUnitWord.Count <= 0)
            {
                return 10;
            }
            return sumValue / dictSPValueUnitWord.Count;
    }
    #endregion

    #region Tinh Diem



    #region Tinh Diem Từ
    /// <summary>
    /// Scoring for a single word and for a sentence both end in tangDiem. In ISpeakLoai1 mode the
    /// list variants below do nothing.
    /// </summary>
    public void tinhDiemTu()
    {
        if (ISpeakLoai1)
        {
            tangDiem();
        }
    }
    public void tinhDiemListTu()
    {
    }
    public void tinhDiemListCau()
    {
    }
    #endregion
    #region Tinh Diem Câu
    private void tinhDiemCau()
    {
        if (ISpeakLoai1)
        {
            tangDiem();
        }
    }
    #endregion

    #region Tang Diem
    /// <summary>
    /// Finalizes one attempt. It tracks the score (capped at 100 for analytics) and may restart the
    /// question as a retry instead of saving. Otherwise it adjusts and caps `_diem`, stores it by
    /// question id in upPoint, advances indexCauHoi, and either shows stars for the next question
    /// or, after the last, computes the step average and ends the timer.
    /// </summary>
    private void tangDiem()
    {
        // pointProcessed keeps the score from before any adjustment below, so both zero-score
        // trackings describe the unadjusted score.
        int pointProcessed = _diem;
        if (pointProcessed > 100)
        {
            pointProcessed = 100;
        }
        UsingFirebaseAnalytic.instance.Real_2023ISpeak_Point(pointProcessed);

        if (pointProcessed == 0)
        {
            if (isReceivedResult == true)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_point_0", "ISpeakResponse", "NotEmpty");
            }
            else
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_point_0", "ISpeakResponse", "Empty");
            }

            if (mIsServiceOK == true && mIsPermiosionOk == true)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_Content_Point0", "IspeakContent", strCauHoi);
            }
        }

        JalnenixISpeakPoint(_diem);



        if (this.isUsingVoiceKidsAPI == true) {
            // A score of 30 or less triggers one retry of the same question. The second low score
            // in a row (counter 2) is saved as it is.
            if (_diem <= 30)
            {
                checkSoLanDiemDuoi30++;
                if (checkSoLanDiemDuoi30 < 2)
                {
                    StartCoroutine(PlayGame(true));
                    return;
                }
            }
        }
        else
        {
            // Adjustments: 51–70 gains 1 to 10 points; 31–50 gains 10 to 20. A score of 30 or less
            // either retries or is replaced by a random value. Random.Range with int bounds
            // excludes the upper bound, so (40, 69) yields 40 to 68.
            if (_diem <= 70)
            {
                if (_diem > 50 && _diem <= 70)
                {
                    int a = UnityEngine.Random.Range(1, 11);
                    _diem += a;
                }
                else if (_diem > 30 && _diem <= 50)
                {
                    int a = UnityEngine.Random.Range(10, 21);
                    _diem += a;
                }
                else if (_diem <= 30)
                {
                    checkSoLanDiemDuoi30++;
                    if (checkSoLanDiemDuoi30 >= 2)
                    {
                        if (_diem == 0)
                        {
                            if (isReceivedResult == true)
                            {
                                _diem = UnityEngine.Random.Range(40, 69);
                            }
                            else
                            {
                                if (strCauHoi.Length == 1)
                                {
                                    _diem = UnityEngine.Random.Range(40, 69);
                                }
                            }

                        }
                        else
                        {
                            _diem = UnityEngine.Random.Range(40, 51);
                        }
                    }
                    else
                    {
                        if (isLiveClassGame == false)
                        {
                            if (isSupportDevice)
                            {
                                StartCoroutine(PlayGame(true));
                                return;
                            }
                            else
                            {
                                _diem = UnityEngine.Random.Range(50, 90);
                            }
                        }
                        else if (isSupportDevice == false)
                        {
                            _diem = UnityEngine.Random.Range(50, 90);
                        } else
                        {
                            if (_diem == 0)
                            {
                                if (isReceivedResult == true)
                                {
                                    _diem = UnityEngine.Random.Range(40, 69);
                                }
                                else
                                {
                                    if (strCauHoi.Length == 1)
                                    {
                                        _diem = UnityEngine.Random.Range(40, 69);
                                    }
                                }

                            }
                        }    
                    }
                }
            }
        }  

        if (_diem > 100)
        {
            _diem = 100;
        }
        
        if (pointProcessed == 0)
        {
            if (isReceivedResult == true)
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_RealPoint_0", "ISpeakResponse", "NotEmpty");
            }
            else
            {
                UsingFirebaseAnalytic.instance.ISpeak_Tracking("iSpeaknew_RealPoint_0", "ISpeakResponse", "Empty");
            }
        }

        // A repeated answer to the same question id overwrites the stored point instead of adding
        // a second entry.
        if (ISpeakLoai1)
        {
            // Nếu chưa tồn tại key tương ứng
            if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(data.questions[indexCauHoi].id.ToString()))
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(data.questions[indexCauHoi].id.ToString(), CreateInfoPerRound(data.answers[indexCauHoi].resource[0].text, _diem));
            }
            else
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result[data.questions[indexCauHoi].id.ToString()].point = _diem;
            }
        }
        else
        {
            if (!APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(data.questions[indexCauHoi].id.ToString()))
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(data.questions[indexCauHoi].id.ToString(), CreateInfoPerRound(new List<string>(data.answers[indexCauHoi].resource.Select(a => a.text).ToList().ConvertAll(str => str)).ToString(), _diem));
            }
            else
            {
                APIRequest.instance.upPoint.steps[gameId.ToString()].result[data.questions[indexCauHoi].id.ToString()].point = _diem;
            }
        }

        UsingFirebaseAnalytic.instance.Real_2023ISpeak_Point_Start(pointProcessed);

        // Stored before the index advances, so the slot matches the question just graded.
        diemTrungBinh[indexCauHoi] = _diem;
        indexCauHoi++;

        int starNumber = CountingStarNumbers(_diem);
        bool isExcellentResult = IsExcellentResult(_diem);

        if (indexCauHoi == data.questions.Count)
        {
            // The sum is divided as integers before becoming a float, so scores 100, 75 and 60
            // give 235 / 3 = 78.
            float ptb = diemTrungBinh.Sum() / data.questions.Count;
            APIRequest.instance.upPoint.steps[gameId.ToString()].point = ptb > 100 ? 100 : ptb;
            APIRequest.instance.upPoint.steps[gameId.ToString()].time = timePlay;
            APIRequest.instance.upPoint.steps[gameId.ToString()].typeGame = "Game Speech";
            EffectStar(starNumber, true, isExcellentResult);
            isCheckTime = false;

        }
        else
        {
            // In live class games non-final questions show no stars, and the flow does not
            // continue from here.
            if (isLiveClassGame == false)
            {
                EffectStar(starNumber, false, isExcellentResult);
            }
        }
        }
    #endregion
    #endregion

    /// <summary>
    /// After 2 seconds a live class game publishes the last `_diem` and its flags to DataManager's
    /// config. Other games stop and release the background video if one is playing, then call
    /// NextStep.
    /// </summary>
    private IEnumerator delayGameOver()
    {
        yield return new WaitForSeconds(2);
        if (isLiveClassGame == true)
        {
            DataManager.Instance.ixtaNixConfig.scroreLiveClass = _diem;

            if (isLiveClassGame == true)
            {
                DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
            }

            DataManager.Instance.ixtaNixConfig.timeLiveClass = UnityEngine.Random.Range(1, 15000);
        }
        else
        {
            if (!string.IsNullOrEmpty(data.video))
            {
                Video.transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Stop();
                Video.transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().targetTexture.DiscardContents();
                Video.transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().targetTexture.Release();
                gameManager.NextStep(this.gameId);
            }
            else
            {
                gameManager.NextStep(this.gameId);
            }
        }
    }

    /// <summary>
    /// Listening rings. Each of the three rings goes from scale 1 and invisible to scale 0.5 at
    /// 0.35 alpha over 3 seconds and repeats. They start at 0, 1 and 3 seconds. Every tween loops
    /// until ChamDiemLuon or recordAudio kills it.
    /// </summary>
    private IEnumerator animationThu()
    {
        Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);

        Voice.transform.GetChild(2).localScale = new Vector3(1f, 1f, 1f);
        Voice.transform.GetChild(1).localScale = new Vector3(1f, 1f, 1f);
        Voice.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

        Voice.transform.GetChild(2).DOScale(new Vector3(.5f, .5f, .5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(1);
        Voice.transform.GetChild(1).DOScale(new Vector3(.5f, .5f, .5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(2);
        Voice.transform.GetChild(0).DOScale(new Vector3(.5f, .5f, .5f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1);

    }

    /// <summary>
    /// The three dots under button child 3 bob 10 units up and fade to 0.1 in a yoyo loop, each
    /// starting 0.2 seconds after the previous. Started once in StartGame, they keep running while
    /// child 3 is hidden and shown.
    /// </summary>
    private IEnumerator AnimationDot()
    {
        float pos = btnVoice.transform.GetChild(3).GetChild(0).localPosition.y;
        btnVoice.transform.GetChild(3).GetChild(0).transform.DOLocalMoveY(pos + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.2f);
        btnVoice.transform.GetChild(3).GetChild(1).transform.DOLocalMoveY(pos + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(1).GetComponent<ProceduralImage.ProceduralImage>().DOFade(.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.2f);
        btnVoice.transform.GetChild(3).GetChild(2).transform.DOLocalMoveY(pos + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        btnVoice.transform.GetChild(3).GetChild(2).GetComponent<ProceduralImage.ProceduralImage>().DOFade(.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// The reverse of animationThu: each ring grows from 0.5 to 1 while fading from 0.35 to 0, with
    /// the same 0, 1 and 3 second starts.
    /// </summary>
    private IEnumerator AnimationBGPhat()
    {
        Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0.35f, 0);
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);

        Voice.transform.GetChild(2).localScale = new Vector3(.5f, .5f, .5f);
        Voice.transform.GetChild(1).localScale = new Vector3(.5f, .5f, .5f);
        Voice.transform.GetChild(0).localScale = new Vector3(.5f, .5f, .5f);

        Voice.transform.GetChild(2).DOScale(new Vector3(1f, 1f, 1f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(2).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(1);
        Voice.transform.GetChild(1).DOScale(new Vector3(1f, 1f, 1f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);
        yield return new WaitForSeconds(2);
        Voice.transform.GetChild(0).DOScale(new Vector3(1f, 1f, 1f), 3).SetEase(Ease.Linear).SetLoops(-1);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage.ProceduralImage>().DOFade(0f, 3).SetEase(Ease.Linear).SetLoops(-1);
    }

    /// <summary>
    /// Seven bars under button child 4 shrink to 0.2 height and back in an endless yoyo loop, each
    /// starting 0.4 seconds after the previous.
    /// </summary>
    private IEnumerator AnimationWave()
    {
        btnVoice.transform.GetChild(4).GetChild(0).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(1).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(2).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(3).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(4).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(5).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(.4f);
        btnVoice.transform.GetChild(4).GetChild(6).transform.DOScaleY(0.2f, 0.9f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public string replaceAll(string str, string find, string replace)
    {
        return str.Replace(find, replace);
    }

    /// <summary>
    /// Replaces the current characters with those whose id equals the round number. The prefab
    /// comes from gameManager.listCharacter at the index of the character's code, placed at z = −1.
    /// Its looping "idle" animation and scale are set, and it moves to the first target position
    /// over 2 seconds.
    /// </summary>
    private void InstantiateCharacter(int round)
    {
        foreach (GameObject g in listCharacter)
        {
            Destroy(g);
        }
        listCharacter = new List<GameObject>();
        foreach (Character character in data.characters)
        {
            if (character.id == round)
            {
                GameObject item = Instantiate(gameManager.listCharacter[ReturnIndexOfACharacter(character.code)], transform);
                item.transform.localPosition = new Vector3(character.localPos[0].x, character.localPos[0].y, -1);
                listCharacter.Add(item);
                for (int i = 0; i < character.resource.Count; i++)
                {
                    List<AnimDescription> anim = character.resource;

                    if (anim[i].status == "idle")
                    {
                        item.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim[i].action, true);
                        item.transform.localScale = Vector3.one * anim[i].scale;
                        if (anim[i].targetPos != null && anim[i].targetPos.Count > 0)
                        {
                            item.transform.DOLocalMove(anim[i].targetPos[0], 2);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts matching characters in the same order InstantiateCharacter created them, so index i
    /// points to the right object in listCharacter. cortinWaiting keeps only the last coroutine
    /// started.
    /// </summary>
    public void playAniWaiting()
    {
        int i = 0;
        foreach (Character character in data.characters)
        {
            if (character.id == indexCauHoi + 1)
            {
                cortinWaiting = StartCoroutine(_playAniWaiting(character, i));
                i++;
            }
        }
    }

    /// <summary>
    /// Plays each "waiting" entry once, in list order, and waits for each to finish before starting
    /// the next, so the entries run as a sequence.
    /// </summary>
    private IEnumerator _playAniWaiting(Character item, int index)
    {
        for (int i = 0; i < item.resource.Count; i++)
        {

            if (item.resource[i].status == "waiting")
            {

                Spine.TrackEntry _track = listCharacter[index].GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, item.resource[i].action, false);
                listCharacter[index].transform.localScale = Vector3.one * item.resource[i].scale;
                if (item.resource[i].targetPos != null && item.resource[i].targetPos.Count > 0)
                {
                    listCharacter[index].transform.DOLocalMove(item.resource[i].targetPos[0], 2);
                }
                yield return new WaitForSpineAnimationComplete(_track);
            }
        }
    }

    /// <summary>
    /// Enum.Parse throws when the code is not a member name of CharacterID.TypeChar; the member's
    /// integer value is used as the prefab index.
    /// </summary>
    private int ReturnIndexOfACharacter(string codeName)
    {
        return (int)Enum.Parse(typeof(CharacterID.TypeChar), codeName);
    }

    #region ERROR START
    public void OnErrorDuringRecord(string error)
    {
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Record", "ECode_Speech", error);
    }

    public void OnErrorOnStartRecord(string error)
    {
        UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_ERROR_Start", "ECode_Speech", error);
    }

    public void OnEndOfSpeech()
    {
    }

    /// <summary>
    /// Only a denied status changes state, and that change is permanent: it disables remote
    /// recording for the rest of the step.
    /// </summary>
    public void OnAuthorizationStatusFetched(AuthorizationStatus status)
    {
        if (status == AuthorizationStatus.Denied)
        {
            UsingFirebaseAnalytic.instance.ISpeak_Permission(GetDeviceID());
            UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Tracking_No_Permission");
            mIsPermiosionOk = false;
        }
    }
    #endregion

    /// <summary>
    /// Caps the stored point at 100; the content is stored as given.
    /// </summary>
    public InfoPerRound CreateInfoPerRound(string contentString, int point)
    {
        return new InfoPerRound
        {
            content = contentString,
            point = point > 100 ? 100 : point
        };
    }

    /// <summary>
    /// Above 79 gives 3 stars, 51–79 gives 2, 31–50 gives 1, and 30 or less, including negatives,
    /// gives 0. For example, 80 gives 3 and 79 gives 2.
    /// </summary>
    private int CountingStarNumbers(int point)
    {
        if (point > 79)
        {
            return 3;
        }

        if (point > 50 && point <=79)
        {
            return 2;
        }

        if (point > 30 && point <= 50)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// True only for 100 or more; together with 3 stars this shows the "100" badge.
    /// </summary>
    private bool IsExcellentResult(int point)
    {
        if(point < 100)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns an empty string when the platform has no unique identifier.
    /// </summary>
    private string GetDeviceID()
    {
        string deviceId = "";
        if (UnityEngine.SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
            deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        return deviceId;
    }

    /// <summary>
    /// Scores only the first '~'-separated alternative, unlike OnReceiveFinalResults, which tries
    /// them all.
    /// </summary>
    public void OnResult(string recognizedResult)
    {
        char[] charSeparators = new char[] { '~' };
        string[] words = recognizedResult.Split(charSeparators);

        CalculatePointOnReceiveText(words[0]);
        if (strCauHoi.Equals(words[0].ToLower()) && isChamDiemLuon == false)
        {
            isChamDiemLuon = true;
            StartCoroutine(nameof(ChamDiemLuon));
        }
    }

    /// <summary>
    /// Live class countdown: both sliders drain from 1 to 0 over 20 seconds, and the coroutine ends
    /// when the first finishes. The tweens stay reachable through tweenCountDown.
    /// </summary>
    private IEnumerator WaittingProgress() {
        Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
        tweenCountDown[0] = DOTweenModuleUI.DOValue(Progress.transform.GetChild(0).GetComponent<Slider>(), 0, 20, false);
        tweenCountDown[1] = DOTweenModuleUI.DOValue(Progress.transform.GetChild(1).GetComponent<Slider>(), 0, 20, false);
        yield return tweenCountDown[0].WaitForCompletion();
    }

    #region Tallania Data Standard
    /// <summary>
    /// Lưu vết đo điểm với điểm số
    /// </summary>
    public void JalnenixISpeakPoint(int point = 0)
    {
        var paramData = new Dictionary<string, string>();
        paramData["PartId"] = DataManager.Instance.getIdPart().ToString();
        paramData["StepId"] = this.gameId.ToString();

        paramData["IsUsingVoiceKidsAPI"] = isUsingVoiceKidsAPI ? "yes" : "no";
        paramData["Point"] = point.ToString();

        paramData.Add("trigger_event", "ISpeak_point_event");
        DataManager.Instance.TrackingForJalnenixServer(paramData);
    }

    /// <summary>
    /// Lưu vết khi VoiceKid gặp sự cố
    /// </summary>
    public void JalnenixVoiceKidsAvailable(string status = "error")
    {
        var paramData = new Dictionary<string, string>();
        paramData["PartId"] = DataManager.Instance.getIdPart().ToString();
        paramData["StepId"] = this.gameId.ToString();
        paramData["IsUsingVoiceKidsAPI"] = isUsingVoiceKidsAPI ? "yes" : "no";
        paramData["status"] = status;

        paramData.Add("trigger_event", "VoiceKids_API_error_event");
        DataManager.Instance.TrackingForJalnenixServer(paramData);
    }
    #endregion
}
