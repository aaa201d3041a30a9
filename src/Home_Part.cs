/*
 * Drives one part entry on the home roadmap. InitData fills its labels and colour from a Part
 * record, and Start derives scorePart from the stored profile and the local total-part dictionary
 * to show completion and one to three stars. A tap goes through OnclickPart, which may divert to a
 * flash-sale popup, then LoadBaiHoc applies a per-level daily limit for non-VIP users before Go
 * and GetListGame record the part in DataManager and request its game list from HomeManager.
 * Tapping the lock overlay instead goes through CheckPopupPartUnlock to one of several unlock or
 * purchase popups. State is shared through the DataManager and HomeManager singletons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static DataInfo;

public class Home_Part : MonoBehaviour
{
    public Text Name, textNumber;
    public Image imgPart;
    public Image BgPart, imgLevel;
    public int idPart;
    public GameObject GachNgang, Star, PartVisible, BgStar;
    /// <summary>
    /// Best known score for this part. It stays 0 when no record exists, and OnclickPart and the
    /// star logic treat 0 as not yet played.
    /// </summary>
    public float scorePart;
    public GameObject ImgComplete;
    public GameObject banTayHuongDan;
    /// <summary>
    /// Key used to look up the part in dicTotalPart, to compare with the stored part_Code and the
    /// skip list, and sent to analytics.
    /// </summary>
    public string partCode;
    public GameObject MuiTen;
    public Button btnPart;

    // Start is called before the first frame update
    void Start()
    {
        SetScorePartAndStars();
    }

    /// <summary>
    /// index is zero-based, so index 0 is shown as 1. For lesson type 3 the star row is hidden, the
    /// button is resized and scorePart becomes 100. That counts as complete with three stars unless
    /// SetScorePartAndStars later assigns a profile score for this part.
    /// </summary>
    public void InitData(Part partInfo, int index, Color bGcolor)
    {
        Name.text = partInfo.name;
        textNumber.text = (index + 1).ToString();
        BgPart.color = bGcolor;
        idPart = partInfo.id;
        partCode = partInfo.partCode;

        if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 3)
        {
            Star.SetActive(false);
            BgStar.SetActive(false);
            btnPart.GetComponent<RectTransform>().sizeDelta = new Vector2(282, 260);
            scorePart = 100f;
        }
    }

    /// <summary>
    /// Takes the profile score stored under the current level id and this part id, then raises it
    /// to the local dicTotalPart value if that is higher. For example, a profile score of 25 and a
    /// local 60 give 60, which is two stars. Missing keys leave the earlier value untouched. Any
    /// positive result shows the complete badge, hides the lock overlay and enables the Button on
    /// the third child.
    /// </summary>
    void SetScorePartAndStars()
    {
        string idLevel = DataManager.Instance.getIdLevel().ToString();
        string idPartString = idPart.ToString();
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[idLevel].partPoints.ContainsKey(idPartString))
                {
                    scorePart = APIRequest.instance.profileUser.data.levelInfos[idLevel].partPoints[idPartString];
                }
            }
        }
        if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(partCode))
        {
            float scorePartDic = DataManager.Instance.jalnenixDictionary.dicTotalPart[partCode];
            if (scorePartDic > scorePart)
            {
                scorePart = scorePartDic;
            }
        }
        if (scorePart > 0)
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            PartVisible.SetActive(false);
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;

            // Star bands: 30 or less gives one star, above 30 and below 80 gives two, and 80 or
            // more gives three. For example, 30 gives one star and 80 gives three.
            if (scorePart <= 30f)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (scorePart > 30f && scorePart < 80f)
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
    /// Builds an Android intent for the app-details settings screen of this app's own package and
    /// starts it from the current Unity activity. Each Java wrapper is released when its using
    /// block ends.
    /// </summary>
    void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass class_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject obj_Activity = class_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string packageName = obj_Activity.Call<string>("getPackageName");

                using (AndroidJavaClass class_uri = new AndroidJavaClass("android.net.Uri"))
                {
                    using (AndroidJavaObject obj_uri = class_uri.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                    {
                        using (AndroidJavaObject obj_intent = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", obj_uri))
                        {
                            obj_intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                            obj_intent.Call<AndroidJavaObject>("setFlags", 0x10000000); //  FLAG_ACTIVITY_NEW_TASK
                            obj_Activity.Call("startActivity", obj_intent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the connector and arrow, removes the lock overlay and tints the level image.
    /// UnlockNormal below does the same with a different tint.
    /// </summary>
    public void UnlockAll()
    {
        imgLevel.GetComponent<Image>().color = new Color32(162, 98, 254, 255);
        SetConnectIcon(true);
        PartVisible.SetActive(false);
    }
    public void UnlockNormal()
    {
        imgLevel.GetComponent<Image>().color = new Color32(255, 131, 89, 255);
        SetConnectIcon(true);
        PartVisible.SetActive(false);
    }

    /// <summary>
    /// Toggles the connector line and the arrow together, and the arrow button is clickable only
    /// while it is shown.
    /// </summary>
    public void SetConnectIcon(bool isActive = true)
    {
        GachNgang.SetActive(isActive);
        MuiTen.SetActive(isActive);
        MuiTen.GetComponent<Button>().interactable = isActive;
    }


    /// <summary>
    /// A tap is diverted only during a flash sale when the free-trial unit flag is off, and only
    /// for a part that is unlocked but unscored. If the sale popup is not switched off, the first
    /// such tap shows the new-part flash-sale popup and records YES so that later taps open the
    /// part. Every other path runs CheckFirstPart before LoadBaiHoc.
    /// </summary>
    public void OnclickPart()
    {
        if (FlashSale.isFlashSale() && !DataManager.Instance.jalnenixConfigL1.isFreeTrialUnit)
        {
            if (!PartVisible.activeSelf && scorePart == 0)
            {
                if (FlashSale.isOffPopup())
                {
                    CheckFirstPart();
                    LoadBaiHoc();
                }
                else
                {
                    // The flag defaults to NO when the key is absent, so a fresh install counts as
                    // not yet shown.
                    bool check = PlayerPrefs.GetString(DataInfo.KEY_SHOW_NEW_PART_FLASH_SALE, DataInfo.NO).Equals(DataInfo.NO);
                    if (check)
                    {
                        if (FlashSale.isFlashSale())
                        {
                            HomeManager.instance.CheckShowPopupNewPartFlashSale();
                        }
                        PlayerPrefs.SetString(DataInfo.KEY_SHOW_NEW_PART_FLASH_SALE, DataInfo.YES);
                    }
                    else
                    {
                        CheckFirstPart();
                        LoadBaiHoc();
                    }
                }
            }
            else
            {
                CheckFirstPart();
                LoadBaiHoc();
            }
        }
        else
        {
            CheckFirstPart();
            LoadBaiHoc();
        }
    }

    /// <summary>
    /// Compares this component by reference with the first and last entries of
    /// HomeManager.listPart. With a single part, both flags become true. listPart must not be
    /// empty.
    /// </summary>
    void CheckFirstPart()
    {
        if (this == HomeManager.instance.listPart[0])
        {
            DataManager.Instance.jalnenixConfigL1.isInFirstPart = true;
        }
        else
        {
            DataManager.Instance.jalnenixConfigL1.isInFirstPart = false;
        }

        if (this == HomeManager.instance.listPart[HomeManager.instance.listPart.Count - 1])
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = false;
        }
    }

    /// <summary>
    /// Chooses the popup shown when a non-VIP user is over the daily part limit. During a sale it
    /// shows a flash-sale variant. Otherwise it shows the VIP access popup for the two listed
    /// cases, or else instantiates the free-user panel under canvas2.
    /// </summary>
    void CheckPopupPartLimit()
    {
        if (FlashSale.isFlashSale())
        {
            if (FlashSale.isOffPopup())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_LimitReport4);

            }
            else
            {
                FlashSale.channel = FLASH_SALE_CHANNEL.LimitReport4;
                Instantiate(HomeManager.instance.PanelPopUpUserFreeFlashSale, HomeManager.instance.canvas2.transform);
            }

        }
        else
        {
            if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            }
            else if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            }
            else
            {
                Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
            }
        }
    }

    /// <summary>
    /// Chooses the response to a tap on a locked part. Outside a sale the checks run in order, so
    /// the skip panel for lesson code L1U01B01 takes precedence for non-VIP users when
    /// isUsingSkipPartL1 is on.
    /// </summary>
    void CheckPopupPartUnlock()
    {
        if (FlashSale.isFlashSale())
        {
            if (FlashSale.isOffPopup())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.VIPAccess_Unlock4);
            }
            else
            {
                HomeManager.instance.CheckShowPopupPanelThongBaoFlashSale();
            }
        }
        else
        {
            if (!Define.isUserVip()
            && DataManager.Instance.jalnenixConfigAPI.isUsingSkipPartL1
            && "L1U01B01".Equals(DataManager.Instance.jalnenixKeyString.lesson_Code))
            {
                HomeManager.instance.ShowSkipL1Panel();
            }
            else if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
            {
                HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
            }
            else if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025)
            {
                // With the unlock popup on and outside L1, users for whom IsRegisteredMHBL is
                // false get a waiting indicator and, half a second later, MHBLClass.MoveMHBL.
                // Registered users who completed the free-trial lesson get the VIP popup, and the
                // rest get the intro.
                if (NonVipInstall.IS_ON_POPUPUNLOCK && !DataManager.Instance.jalnenixConfigL1.isL1)
                {
                    if (!NonVipInstall.IsRegisteredMHBL())
                    {
                        NonVipInstall.isPoupUnLockNewOn = NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.ON;
                        WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
                        TaskUtil.Delay(this, () =>
                        {
                            MHBLClass.MoveMHBL();
                        }, 0.5f);
                    }
                    else if (Define.isCompleteFreeTrialLesson())
                    {
                        HomeManager.instance.CheckShowPopupVipAccessFlashSale(FLASH_SALE_CHANNEL.None);
                    }
                    else
                    {
                        HomeManager.instance.ShowIntroNow();
                    }
                }
                else
                {
                    HomeManager.instance.CheckShowPopupPanelThongBao(true);
                }
            }
            else
            {
                HomeManager.instance.CheckShowPopupPanelThongBao(true);
            }
        }
    }

    /// <summary>
    /// Forces a garbage collection, unloads unused assets and clears the cache, then sets the game
    /// state to PLAYING. isStartPartNew is true only when the complete badge is hidden. VIP users
    /// and non-VIP users on a completed part enter without any limit check.
    /// </summary>
    void LoadBaiHoc()
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
        // Both PlayerPrefs keys are suffixed with the level id, so each level keeps its own
        // counter and unlock date.
        string nameIndexPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
        string nameTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();
        if (Define.isUserVip())
        {
            if (ImgComplete.activeSelf)
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
            }

            VaoHoc();
        }
        else
        {
            if (ImgComplete.activeSelf)
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
                Go();
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;

                // The stored unlock date is parsed back from its string and compared with today's
                // midnight. Within one day, a counter below 2 lets the part start; for example, 1
                // enters while 2 shows the regional limit popup. A date a day or more old resets
                // both keys and lets the part start.
                if (PlayerPrefs.GetString(nameTimeUnlockPart, "") != "")
                {
                    DateTime d = Convert.ToDateTime(PlayerPrefs.GetString(nameTimeUnlockPart, ""));
                    TimeSpan Difference = System.DateTime.Now.Date - d;
                    if (Difference.Days < 1)
                    {
                        if (PlayerPrefs.GetInt(nameIndexPartMax, 0) < 2)
                        {
                            VaoHoc();
                        }
                        else
                        {
                            if (!Define.isVietNamVersion()) HomeManager.instance.ShowPopupForUserFreeForeign();
                            else
                            {
                                CheckPopupPartLimit();
                            }
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString(nameTimeUnlockPart, "");
                        PlayerPrefs.SetInt(nameIndexPartMax, 0);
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
    /// Applies the same daily check as LoadBaiHoc but blocks only when the counter equals exactly
    /// 2, and it passes isClickPart as true to Go. It leaves isStartPartNew and the game state
    /// unchanged.
    /// </summary>
    public void AutoNextPart()
    {
        if (Define.isUserVip())
        {
            Go(true);
        }
        else
        {
            string nameIndexPartMax = "IndexPartMax" + DataManager.Instance.getIdLevel().ToString();
            string nameTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel().ToString();
            if (PlayerPrefs.GetString(nameTimeUnlockPart, "") != "")
            {
                DateTime d = Convert.ToDateTime(PlayerPrefs.GetString(nameTimeUnlockPart, ""));
                TimeSpan Difference = System.DateTime.Now.Date - d;
                if (Difference.Days < 1)
                {
                    if (PlayerPrefs.GetInt(nameIndexPartMax, 0) == 2)
                    {
                        if (!Define.isVietNamVersion()) HomeManager.instance.ShowPopupForUserFreeForeign();
                        else
                        {
                            CheckPopupPartLimit();
                        }
                    }
                    else
                    {
                        Go(true);
                    }
                }
                else
                {
                    PlayerPrefs.SetString(nameTimeUnlockPart, "");
                    PlayerPrefs.SetInt(nameIndexPartMax, 0);
                    Go(true);
                }
            }
            else
            {
                Go(true);
            }
        }
    }

    public void VaoHoc()
    {
        Go();
    }

    /// <summary>
    /// Restores full listener volume and stops current effects and music before GetListGame runs.
    /// </summary>
    void Go(bool isClickPart = false)
    {
        AudioListener.volume = 1f;
        SoundManager.instance.StopFxAndMusic();
        if (("L1U01B01P01".Equals(partCode) || IsPartCanSkipMicroPermission(partCode)) | isClickPart)
        {
            GetListGame();
        }
        else
        {
            GetListGame();
        }
    }

    /// <summary>
    /// A part_Code equal to this part's code marks the load as a reload. That comparison must
    /// happen before part_Code is overwritten below.
    /// </summary>
    void GetListGame()
    {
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
        UsingFirebaseAnalytic.instance.PartStart(DataManager.Instance.jalnenixKeyString.part_Code);
        DataManager.Instance.jalnenixKeyBool.isClickPart = true;
        DataManager.Instance.jalnenixKeyBool.isBackPart = false;
        // indexPart is this object's position among its siblings in the hierarchy, not the index
        // passed to InitData.
        DataManager.Instance.jalnenixKeyInt.indexPart = gameObject.transform.GetSiblingIndex();
        WaitingCycle.HideCycle();
        HomeManager.instance.ShowLoading1(true);
        // The list-game request is started without awaiting it, and HomeManager.CallbackListGame
        // handles the response while the loading screen is shown.
        HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
        CheckRemoveGuidingObject();
    }

    /// <summary>
    /// Handler for a tap on the lock overlay. It is ignored in review mode and does nothing unless
    /// isVietNamVersion is true.
    /// </summary>
    public void OnClickBtnPartVisible()
    {
        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
            return;
        }
        if (Define.isVietNamVersion())
        {
            CheckPopupPartUnlock();
        }
    }

    /// <summary>
    /// Exact string match against each configured part code. A null or empty list gives false.
    /// </summary>
    bool IsPartCanSkipMicroPermission(string currentPartCode)
    {
        if (DataManager.Instance.jalnenixConfigL1.skipMicroPermissionParts != null && DataManager.Instance.jalnenixConfigL1.skipMicroPermissionParts.Count > 0)
        {
            foreach (string item in DataManager.Instance.jalnenixConfigL1.skipMicroPermissionParts)
            {
                if (item.Equals(currentPartCode))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the guiding hand object if one is still assigned, so it disappears once a part is
    /// opened.
    /// </summary>
    public void CheckRemoveGuidingObject()
    {
        if (banTayHuongDan != null)
        {
            Destroy(banTayHuongDan);
        }
    }
}
