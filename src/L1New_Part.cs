/*
 * A roadmap part button. InitData fills its name, id, code and thumbnail URL, and Start then works
 * out the best score from the profile's level points and a local per-part dictionary, showing 1–3
 * stars and the lock or complete overlay. Status moves up LOCKED, UNLOCKED, HAS_SCORE through
 * SetPartStatus, which never lowers it. A click goes through OnLoadPart: locked parts go to the
 * unlock-popup check; scored parts reload only once the controller reports every part completed;
 * others go to LoadBaiHoc. LoadBaiHoc applies a per-level daily limit for non-VIP users kept in
 * PlayerPrefs, and then Go stores this part in DataManager and asks L1NewController for its game
 * list.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Rendering;
using I2.Loc;


public class L1New_Part : MonoBehaviour
{
    /// <summary>
    /// The numeric order matters: SetPartStatus compares these values and only moves upward.
    /// </summary>
    public enum PART_STATUS
    {
        LOCKED = 0,
        UNLOCKED = 1,
        HAS_SCORE = 2
    }

    [SerializeField] TMP_Text namePart;
    public Image imgPart;
    public int idPart;
    public GameObject Star;
    public GameObject PartVisible;
    public GameObject lockState;
    public GameObject completeState;
    /// <summary>
    /// 0 means no score yet; anything above 0 marks the part complete and lights stars.
    /// </summary>
    public float scorePart = 0;
    public string partCode;
    public Button btnPart;
    public GameObject banTayHuongDan;
    private string urlThumb;

    private PART_STATUS mCurrentPartStatus;

    public PART_STATUS CurrentPartStatus { set => mCurrentPartStatus = value; get => mCurrentPartStatus; }

    // Use this for initialization
    void Start()
    {
        SetScorePartAndStars();
    }

    /// <summary>
    /// Start reads idPart and partCode, so this must run before Start does; instantiating and then
    /// calling it in the same frame works.
    /// </summary>
    public void InitData(Part partInfo)
    {
        namePart.text = partInfo.name;
        idPart = partInfo.id;
        partCode = partInfo.partCode;
        urlThumb = partInfo.imgPart;
        // Lesson type 3 hides stars and starts the score at 100; SetScorePartAndStars may later
        // replace it with the profile's stored points for this part.
        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 3)
        {
            Star.SetActive(false);
            scorePart = 100;
        }
    }

    private void SetScorePartAndStars()
    {
        var levelID = DataManager.Instance.getIdLevel();
        var key = levelID.ToString();
        var keyPart = idPart.ToString();
        
        // Profile points are keyed by the level id as a string, then the part id as a string.
        if (APIRequest.instance.profileUser.data != null &&
            APIRequest.instance.profileUser.data.levelInfos.ContainsKey(key) &&
            APIRequest.instance.profileUser.data.levelInfos[key].partPoints.ContainsKey(keyPart))
        {
            scorePart = APIRequest.instance.profileUser.data.levelInfos[key].partPoints[keyPart];
        }

        // The local total keyed by part code wins only when higher, e.g. profile 40 and local 75
        // give 75, while profile 90 and local 75 keep 90.
        if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(partCode))
        {
            var tempScore = DataManager.Instance.jalnenixDictionary.dicTotalPart[partCode];
            if (tempScore > scorePart)
            {
                scorePart = tempScore;
            }
        }

        ShowPartVisible();

        // Thresholds: up to 30 gives one star, above 30 and under 80 gives two, 80 and up gives
        // three; e.g. 30 → 1, 30.5 → 2, 80 → 3. Child 1 of Star holds the three star objects.
        if (scorePart > 0)
        {
            Star.transform.GetChild(1).gameObject.SetActive(true);

            if (scorePart <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);

            }
            else if (scorePart > 30 && scorePart < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);

            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Lower or equal values are ignored, e.g. a HAS_SCORE part stays HAS_SCORE when UnlockNormal
    /// passes 1.
    /// </summary>
    public void SetPartStatus(int value = 1)
    {
        if(value > (int)CurrentPartStatus) {
            CurrentPartStatus = (PART_STATUS)value;
        }
    }

    public int GetPartStatusValue()
    {
        return (int)CurrentPartStatus;
    }

    public string GetUrlThumb()
    {
        return urlThumb;
    }

    public string GetPartName()
    {
        return namePart.text;
    }
    

    /// <summary>
    /// Builds an Android intent for the app-details settings screen of this app's own package and
    /// starts it from the Unity activity; the using blocks dispose the Java object wrappers.
    /// </summary>
    void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            string package = currentActivityObject.Call<string>("getPackageName");
            using(AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
            using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", package, null))
            using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
            {
                intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                // 0x10000000 is Intent.FLAG_ACTIVITY_NEW_TASK.
                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                currentActivityObject.Call("startActivity", intentObject);
            }
        }
    }

    public void UnlockNormal()
    {
        SetPartStatus(1);
        PartVisible.SetActive(false);
    }
    
    /// <summary>
    /// Scored parts are raised to HAS_SCORE with the complete overlay; unscored parts show the lock
    /// overlay without any status change.
    /// </summary>
    private void ShowPartVisible()
    {
        if (scorePart > 0)
        {
            SetPartStatus(2);
            PartVisible.SetActive(true);
            completeState.SetActive(true);
            lockState.SetActive(false);
        }
        else
        {
            PartVisible.SetActive(true);
            completeState.SetActive(false);
            lockState.SetActive(true);
        }
    }
    
    public void OnclickPart()
    {
        // The controller is told about the click before loading; OnClickFromPopup skips this step.
        L1NewController.instance.L1NewCheckClickPart(idPart.ToString());
        OnLoadPart();
    }

    public void OnClickFromPopup()
    {
        OnLoadPart();
    }

    private void OnLoadPart()
    {
        if (CurrentPartStatus == PART_STATUS.LOCKED)
        {
            OnClickBtnPartVisible();
        }
        else if(CurrentPartStatus == PART_STATUS.HAS_SCORE)
        {
            // A completed part can be replayed only after the controller reports all parts
            // completed; otherwise the click does nothing.
            if (L1NewController.instance.AllPartCompleted())
            {
                CheckFirstPart();
                LoadBaiHoc();
            }
            else return;
        }
        else
        {
            CheckFirstPart();
            LoadBaiHoc();
        }
    }
    
    private void CheckFirstPart()
    {
        // Marks whether this is the last entry in the controller's listPart, which must not be
        // empty here.
        if (this == L1NewController.instance.listPart[L1NewController.instance.listPart.Count - 1])
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = false;
        }
    }

    private void CheckPopupPartLimit()
    {
    }

    private void CheckPopupPartUnlock()
    {
        // The unlock popup and skip panel are shown only for lesson code L1U01B01.
        if ("L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
        {
            L1NewController.instance.L1NewCheckShowUnlockPartPopup(idPart.ToString());
            L1NewController.instance.ShowSkipL1Panel();
        }
    }

    private void LoadBaiHoc()
    {
        // Memory is freed and the asset cache cleared before the game state moves to PLAYING.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;

        // Keys are per level, e.g. level 5 uses "IndexPartMax5" and "TimeUnlockPart5".
        var tempKeyPlayerPrefMaxPartFree = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
        var tempKeyPlayerPrefTimeUnlockPartFree = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();

        if (APIRequest.instance.IsVIPUser())
        {
            // isStartPartNew is true only for an unscored part.
            DataManager.Instance.jalnenixKeyBool.isStartPartNew = scorePart > 0 ? false : true;
            VaoHoc();
        }
        else
        {
            //PLayerPrefs Limit Part in L1FREE.
            
            if (scorePart > 0)
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
                Go();
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                // With no stored date the part opens at once; with a date, the stored counter must
                // be under 2 within the same window, else CheckPopupPartLimit is called instead of
                // loading.
                if (PlayerPrefs.GetString(tempKeyPlayerPrefTimeUnlockPartFree, "") != "")
                {
                    var timeSaveDone = System.Convert.ToDateTime(PlayerPrefs.GetString(tempKeyPlayerPrefTimeUnlockPartFree, ""));
                    // Today's midnight minus the stored time: a stored time of yesterday 20:00
                    // gives 4 hours, so Days is 0 and the window still holds; a full day or more
                    // resets it.
                    System.TimeSpan dateDifference = (System.DateTime.Now.Date) - timeSaveDone;
                    if (dateDifference.Days < 1)
                    {
                        if (PlayerPrefs.GetInt(tempKeyPlayerPrefMaxPartFree, 0) < 2)
                        {
                            VaoHoc();
                        }
                        else
                        {
                            CheckPopupPartLimit();
                        }
                    }
                    else
                    {
                        // Clearing both keys starts a fresh window before loading.
                        PlayerPrefs.SetString(tempKeyPlayerPrefTimeUnlockPartFree, "");
                        PlayerPrefs.SetInt(tempKeyPlayerPrefMaxPartFree, 0);
                        VaoHoc();
                    }
                }
                else
                {
                    VaoHoc();
                }            
            }
        }
    }

    /// <summary>
    /// Same window check as LoadBaiHoc but without the score branch, and it blocks only when the
    /// counter equals exactly 2.
    /// </summary>
    public void AutoNextPart()
    {
        if (APIRequest.instance.IsVIPUser())
        {
            Go(true);
        }
        else
        {
            //PLayerPrefs Limit Part in L1FREE.
            var tempKeyPlayerPrefMaxPartFree = "IndexPartMax" + DataManager.Instance.getIdLevel();
            var tempKeyPlayerPrefTimeUnlockPartFree = "TimeUnlockPart" + DataManager.Instance.getIdLevel();

            if (PlayerPrefs.GetString(tempKeyPlayerPrefTimeUnlockPartFree, "") != "")
            {
                var timeSaveDone = System.Convert.ToDateTime(PlayerPrefs.GetString(tempKeyPlayerPrefTimeUnlockPartFree, ""));
                System.TimeSpan dateDifference = (System.DateTime.Now.Date) - timeSaveDone;
                if (dateDifference.Days < 1)
                {
                    if (PlayerPrefs.GetInt(tempKeyPlayerPrefMaxPartFree, 0) == 2)
                    {
                        CheckPopupPartLimit();
                    }
                    else
                    {
                        Go(true);
                    }

                }
                else
                {
                    PlayerPrefs.SetString(tempKeyPlayerPrefTimeUnlockPartFree, "");
                    PlayerPrefs.SetInt(tempKeyPlayerPrefMaxPartFree, 0);
                    Go(true);
                }
            }
            else
            {
                Go(true);
            }
        }
    }

    //Cho học
    public void VaoHoc()
    {
        Go();
    }

    private void Go(bool isClickPart = false)
    {
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();

        // Both branches call GetListGame, so every call ends up requesting the game list.
        if (("L1U01B01P01".Equals(partCode) || IsPartCanSkipMicroPermission(partCode)) | isClickPart)
        {
            GetListGame();
        }
        else
        {
            GetListGame();
        }

    }

    private void GetListGame()
    {
        // Must run before part_Code is overwritten below, or the reload of the same part can't be
        // detected.
        if (partCode == DataManager.Instance.jalnenixKeyString.part_Code)
        {
            AuditLoadGamePart.reloadOrLearnAgain = true;
        }

        SoundManager.instance.PlayFxSound("roadmap_onclick");
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        DataManager.Instance.jalnenixKeyInt.idPart = idPart;
        DataManager.Instance.jalnenixKeyString.part_Code = partCode;
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        DataManager.Instance.jalnenixKeyBool.isClickPart = true;
        DataManager.Instance.jalnenixKeyBool.isBackPart = false;
        // indexPart becomes -1 if this part isn't in listPart.
        DataManager.Instance.jalnenixKeyInt.indexPart = L1NewController.instance.listPart.IndexOf(this);

        WaitingCycle.HideCycle();
        L1NewController.instance.ShowLoading1(true);

        // The request is started without awaiting; CallbackListGame handles the result.
        L1NewController.instance.CallApiListGame(idPart, L1NewController.instance.CallbackListGame).Forget() ;
    }

    public void OnClickBtnPartVisible()
    {
        // In review mode a locked part does nothing; otherwise only the Vietnam build runs the
        // unlock popup check.
        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {

        }
        else
        {
            //Check advertising locale
            if (Define.isVietNamVersion())
            {
                CheckPopupPartUnlock();
            }
        }
    }

    /// <summary>
    /// Linear search of the configured part codes; a null or empty list returns false.
    /// </summary>
    bool IsPartCanSkipMicroPermission(string currentPartCode)
    {
        var skipParts = DataManager.Instance.jalnenixConfigL1.skipMicroPermissionPartsL1New;
        if (skipParts != null && skipParts.Count > 0)
        {
            foreach (var partCode in skipParts)
            {
                if (partCode.Equals(currentPartCode))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void CheckShowGuidingObject()
    {
        if (banTayHuongDan != null) Destroy(banTayHuongDan);
    }
}
