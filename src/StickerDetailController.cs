/*
 * Shows one sticker topic, whose data arrives through the static SetDetailCurrentTopic before this
 * component starts. Start loads the topic background, then builds either the sticker board or a
 * locked view of up to six silhouettes. The board is built only when the topic is unlocked and the
 * user's level, raised to the starting level, reaches the topic's levelUnlock. Each ItemSticker
 * reports back through OnStickerInitDone, which fills the pickable list and StickerManager, while
 * saved board positions are fetched from user settings, restored, and saved again by OnClickBack
 * before leaving. Picking a sticker is checked against daily and weekly counts kept in
 * PlayerPrefs, and confirming leads through the home scene to a lesson.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.DOTweenModuleUtils;

public class StickerDetailController : MonoBehaviour
{
    [SerializeField] GameObject ListItemStickerParent;
    [SerializeField] GameObject StickerItemPrefab;

    [SerializeField] GameObject mListStickerContent;
    [SerializeField] GameObject mstickerListView;

    [SerializeField] GameObject mUnlockStickerPopup;
    [SerializeField] GameObject mDailyLimitPopup;
    [SerializeField] GameObject mWeeklyLimitPopup;
    [SerializeField] GameObject mNewStickerPanel;
    [SerializeField] GameObject mNewStickerImg;
    [SerializeField] GameObject mTopicNameTxt;//sticker topic name

    [SerializeField] GameObject mLockPanel;//lock panel, active when lock state
    [SerializeField] GameObject mListShadowStickers;
    [SerializeField] GameObject mlockBg;
    [SerializeField] TMPro.TMP_Text mLockTopicName;
    [SerializeField] TMPro.TMP_Text mLockTopicDetail;
    [SerializeField] TMPro.TMP_Text mLevelUnlockTxt;//unlock at Lv

    [SerializeField] TMPro.TMP_Text mLevelUnlockDetailTxt;//unlock friends at Lvxx
    [SerializeField] private Material mShadowMat;

    [SerializeField] ParticleSystem mConfestiVFX;

    [SerializeField] AudioClip mlockedAudio;

    [SerializeField] GameObject mImgStickPref;

    [SerializeField] GameObject loadingObject;
    private int mUnlockLvl = 1;

    /// <summary>
    /// Id of the sticker picked in the unlock popup, with -1 meaning none. OnUserChooseSticker sets
    /// it, OnGoToLession hands it to SaveChooseSticker, and CloseChooseStickerPopup resets it.
    /// </summary>
    private int mChoosedStickerId = -1;

    /// <summary>
    /// Static so a topic set from another scene before this one loads is still there when Start
    /// reads it.
    /// </summary>
    private static DataListStickerTopic detailData;
    private static bool mIsUnlocked;

    /// <summary>
    /// Chooses where BackToCategory goes: true returns to the home scene and is cleared there,
    /// false returns to the sticker category.
    /// </summary>
    private static bool mIsReceivedSticker;

    private String mTopicName;
    /// <summary>
    /// Win32 imports from user32.dll, so Awake calls them only on Windows players and the Windows
    /// editor.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();
    void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // nCmdShow 3 is the Win32 SW_MAXIMIZE value, so the active window is maximized.
            ShowWindow(GetActiveWindow(), 3);
        }
    }
    void Start()
    {
        InitBackgroundImage();
    }

    /// <summary>
    /// Must run before this component starts, because Start reads detailData directly to load the
    /// background and the topic name.
    /// </summary>
    public static void SetDetailCurrentTopic(DataListStickerTopic currentTopic, bool isUnlock, bool isFromAddSticker = false)
    {
        detailData = currentTopic;
        mIsUnlocked = isUnlock;
        mIsReceivedSticker = isFromAddSticker;
    }

    public void OnClickLockedBtn()
    {
        SoundManager.instance.PlayClip(mlockedAudio);
    }

    private void InitBackgroundImage()
    {
        // The coroutine calls Define.LoadImage before its first yield, and InitViewType then runs
        // in the same frame; the per-frame wait for the sprite does not hold it back.
        StartCoroutine(DelayShowLoading(gameObject));
        InitViewType();

    }

    IEnumerator DelayShowLoading(GameObject obj)
    {
        Define.LoadImage(detailData.background, obj);
        Image imgSticker = obj.GetComponent<Image>();
        
        //wait until done
        while(imgSticker.sprite == null)
        {
            yield return null;
        }
    }

    private void InitViewType()
    {

        mTopicName = detailData.name;

        // The effective level is the larger of the class level and starting_level. For example,
        // class level 2 and starting level 4 give 4, so a topic with levelUnlock 3 counts as
        // reached.
        int userCurrentLevel = APIRequest.instance.GetCurrentLevelClassInfomation();
        int startingLevel = APIRequest.instance.userInfo.users[0].starting_level;
        userCurrentLevel = Mathf.Max(userCurrentLevel, startingLevel);
        // Both conditions must hold; an unlocked topic whose level is still too high shows the
        // locked view.
        if (mIsUnlocked && (detailData.levelUnlock <= userCurrentLevel))
        {
            //show sticker UI
            InitStickers();
            //is user lock the sticker lock panel
            mLockPanel.SetActive(false);
        }
        else
        {
            mLockPanel.SetActive(true);
            InitLockedSence();
        }
    }

    /// <summary>
    /// Creates one ItemSticker per sticker, copies its paths, ids and default position, and
    /// registers OnStickerInitDone to build the pickable copy. Stickers unlocked in
    /// LocalStickerProfile are marked unlocked, and the one matching mUnpinedSticker is also pinned
    /// and handed to UnpinedStickerCtrl.
    /// </summary>
    private void InitStickers()
    {
        mTopicNameTxt.GetComponent<TMPro.TextMeshProUGUI>().text = mTopicName;
        mNewStickerPanel.SetActive(false);
        mNewStickerImg.SetActive(false);
        mUnlockStickerPopup.SetActive(false);
        mDailyLimitPopup.SetActive(false);
        mWeeklyLimitPopup.SetActive(false);
        ItemSticker mItemSticker;
        if(detailData != null && detailData.stickers != null && detailData.stickers.Count > 0)
        {
            foreach (var item in detailData.stickers)
            {
                mItemSticker = Instantiate(StickerItemPrefab, ListItemStickerParent.transform).GetComponent<ItemSticker>();
                mItemSticker.urlImg = item.filePath;
                mItemSticker.urlAudio = item.voicePath;
                mItemSticker.idLesson = item.lessonId;
                mItemSticker.id = item.id;
                mItemSticker.topicId = item.topicId;
                mItemSticker.postionSticker = item.defaultPos;
                mItemSticker.RegisterInitCallback(OnStickerInitDone);
                int id = item.id;
                if (LocalStickerProfile.Instance.IsStickerUnlocked(id))
                {
                    mItemSticker.SetUnlockState(true);
                    if (id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        mItemSticker.SetPinedState(true);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().ActivePinFearture(mItemSticker);
                    }
                }
                else
                {
                    mItemSticker.SetUnlockState(false);
                }
            }
        }
        // Runs after every ItemSticker exists, because the position callback walks all children of
        // ListItemStickerParent.
        GetPosSticker();
    }

    private void InitLockedSence()
    {
        // Copies whatever sprite this object's Image holds at this moment as the locked
        // background.
        mlockBg.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
        if(detailData != null && detailData.stickers!= null && detailData.stickers.Count > 0)
        {
            for (int i = 0; i < detailData.stickers.Count; i++)
            {
                // Only the first six stickers get a silhouette, one per child of
                // mListShadowStickers, so that object needs as many children as min(sticker count,
                // 6).
                if(i < 6)
                {
                    GameObject mImg = mListShadowStickers.transform.GetChild(i).gameObject;
                    Define.LoadImage(detailData.stickers[i].filePath, mImg);
                    // Gán material đen tuyền vào Image
                    mImg.GetComponent<Image>().material = mShadowMat;
                }      
            }
        }

        var mTitle = mTopicName;
        // Names longer than seven characters are cut. For example, "Farm Animals" becomes "Farm
        // An...".
        if (mTopicName.Length > 7)
        {
            mTitle = mTopicName.Substring(0, 7);
            mTitle += "...";
        }

        // Counts 0 when the data or its list is null. With 9 stickers the detail reads "0/9
        // stickers >>", because the locked view always shows none collected.
        int mNoOfSticker = (detailData?.stickers?.Count > 0) ? detailData.stickers.Count : 0;

        mLockTopicName.text = mTitle;
        mLockTopicDetail.text = "0/" + mNoOfSticker.ToString() + " stickers >>";


        //translate

        String mContent = Lean.Localization.LeanLocalization.GetTranslationText("sticker/stickerLvl");

        // The unlock level is passed as argument 0 of the translated format string; the same is
        // done for the second text.
        mContent = string.Format(mContent, detailData.levelUnlock);

        mLevelUnlockTxt.text = mContent;

        String mContent2 = Lean.Localization.LeanLocalization.GetTranslationText("sticker/unlockStickerAt");

        mContent2 = string.Format(mContent2, detailData.levelUnlock);


        mLevelUnlockDetailTxt.text = mContent2;

    }

    /// <summary>
    /// Callback from an ItemSticker once its sprite is ready. It adds a pickable StickerImgCtrl to
    /// the list with the sticker's ids and unlocked flag, wires clicks to OnUserChooseSticker, and
    /// registers the sprite with StickerManager under this topic's id.
    /// </summary>
    public void OnStickerInitDone(Sprite s, int stickerId, bool unlocked)
    {
        GameObject mStickerGo = Instantiate(mImgStickPref, mListStickerContent.transform);
        StickerImgCtrl mCtrl = mStickerGo.GetComponent<StickerImgCtrl>();
        mCtrl.mId = stickerId;
        mCtrl.mTopicId = detailData.id;
        mCtrl.mIsUnlocked = unlocked;
        mCtrl.RegisterClickCB(OnUserChooseSticker);
        mStickerGo.GetComponent<Image>().sprite = s;

        StickerManager.Instance.AddSticker(s, stickerId, detailData.id);

        // The -1 check skips the case where no sticker is marked unpinned. For the marked sticker,
        // the new-sticker panel shows the sprite looked up from StickerManager right after
        // AddSticker above.
        if (LocalStickerProfile.Instance.mUnpinedSticker != -1 && LocalStickerProfile.Instance.mUnpinedSticker == stickerId)
        {
            mNewStickerPanel.SetActive(true);
            mNewStickerImg.SetActive(true);
            mNewStickerImg.GetComponent<Image>().sprite = StickerManager.Instance.GetStickerDefById(LocalStickerProfile.Instance.mUnpinedSticker).mSprite;
        }
    }

    /// <summary>
    /// Only the daily and weekly types are handled; any other value does nothing. The sound plays
    /// only when a popup is shown, not when it is hidden.
    /// </summary>
    public void OnSetVisibleLimitPopup(eStickerLimitPopupType type, bool isActive)
    {
        switch (type)
        {
            case eStickerLimitPopupType.E_Daily:
                mDailyLimitPopup.SetActive(isActive);
                if (isActive)
                {
                    SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_DAILY_LIMIT);
                }

                break;
            case eStickerLimitPopupType.E_Weekly:
                mWeeklyLimitPopup.SetActive(isActive);
                if (isActive)
                {
                    SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_WEEKLY_LIMIT);
                }
                break;
        }
    }
    public void HideAllLimitPopup()
    {
        mWeeklyLimitPopup.SetActive(false);
        mDailyLimitPopup.SetActive(false);
    }
    public void OnUserChooseSticker(int id, Sprite s)
    {
       
        // The weekly count resets on the first choice made on a Monday; "weekStarted" marks that
        // Monday's reset as done and is cleared on any other day.
        DateTime now = DateTime.Now;
        if (now.DayOfWeek == System.DayOfWeek.Monday && PlayerPrefs.GetInt("weekStarted", 0) == 0)
        {

            PlayerPrefs.SetInt("weekStarted", 1);
            PlayerPrefs.SetInt("WeeklyStickerCount", 0);
        }
        else if (now.DayOfWeek != System.DayOfWeek.Monday)
            PlayerPrefs.SetInt("weekStarted", 0);
        // Weekly cap: counts 0 to 7 may continue, and 8 or more show the weekly popup.
        if (PlayerPrefs.GetInt("WeeklyStickerCount", 0) < 8)
        {
            now = DateTime.Now.Date;
            // The day key is DayOfYear. When it differs from the stored value, the daily count
            // restarts, so a stored 45 against today's 46 resets it to 0.
            int todayOrdinal = now.DayOfYear;
            int StickerCheckDay = PlayerPrefs.GetInt("StickerCheckDay", -1);
            if (todayOrdinal != StickerCheckDay)
            {
                PlayerPrefs.SetInt("StickerCheckDay", todayOrdinal);
                PlayerPrefs.SetInt("numOfUnlockSticker", 0);
            }
            // Daily cap: counts 0 and 1 open the unlock popup and remember the id, and 2 or more
            // show the daily popup.
            if (PlayerPrefs.GetInt("numOfUnlockSticker", 0) < 2)//not over lock limit
            {
                mUnlockStickerPopup.SetActive(true);
                mChoosedStickerId = id;

            }
            else//over lock limit, activate lock warnring popup
            {
                OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Daily, true);
                mConfestiVFX.Play();
            }
        }
        else
        {
            OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Weekly, true);
            mConfestiVFX.Play();
        }
        
    }

    /// <summary>
    /// Saves the chosen sticker and flags in LocalStickerProfile, then prepares the home scene's
    /// current lesson. With an unfinished lesson, its id, unit, image, names, score and description
    /// are copied, part and step ids are zeroed, and the source is marked as the sticker flow.
    /// Without one, the current lesson and part data are reset.
    /// </summary>
    public void OnGoToLession()//from button Go Do A Lesson
    {
        LocalStickerProfile.Instance.mIsEnterLastLession = true;
        LocalStickerProfile.Instance.SaveChooseSticker(mChoosedStickerId);

        IxtaNix.DEFINE._currentMenu = IxtaNix.BottomMenu.HOME;

        var lesson = APIRequest.instance.GetUnfinishedLesson();
        if (lesson != null)
        {
            DataManager.Instance._homeLessonCurrent.Reset();
            DataManager.Instance._homeLessonCurrent._id = lesson.id;
            DataManager.Instance._homeLessonCurrent._idUnit = lesson.unitId;
            DataManager.Instance._homeLessonCurrent._urlImg = lesson.imgLearned;
            DataManager.Instance._homeLessonCurrent._nameVi = lesson.nameVi;
            DataManager.Instance._homeLessonCurrent._nameEn = lesson.name;
            DataManager.Instance._homeLessonCurrent._score = APIRequest.instance.GetLessonPointClass(lesson.id.ToString());
            DataManager.Instance._homeLessonCurrent._descriptions = lesson.description;
            // Local image path built from the lesson id. For example, id 12 gives PATH_LOCAL +
            // "/12.png".
            DataManager.Instance._homeLessonCurrent._path = IxtaNix.DEFINE.PATH_LOCAL + "/" + lesson.id + ".png";
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = false;
            DataManager.Instance.jalnenixKeyInt.idLesson = 0;
            DataManager.Instance.jalnenixKeyInt.idPart = 0;
            DataManager.Instance.jalnenixKeyInt.idStep = 0;
            DataManager.Instance.jalnenixKeyInt.idUnit = lesson.unitId;
            DataManager.Instance.ixtaNixConfig.sourceLesson = IxtaNix.SOURCE_LESSON_FROM.STICKER;
            if (DataManager.Instance._homePartData != null)
            {
                DataManager.Instance._homePartData.Reset();
            }
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = IxtaNix.SOURCE_DATA_FROM.CHOOSE_STICKER;
        }
        else
        {
            DataManager.Instance.jalnenixKeyInt.idLesson = 0;
            DataManager.Instance.jalnenixKeyInt.idPart = 0;
            DataManager.Instance._homeLessonCurrent.Reset();
            if (DataManager.Instance._homePartData != null)
            {
                DataManager.Instance._homePartData.Reset();
            }
        }

        GoToHome().Forget();
    }

    /// <summary>
    /// Shows loading and asks for portrait, then waits 250 ms before loading the home scene.
    /// </summary>
    private async UniTaskVoid GoToHome()
    {
        ShowLoading(true);
        FullScreen.instance.ShowPortraid();
        await UniTask.Delay(250);
        IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_HOME);
    }

    public void CloseChooseStickerPopup()
    {
        mUnlockStickerPopup.SetActive(false);
        mChoosedStickerId = -1;
    }
    /// <summary>
    /// Collects each board sticker's anchored x and y, with 0 as the third value, keyed by
    /// ItemSticker id. When two children share an id, the first one wins.
    /// </summary>
    public void OnClickBack()
    {
        Dictionary<int, float[]> _dictPos = new Dictionary<int, float[]>();
        _dictPos.Clear();
        for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
        {
            float[] _pos = new float[3] {
                    ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x,
                    ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y,
                    0
                };

            if (!_dictPos.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id))
            {
                _dictPos.Add(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id, _pos);
            }
        }
        // Newtonsoft writes the int keys as strings, for example {"7":[120.0,-40.0,0.0]}. The JSON
        // is saved under this topic's id and the callback then leaves; with no stickers there is
        // nothing to save, so the method leaves at once.
        string jsonData = JsonConvert.SerializeObject(_dictPos);
        if (_dictPos.Count > 0)
        {
            StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO, detailData.id.ToString(), jsonData, CallbackApiUpdateUserSetting));
        }
        else
        {
            BackToCategory();
        }
    }

    /// <summary>
    /// Requests the positions saved by OnClickBack for this topic; CallbackApiGetPosSticker applies
    /// them.
    /// </summary>
    private void GetPosSticker()
    {
        StartCoroutine(APIRequest.instance.ApiGetUserSetting(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO, detailData.id.ToString(), CallbackApiGetPosSticker));
    }

    /// <summary>
    /// When the request fails, nothing moves. With resultCode "1", each child takes its saved
    /// position if there is one within range, and otherwise its default from postionSticker; any
    /// other code applies defaults to all. In both branches the unpinned sticker's screen point
    /// becomes UnpinedStickerCtrl's target.
    /// </summary>
    private void CallbackApiGetPosSticker(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataGetUserSeting.resultCode == "1")
            {
                for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
                {
                    if (APIRequest.instance.dataGetUserSeting.data.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()))
                    {
                        // A saved position is used only when |x| <= 600 and |y| <= 300. For
                        // example, [650, 20] fails and the default is used instead.
                        if (Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0]) <= 600
                            && Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]) <= 300)
                        {
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0],
                                APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]);
                        }
                        else
                        {
                            var _parts = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                            if (_parts != null)
                            {
                                // postionSticker holds "x,y" text. For example, "120,-40" gives
                                // the anchored position (120, -40).
                                var part = _parts.Split(',');
                                ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(part[0]), float.Parse(part[1]));
                            }
                        }
                    } else
                    {
                        var _parts = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                        if (_parts != null)
                        {
                            var part = _parts.Split(',');
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(part[0]), float.Parse(part[1]));
                        }
                    }
                    if (ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        // Read after the position is applied, so the target follows the restored
                        // spot.
                        Vector3 pointA = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pointA;
                    }
                }
            } else
            {
                for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
                {
                    var _parts = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                    if (_parts != null)
                    {
                        var part = _parts.Split(',');
                        ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(part[0]), float.Parse(part[1]));
                    }
                    if (ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        Vector3 pointA = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pointA;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The request's result is not checked; the panel leaves whether the save succeeded or not.
    /// </summary>
    public void CallbackApiUpdateUserSetting(bool callback)
    {
        BackToCategory();
    }

    protected void ShowLoading(bool _isShow = false)
    {
        loadingObject.SetActive(_isShow);
    }

    /// <summary>
    /// Shows loading, asks for portrait and, after TIME_LOADING, changes scene. A received sticker
    /// goes home, first clearing the lesson and part ids when CanOpenLessonWithUnfinishedBabiCall
    /// is false; otherwise the categories scene opens directly on stickers.
    /// </summary>
    private void BackToCategory()
    {
        ShowLoading(true);
        FullScreen.instance.ShowPortraid();
        TaskUtil.Delay(this, () =>
        {
            if (mIsReceivedSticker)
            {
                mIsReceivedSticker = false;
                if (!APIRequest.instance.CanOpenLessonWithUnfinishedBabiCall())
                {
                    DataManager.Instance.jalnenixKeyInt.idLesson = 0;
                    DataManager.Instance.jalnenixKeyInt.idPart = 0;
                }
                IxtaNix.DEFINE._currentMenu = IxtaNix.BottomMenu.HOME;
                IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_HOME);
            }
            else
            {
                CategoriesManager.openDirectly = Open_Category.STICKER;
                IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORIES);
            }
        }, IxtaNix.DEFINE.TIME_LOADING);
    }
}
