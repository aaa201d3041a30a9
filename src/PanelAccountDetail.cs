/*
 * Runs the parent account screen. Awake records the screen orientation and forces portrait
 * scaling. Start sets the register hints and calls InitData, which shows or hides buttons and
 * footers by region, review flags and VIP state, may open a follow-up panel right away, and fills
 * in the name, id and VIP days after 0.5 s. Register clicks go through OnClickDangKyMua, which
 * picks a prefab, a scene load or the register panel based on language, review flag, flash sale
 * and config flags. The bundle path downloads into persistentDataPath/mhbl, loads an asset bundle
 * and falls back to MHBL_Default_Prefab on any failure; pPanelDangKyMua holds whichever register
 * panel was built, and the static instance lives from Awake to OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using TMPro;

public class PanelAccountDetail : MonoBehaviour
{
    public Image avatar;
    public TextMeshProUGUI nameText;
    public TMP_Text idText;
    public TMP_Text daysVipText;
    public List<float> listPercent = new List<float> { 0.4f, 0.6f, 0.8f, 1f };
    public GameObject PanelDangKyMuaPrefabIsReview;
    public GameObject MHBL_Default_Prefab;
    public GameObject MHBL_FlashSale_Prefab;
    public GameObject NhapMaKichHoatPrefab;
    public GameObject profilePrefab;
    public GameObject userConfigPrefab;
    public GameObject notifyPanelPrefab;
    public GameObject btnNhapMaKichHoat;

    /// <summary>
    /// Set in Awake and set to null in OnDestroy, so it is null before the first Awake and after
    /// destruction; if two panels exist, the last one to wake wins.
    /// </summary>
    public static PanelAccountDetail instance;
   
    public GameObject BtnNotify;
    public GameObject btnActiveCode;
    public GameObject btnBuyRegister;
    public GameObject btnDeleteAccount;
    public GameObject btnTermPolicy;
    public GameObject ButtonDangKyMua;
    public GameObject K1;
    public GameObject footer;
    public GameObject footerFlashSale;
    public GameObject footerBenefit;
    public GameObject Canvas2;
    public GameObject PanelHome;
    public GameObject MHBLForm2;
    [SerializeField]
    private GameObject _popupUnLockNew;
    public VerticalLayoutGroup verticalLayout;
    public TextMeshProUGUI textDeleteAccount;
    [SerializeField] private Text txtTermOfYou;
    [SerializeField] private Text txtPrivacyPolicy;
    [SerializeField] private Text txtAnd;
    public Image iconNoti;
    public GameObject vipIconAboveAvatar;
    public List<Sprite> spriteDefaultVIP;
    public List<Sprite> spriteDefaultNoti;
    public GameObject Loading;
    public GameObject DeActiveAccountPrefab;
    /// <summary>
    /// Holds the last register panel created by the flash sale, local or bundle paths;
    /// LoadBundleMHBL reads it to call RegisterPanelCtrl.Init on whatever panel ended up here.
    /// </summary>
    private GameObject pPanelDangKyMua;

    [Header("Buy Vip")]
    [SerializeField] private GameObject guidingRegister;
    [Header("Buy Vip")]
    [SerializeField] private GameObject guidingRegisterRenreTec;
    [Header("Buy Vip")]
    [SerializeField] private GameObject bgRegister;
    [SerializeField] private RectTransform rectRegister;

    public REGISTER_RESULT_SOURCE sourceBackUp = REGISTER_RESULT_SOURCE.other;
    public FLASH_SALE_CHANNEL sourceBackUPFlashSale = FLASH_SALE_CHANNEL.None;
    public NonVipInstall.TYPE_POPUP_NORMAL sourceBackUpNormalForm23 = NonVipInstall.TYPE_POPUP_NORMAL.None; 
    [Header("JalnenixPro")]
    [SerializeField] private GameObject btnJalnenixPro;

    /// <summary>
    /// Captured in Awake before MatchWidthHeight forces portrait; OnDisable passes its negation to
    /// ShowLandScapeLeft, so a screen entered in landscape goes back to landscape when it closes.
    /// </summary>
    private bool portrait;
    /// <summary>
    /// Set together with bundleVersion by CallBackGetData before DownloadBundleMHBL runs; both are
    /// empty until then.
    /// </summary>
    private string bundleURL = string.Empty;
    /// <summary>
    /// Becomes part of the cached file name, so a new version from the server maps to a new file
    /// and the old one is not reused.
    /// </summary>
    private string bundleVersion = string.Empty;
    /// <summary>
    /// Created in DownloadBundleMHBL just before SaveFile, which reads its Token, so SaveFile must
    /// only run after that assignment; disposed in OnDestroy.
    /// </summary>
    private System.Threading.CancellationTokenSource _cancellationTokenSource;

    private void Awake()
    {
        instance = this;
        // Must be read before MatchWidthHeight sets Screen.orientation, or it would always see
        // portrait.
        portrait = Screen.orientation == ScreenOrientation.Portrait;
        MatchWidthHeight();
        // Width is height*9/16 with integer division, windowed; for example a 1920 px tall display
        // gives 1080x1920, and 2436 gives 21924/16 = 1370.
        Screen.SetResolution(Display.main.systemHeight*9 /16, Display.main.systemHeight, false);
    }

    private void Start()
    {
        // Non-VIP users get the register background and hint; ShowRegisterUIRenreTec(true) only
        // shows the Pro hint if none of its exclusions apply.
        ShowRegisterUI(Define.isUserVip());
        ShowRegisterUIRenreTec(true);
        InitData();
        InitText();
    }

    /// <summary>
    /// Both branches use a 750x1334 reference; iPads match on height (1) so tall layouts fit, and
    /// other devices match on width (0).
    /// </summary>
    private void MatchWidthHeight()
    {
        Vector2 referenceResolution = new Vector2(750,1334);
        if (FullScreen.instance.IsIpad() || Define.IsIpad())
        {
            foreach (var canvasScaler in FullScreen.instance.scalers)
            {
                canvasScaler.matchWidthOrHeight = 1f;
                canvasScaler.referenceResolution = referenceResolution;
            }
        }
        else
        {
            foreach (var canvasScaler in FullScreen.instance.scalers)
            {
                canvasScaler.matchWidthOrHeight = 0f;
                canvasScaler.referenceResolution = referenceResolution;
            }
        }
        Screen.orientation = ScreenOrientation.Portrait;
    }

    private void OnDisable()
    {
        // InitData adds two listeners each time it runs, so clearing them here keeps a later
        // InitData call from stacking duplicate handlers on the button.
        ButtonDangKyMua.GetComponent<Button>().onClick.RemoveAllListeners();
        FullScreen.instance.ShowLandScapeLeft(!portrait);
    }

    public void InitData()
    {
        WaitingCycle.HideCycle();
        // The loading overlay stays up until a branch below hides it, either through a 0.5 s delay
        // or inside the register flow.
        ShowLoading(true);
        if (Define.isUserVip())
        {
            ShowHideIconVip(true);
        }
        // Kept for the delayed Initialize call below; the VIP days value there is read from
        // APIRequest again when the delay fires.
        MainInfo tIn = APIRequest.instance.userInfo.info;
        // The active-code and notify buttons appear only for the Vietnamese, Thai and Indonesian
        // versions, and never while the review flag is set.
        if (!IsShowActiveCodeByLanguage() || DataManager.Instance.jalnenixKeyBool.isReview)
        {
            BtnNotify.SetActive(false);
            btnActiveCode.SetActive(false);
        }
        else
        {
            BtnNotify.SetActive(true);
            btnActiveCode.SetActive(true);
        }
        
        if (Define.isIndoVersion())
        {
            btnBuyRegister.SetActive(false);
        }

        // Unity invokes onClick listeners in the order they were added, so OnClickTracking sets
        // the channel and sources before OnClickDangKyMua reads them.
        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(() => OnClickTracking());
        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(()=> OnClickDangKyMua(false,"Setting_CTA"));
        UpdateNotifyIcon();
        CheckShowBottom();
        ShowJalnenixPro();
        
        UsingFirebaseAnalytic.instance.TrackingOpenAccountDetails();
        UsingFirebaseAnalytic.instance.TrackingUnVipOpenAccountView();

        // CompareTo returns 0 only when the build version string equals the Android review
        // version; on Android that build hides every footer and K1.
        if (Define.getVersionBuild().CompareTo(DataManager.Instance.jalnenixKeyString.versionAndroidReview) == 0)
        {
            if (Define.isAndroid())
            {
                footer.SetActive(false);
                footerBenefit.SetActive(false);
                footerFlashSale.SetActive(false);
                K1.SetActive(false);
            }
        }

        // On Android the delete button shows only in the review build, and on iOS only while
        // isReview is set; other platforms keep the state it has in the scene.
        if (btnDeleteAccount)
        {
            if (Define.isAndroid())
            {
                btnDeleteAccount.SetActive(Define.getVersionBuild().CompareTo(DataManager.Instance.jalnenixKeyString.versionAndroidReview) == 0);

            }
            if (Define.isiOS())
            {
                btnDeleteAccount.SetActive(DataManager.Instance.jalnenixKeyBool.isReview);
            }
        }

        // An idInfoParent of 1 asks for the register flow at once, passing the stored channel
        // name; 2 opens the learning results; otherwise a MATH or STORY active-code type opens
        // code entry.
        if (DataManager.Instance.jalnenixKeyInt.idInfoParent == 1)
        {

            OnClickDangKyMua(false,DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        
        }
        else if (DataManager.Instance.jalnenixKeyInt.idInfoParent == 2)
        {
            OnClickKetQuaHocTap();
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
        }
        else if(DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.MATH || DataManager.Instance.jalnenixState.typeAtiveCode == TYPE_ACTIVE_CODE.STORY)
        {
            OnclikNhapMaKichHoat();
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
        }
        else
        {
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
        }
        // After the same 0.5 s delay the layout group is turned on and the name, id and VIP days
        // are filled in.
        TaskUtil.Delay(this, () =>
        {
            verticalLayout.enabled = true;
            Initialize(tIn.full_name, tIn.id.ToString(), APIRequest.instance.userInfo.info.days_vip_class.ToString());
        }, 0.5f);
    }

    /// <summary>
    /// The first condition must match the one in ShowRegisterUI, ShowRegisterUIRenreTec and
    /// ShowBottomNonVip. Together they keep the register CTA disabled but the footer visible for
    /// those users.
    /// </summary>
    private void CheckShowBottom()
    {
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            ButtonDangKyMua.GetComponent<Button>().interactable = false;
            guidingRegister.SetActive(false);
            guidingRegisterRenreTec.SetActive(false);
            bgRegister.SetActive(false);
            footer.SetActive(true);
            footer.GetComponent<Button>().interactable = false;
        }
        else if (DataManager.Instance.jalnenixConfigL1.isUsingCodeB2B || DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            footer.SetActive(false);
            footerBenefit.SetActive(false);
            footerFlashSale.SetActive(false);
            ShowBottomNonVip(false);
            
            if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
            {
                ButtonDangKyMua.GetComponent<Button>().interactable = false;
                guidingRegister.SetActive(false);
                guidingRegisterRenreTec.SetActive(false);
                bgRegister.SetActive(false);
            }
        }
        else
        {
            ShowBottomNonVip(!Define.isUserVip());
        }
    }

    public void UpdateNotifyIcon()
    {
    }

    /// <summary>
    /// True for the Vietnamese, Thai and Indonesian versions and false for all others.
    /// </summary>
    public bool IsShowActiveCodeByLanguage()
    {
       if (Define.isVietNamVersion() || Define.isThailanVersion() || Define.isIndoVersion())
        {
            return true;
        }
       return false;
    }

    /// <summary>
    /// A null or empty name falls back to the localized parents-name text; the days text is the
    /// number, a space and the localized label, e.g. "30 " plus the translation.
    /// </summary>
    public void Initialize(string _name, string _id, string _daysVip)
    {
        if (!string.IsNullOrEmpty(_name))
        {
            nameText.text = _name;
        }
        else
        {
            nameText.text = LeanLocalization.GetTranslationText("settings/parentsName");
        }
       
        idText.text = _id;
        daysVipText.text = _daysVip + " " + LeanLocalization.GetTranslationText("user/VIPdays");
    }

    /// <summary>
    /// Channel and register source are set in both cases; during a flash sale only
    /// FlashSale.channel changes and the early return leaves typePopupNormal as it was.
    /// </summary>
    public void OnClickTracking()
    {
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Setting_CTA;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Setting_CTA);

        if (FlashSale.isFlashSale())
        {
            FlashSale.channel = FLASH_SALE_CHANNEL.Setting_CTA4;
            return;
        }

        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Setting_CTA;
    }

    /// <summary>
    /// English, Thai, Portuguese and Spanish are checked before isReview, so the review flag only
    /// matters for other languages; Thai shows an unavailable dialog instead. Otherwise a flash
    /// sale, the version-2/3 register scenes or the local panel are chosen in that order.
    /// BeginCheckoutStep_1 is tracked after every branch, and isBackHome is not read.
    /// </summary>
    public void OnClickDangKyMua(bool isBackHome,string chanel)
    {
        // Opening any register panel hides the register hint and the Pro hint.
        ShowRegisterUI(true);
        ShowRegisterUIRenreTec(false);
        if (LeanLocalization.CurrentLanguage.Equals("English"))
        {
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
            Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
            UsingFirebaseAnalytic.instance.IAP(chanel);
        }
        else if (LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), string.Empty, string.Empty, PopupManager.DialogType.OkDialog, null, () => { }, null);
        }
        else if (LeanLocalization.CurrentLanguage.Equals("Portuguese"))
        {
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
            Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
            UsingFirebaseAnalytic.instance.IAP(chanel);
        }
        else if (LeanLocalization.CurrentLanguage.Equals("Spanish"))
        {
            TaskUtil.Delay(this, () =>
            {
                ShowLoading(false);
            }, 0.5f);
            Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
            UsingFirebaseAnalytic.instance.IAP(chanel);
        }
        else if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
                TaskUtil.Delay(this, () =>
                {
                    ShowLoading(false);
                }, 0.5f);
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                UsingFirebaseAnalytic.instance.IAP(chanel);
        }
        else
        {
            if (FlashSale.isFlashSale())
            {
                if (FlashSale.IS_ON_MHBL_FLASHSALE_VER3)
                {
                    // The waiting indicator covers the 0.5 s before the scene change; the loading
                    // overlay is not hidden on this path.
                    WaitingCycle.WaitingForResponse(null);
                    TaskUtil.Delay(this, () =>
                    {
                        Define.loadScene(Define.SCENE_MHBL_FLASH_SALE);
                    }, 0.5f);
                }
                else
                {
                    pPanelDangKyMua = Instantiate(MHBL_FlashSale_Prefab, gameObject.transform);
                    TaskUtil.Delay(this, () =>
                    {
                        ShowLoading(false);
                    }, 0.5f);
                    // COD tracking is skipped only when the flash sale came from Notification4.
                    if (FlashSale.channel != FLASH_SALE_CHANNEL.Notification4)
                        UsingFirebaseAnalytic.instance.TrackingFlashSale_COD();
                }
            }
            else if(MHBLClass.IS_ON_MHBL_VER2 || MHBLClass.IS_ON_MHBL_NORMAL_VER3)
            {
                WaitingCycle.WaitingForResponse(null);
                TaskUtil.Delay(this, () =>
                {
                    Define.loadScene(Define.SCENE_MHBL_NORMAL_VER_2);
                }, 0.5f);
            }
            else
            {
                // Builds the default register panel directly, without trying the server bundle.
                GenerateMHBLFromLocal();
            }
        }
        

        UsingFirebaseAnalytic.instance.BeginCheckoutStep_1();
    }

    /// <summary>
    /// Hides the Pro hint, tags the source as Setting_CTA before tracking the click, then loads the
    /// Pro scene after 0.5 s behind the waiting indicator.
    /// </summary>
    public void OnClickDangKyMuaJalnenixPro()
    {
        guidingRegisterRenreTec?.SetActive(false);
        ZalleBex.MHBLJalnenixPro.popupSource = ZalleBex.POPUP_SOURCE.Setting_CTA;
        ZalleBex.MHBLJalnenixPro.Tracking_RenreTec_Popup_Click();
        WaitingCycle.WaitingForResponse(null);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_MHBL_JALNENIX_PRO);
        }, 0.5f);
    }
    public void ShowLoading(bool _isShow)
    {
        Loading.SetActive(_isShow);

    }

    public void OnclikNhapMaKichHoat()
    {
        Instantiate(NhapMaKichHoatPrefab, gameObject.transform);
        ShowRegisterUI(true);
        ShowRegisterUIRenreTec(false);
    }

    public void OpenMHBLForm2()
    {
        // Scale and rotation are reset after parenting under PanelHome so the form keeps its
        // authored size and orientation regardless of the parent's transform.
        var panel =Instantiate(MHBLForm2, PanelHome.transform);
        panel.transform.localScale = Vector3.one;
        panel.transform.localRotation = Quaternion.Euler(Vector3.zero);

    }

    public void OnClickKetQuaHocTap()
    {
        // The source is set before tracking so the event carries the
        // Click_ParentSetting_BCHT_Weekly source.
        ReferralSocial.Referral.sourceWeekly = ReferralSocial.SOURCE_BCHT_WEEKLY.Click_ParentSetting_BCHT_Weekly;
        ReferralSocial.Referral.Tracking_Referral_BCHT_Weekly();
        Define.KetQuaHocTap();
    }

    public void OnClickShowProfile()
    {
        Instantiate(profilePrefab, gameObject.transform);
    }

    public void OnClickUserConfig()
    {
        Instantiate(userConfigPrefab, gameObject.transform);
        ShowRegisterUI(true);
        ShowRegisterUIRenreTec(false);
    }
    
    public void ShowDirectUserConfig()
    {
        GameObject userConfig = Instantiate(userConfigPrefab, gameObject.transform);
        ShowRegisterUI(true);
        ShowRegisterUIRenreTec(false);
        userConfig.GetComponent<UserConfigForm>().ShowUserInfo();
    }

    public void OnClickGiaoVienPhuDao()
    {
        // Non-Vietnamese versions get an unavailable dialog and return before any tracking.
        if (!Define.isVietNamVersion())
        {

            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), string.Empty, string.Empty, PopupManager.DialogType.OkDialog, null, () => { }, null);
            return;
        }
        UsingFirebaseAnalytic.instance.TeachersConnect();
        Define.ZaloGroup();
    }

    public void OnClickNotifyBtn()
    {
        // The notify panel only opens in the Vietnamese version, but the hints are hidden in every
        // version.
        if (Define.isVietNamVersion())
        {
            Instantiate(notifyPanelPrefab, gameObject.transform);
        }

        ShowRegisterUI(true);
        ShowRegisterUIRenreTec(false);
    }

    public void OnClickCauHoiThuongGap()
    {
        Define.CauHoiThuongGap();
    }

    /// <summary>
    /// Awaits the MHBL data request and hands its success flag to CallBackGetData, which decides
    /// between the bundle and the local panel.
    /// </summary>
    async UniTaskVoid GetDataMHBLFromServer()
    {
        bool _isDone = await APIRequest.instance.ApiGetDataMHBL();
        CallBackGetData(_isDone);
    }

    /// <summary>
    /// Each failure falls back to GenerateMHBLFromLocal: a failed request, null mhblData, no entry
    /// matching the remote flag, or an empty URL for this platform.
    /// </summary>
    void CallBackGetData(bool _isDone)
    {
        if (!_isDone)
        {
            GenerateMHBLFromLocal();
        }
        else
        {
            if (APIRequest.instance.mhblData != null)
            {
                // Picks the first entry whose remote value equals isRemoteLDP(); later entries
                // with the same value are ignored.
                MHBLInfo findInfo = APIRequest.instance.mhblData.data.Find(x => x.remote.Equals(DataManager.Instance.isRemoteLDP()));
                if (findInfo != null)
                {
                    string url="";
                    // The platform checks are independent, so if more than one matched, the last
                    // assignment would win; if none match, url stays empty and the local panel is
                    // used.
                    if (Define.isAndroid())
                    {
                        url = findInfo.url_android;
                    }
                    if (Define.isiOS())
                    {
                        url = findInfo.url_ios;
                    }
                    if (Define.isPC())
                    {
                        url = findInfo.url_pc;
                    }

                    if (!String.IsNullOrEmpty(url))
                    {
                        bundleVersion = findInfo.version;
                        bundleURL = url;
                        DownloadBundleMHBL().Forget();
                    }
                    else
                    {
                        GenerateMHBLFromLocal();
                    }
                }
                else
                {
                    GenerateMHBLFromLocal();
                }
            }
            else
            {
                GenerateMHBLFromLocal();
            }
        }
    }

    /// <summary>
    /// When the bundle config flag is on, reaching the local panel counts as a bundle error and is
    /// tracked as one before the default prefab is created.
    /// </summary>
    void GenerateMHBLFromLocal()
    {
        if (DataManager.Instance.jalnenixConfigAPI.isUsingMHBLBundleEnglish)
        {
            UsingFirebaseAnalytic.instance.OpenMHBLLocal();
            UsingFirebaseAnalytic.instance.TrackingMHBLBundleError();
        }

        pPanelDangKyMua = Instantiate(MHBL_Default_Prefab, gameObject.transform);
        // The same key is passed to OpenRegisterFlow here and to RegisterPanelCtrl.Init in
        // LoadBundleMHBL.
        string abTestKey = "register_Op_1_890";
        UsingFirebaseAnalytic.instance.OpenRegisterFlow(abTestKey);
        UsingFirebaseAnalytic.instance.COD_2023(DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        ShowLoading(false);
        ShowUnlockNew();
    }

    /// <summary>
    /// Works as a one-shot: the flag is set to OFF before the popup is created, so it shows once
    /// per ON value, and the flag is used up even when the prefab is not assigned.
    /// </summary>
    void ShowUnlockNew()
    {
        if (NonVipInstall.isPoupUnLockNewOn == NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.ON)
        {
            NonVipInstall.isPoupUnLockNewOn = NonVipInstall.IS_POPUP_UNLOCK_NEW_ON.OFF;
            if (_popupUnLockNew)
                Instantiate(_popupUnLockNew, gameObject.transform);
        }
    }
    /// <summary>
    /// Streams the response straight to localPath through DownloadHandlerFile after creating its
    /// folder. It returns false on any exception, including cancellation, or on a network or HTTP
    /// error, and true otherwise.
    /// </summary>
    private async UniTask<bool> SaveFile(string url, string localPath)
    {
  
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPath));
            DownloadHandlerFile dh = new DownloadHandlerFile(localPath);
            // An aborted download deletes its partial file, so File.Exists in DownloadBundleMHBL
            // never treats a half-written bundle as cached.
            dh.removeFileOnAbort = true;
            www.downloadHandler = dh;
            try
            {
                // WithCancellation ties the request to the token; cancelling throws, and the catch
                // below turns that into false.
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }

            www.Dispose();
            return true;
        }
    }
    
    async UniTaskVoid DownloadBundleMHBL()
    {
        // With bundleVersion "5" the path is persistentDataPath/mhbl/mhbl_bundle_5, or
        // mhbl_bundle_remote_5 when the remote flag is on.
        string bundleDataPath = Application.persistentDataPath + "/mhbl/mhbl_bundle_" + bundleVersion;
        string bundleDataPathRemote = Application.persistentDataPath + "/mhbl/mhbl_bundle_remote_" + bundleVersion;
        string _pathChoNe = DataManager.Instance.isRemoteLDP() ? bundleDataPathRemote : bundleDataPath;
        // A cached file for this version is loaded directly. Otherwise every file in the mhbl
        // folder is deleted, which drops older versions, and the bundle is downloaded after a 1 s
        // wait.
        if (!System.IO.File.Exists(_pathChoNe))
        {
            DeleleBundleMHBL();
            await UniTask.Delay(1000);
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            bool isSave = await SaveFile(bundleURL, _pathChoNe).AttachExternalCancellation(_cancellationTokenSource.Token);

            if (isSave)
            {
                StartCoroutine(LoadBundleMHBL(_pathChoNe));
            }
        }
        else
        {
            StartCoroutine(LoadBundleMHBL(_pathChoNe));
        }
    }
    
    /// <summary>
    /// Loads the bundle from disk, then the prefab named after the remote flag, and instantiates
    /// it. A missing bundle or asset deletes the file so the next visit downloads it again, then
    /// falls back to the local panel. Either way pPanelDangKyMua gets Init with the test key if it
    /// has RegisterPanelCtrl, and loading is hidden at the end.
    /// </summary>
    public IEnumerator LoadBundleMHBL(string bundleDatapath)
    {
        AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
        yield return assetBundleRequest;

        AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
        string abTestKey = "register_Op_1_890";
        if (myLoadedAssetBundle == null)
        {
            if (System.IO.File.Exists(bundleDatapath))
            {
                System.IO.File.Delete(bundleDatapath);
            }

            GenerateMHBLFromLocal();
        }

        if (myLoadedAssetBundle != null)
        {
            string assetName = DataManager.Instance.isRemoteLDP() ? "mhbl_bundle_remote" : "mhbl_bundle";
            AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(assetName);
            yield return gameLoadingRequest;
            GameObject res_game = gameLoadingRequest.asset as GameObject;
            if (res_game != null)
            {
                pPanelDangKyMua = Instantiate(res_game, gameObject.transform);
                UsingFirebaseAnalytic.instance.OpenMHBLBundle();
                UsingFirebaseAnalytic.instance.OpenRegisterFlow(abTestKey);
                UsingFirebaseAnalytic.instance.COD_2023(DataManager.Instance.jalnenixState.channelInfoParent.ToString());
            }
            else
            {
                if (System.IO.File.Exists(bundleDatapath))
                {
                    System.IO.File.Delete(bundleDatapath);
                }

                GenerateMHBLFromLocal();
            }
        }

        // Unload(false) frees the bundle but keeps already-loaded assets, so the panel
        // instantiated from it keeps working.
        if (myLoadedAssetBundle != null)
            myLoadedAssetBundle.Unload(false);
        if (pPanelDangKyMua != null)
        {
            RegisterPanelCtrl registerPanel = pPanelDangKyMua.GetComponent<RegisterPanelCtrl>();
            if (registerPanel != null)
            {
                registerPanel.Init(abTestKey);
            }
            else
            {
                // When the panel has no RegisterPanelCtrl, this only waits one frame before the
                // loading overlay is hidden.
                yield return null;
            }
        }

        ShowLoading(false);
    }

    /// <summary>
    /// Deletes only the files directly inside the mhbl folder, not subfolders; if the folder does
    /// not exist GetFiles throws, and the empty catch ignores it.
    /// </summary>
    public void DeleleBundleMHBL()
    {
        // delete bundle path
        string bundlePath = Application.persistentDataPath + "/mhbl";
        try
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(bundlePath);
            if (directoryInfo != null)
            {
                FileInfo[] file = directoryInfo.GetFiles();
                if (file != null && file.Length > 0)
                    for (int i = 0; i < file.Length; i++)
                    {
                        file[i].Delete();
                    }
            }
        }
        catch (System.Exception)
        {
        }

    }
    
    /// <summary>
    /// Branches are checked in priority order: off-English math, the registered new-class case, the
    /// benefit banner, flash sale, non-Vietnamese, then Vietnamese. Only the flash sale and
    /// Vietnamese branches use isShow; for example a Vietnamese non-VIP with no sale or banner gets
    /// the plain footer.
    /// </summary>
    public void ShowBottomNonVip(bool isShow)
    {
        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            footer.SetActive(false);
            footerFlashSale.SetActive(false);
            footerBenefit.SetActive(false);
        }
        else if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            footer.GetComponent<Button>().interactable = false;
            footer.SetActive(true);
            footerFlashSale.SetActive(false);
            footerBenefit.SetActive(false);
        }
        else if (Benefit.BenefitClass.isON_BannerFooter())
        {
            footer.SetActive(false);
            footerFlashSale.SetActive(false);
            footerBenefit.SetActive(true);
        }
        else if (FlashSale.isFlashSale())
        {
            // When the flash sale popup is off, all three footers are hidden and the method
            // returns before isShow is used.
            if (FlashSale.isOffPopup())
            {
                footer.SetActive(false);
                footerFlashSale.SetActive(false);
                footerBenefit.SetActive(false);
                return;
            }

            footer.SetActive(false);
            footerBenefit.SetActive(false);
            if (FlashSale.isFlashSale())
            {
                footerFlashSale.SetActive(isShow);
            }
        }
        else if (!Define.isVietNamVersion())
        {
            footer.SetActive(false);
            footerFlashSale.SetActive(false);
            footerBenefit.SetActive(false);
        }
        else
        {
            footer.SetActive(isShow);
            footerFlashSale.SetActive(false);
            footerBenefit.SetActive(false);
        }
    }

    /// <summary>
    /// Sends a server tracking event with the trigger name and the user's phone, marks the MGM
    /// banner state as SETTING, then loads the MGM scene after 1 s behind the waiting indicator.
    /// </summary>
    public void OpenMGM()
    {
        UsingFirebaseAnalytic.instance.TrackingGoMGM();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("trigger_event", "mgm_go_to_ldp_from_button_account");
        dict.Add("phone", APIRequest.instance.userInfo.info.phone.ToString());
        DataManager.Instance.TrackingForJalnenixServer(dict);
        DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.SETTING;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () => {
            Define.loadScene(Define.SCENE_MGM);
        }, 1f);
    }

    /// <summary>
    /// Sets every source and channel to BannerFooter before the delayed OnClickDangKyMua, which
    /// receives the channel name; unlike the CTA button, FlashSale.channel is not set here.
    /// </summary>
    public void OpenBottomNonVip()
    {
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.BannerFooter;
        UsingFirebaseAnalytic.instance.TrackingGoBannerFooter();
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.BannerFooter);
        DataManager.Instance.jalnenixState.stateMGMBanner = STATE_MGM_BANNER.SETTING;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.BannerFooter;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () => {
            OnClickDangKyMua(false,DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        }, 1f);
    }

    /// <summary>
    /// Passing true hides the register background and hint, moves the label to x 405 and colors it
    /// dark; false shows them, at x 433, in white. The two early returns hide both without moving
    /// or recoloring the label, and many callers pass true just to hide the hints.
    /// </summary>
    public void ShowRegisterUI(bool _isVip)
    {
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            if (guidingRegister)
                guidingRegister.SetActive(false);
            if (bgRegister)
                bgRegister.SetActive(false);
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            if (guidingRegister)
                guidingRegister.SetActive(false);
            if (bgRegister)
                bgRegister.SetActive(false);
            return;
        }
        if (_isVip)
        {
            if (bgRegister)
                bgRegister.SetActive(false);
            if (guidingRegister)
                guidingRegister.SetActive(false);
            if (rectRegister)
            {
                rectRegister.anchoredPosition = new Vector2(405, -10);
                rectRegister.GetComponent<TextMeshProUGUI>().color = new Color32(53, 74, 84, 255);
            }
        }
        else
        {
            if (bgRegister)
                bgRegister.SetActive(true);
            if (guidingRegister)
                guidingRegister.SetActive(true);
            if (rectRegister)
            {
                rectRegister.anchoredPosition = new Vector2(433, -10);
                rectRegister.GetComponent<TextMeshProUGUI>().color = new Color32(255, 255, 255, 255);
            }
        }
    }
    
    /// <summary>
    /// The Pro hint can only be shown when neither exclusion applies and MHBLJalnenixPro.isON() is
    /// true; in every other case it is forced off.
    /// </summary>
    public void ShowRegisterUIRenreTec(bool _isShow)
    {
        if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
        {
            if (guidingRegisterRenreTec)
                guidingRegisterRenreTec.SetActive(false);
            return;
        }

        if (DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            if (guidingRegisterRenreTec)
                guidingRegisterRenreTec.SetActive(false);
            return;
        }

        if (!ZalleBex.MHBLJalnenixPro.isON())
        {
            if (guidingRegisterRenreTec)
                guidingRegisterRenreTec.SetActive(false);
            return;
        }

        if (guidingRegisterRenreTec)
            guidingRegisterRenreTec.SetActive(_isShow);
    }

    /// <summary>
    /// The buy button and the Pro button are mutually exclusive. This runs after InitData's Indo
    /// check and keeps btnBuyRegister hidden on Indo builds.
    /// </summary>
    private void ShowJalnenixPro()
    {
        btnJalnenixPro.SetActive(ZalleBex.MHBLJalnenixPro.isShowOnParentSetting());
        btnBuyRegister.SetActive(!btnJalnenixPro.activeSelf && !Define.isIndoVersion());
    }

    /// <summary>
    /// Resets any flash sale, then after 0.5 s loads the scene matching channelMHBLFromAnother and
    /// sets the subject to MATH for the math channel or ENGLISH otherwise.
    /// </summary>
    public void BackToHome()
    {

        if (FlashSale.isFlashSale())
        {
            FlashSale.ResetFlashSale();

        }

        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () => {
            switch (DataManager.Instance.jalnenixState.channelMHBLFromAnother)
            {
                case CHANNEL_TO_MHBL_FROM_SCENE.MATH:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                    Define.loadScene(DataManager.Instance.getMathLevelCurrent());
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_CATEGORIES);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.SUPPERMARKET:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_SUPPER_MARKET);
                    break;
                case CHANNEL_TO_MHBL_FROM_SCENE.L1_NEW:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_L1_NEW);
                    break;
                default:
                    DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }
            // Set in the same callback right after the load call; InitData treats 1 as a request
            // to open the register flow, and the channel returns to NONE.
            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }, 0.5f);
    }
    
    /// <summary>
    /// Shows the VIP icon above the avatar when isVip is true and hides it otherwise.
    /// </summary>
    public void ShowHideIconVip(bool isVip)
    {
        if (isVip)
        {
            vipIconAboveAvatar.SetActive(true);
        }
        else
        {
            vipIconAboveAvatar.SetActive(false);
        }
        
    }

    public void OnClickTermOfUse()
    {
        Define.ClickTerm();
        
    }
    
    public void OnClickPrivacy()
    {
        Define.ClickPolicy();
    }
    
    public void OnClickDeleteAccount()
    {
        Instantiate(DeActiveAccountPrefab,Canvas2.transform);
    }

    /// <summary>
    /// Vietnamese sets all four texts; other versions set the English terms text, and the delete
    /// text is then chosen per version. Versions not listed keep the delete label from the prefab,
    /// and the term and policy button is hidden on Indonesian builds.
    /// </summary>
    public void InitText()
    {
        if (Define.isVietNamVersion())
        {
            txtTermOfYou.text = "Điều khoản sử dụng";
            txtPrivacyPolicy.text = "Chính sách bảo mật";
            txtAnd.text = "và";
            textDeleteAccount.text = "Hủy tài khoản";
        }
        else
        {
            txtTermOfYou.text = "Term Of Use";
            txtPrivacyPolicy.text = "Privacy Policy";
            txtAnd.text = "and";
            
        }

        if (Define.isEnglishVersion())
        {
            textDeleteAccount.text = "Delete Account";
        }else if (Define.isIndoVersion())
        {
            textDeleteAccount.text = "Hapus akun";

        }else if (Define.isThailanVersion())
        {
            textDeleteAccount.text = "ลบบัญชี";

        }else if (Define.isSpanish())
        {
            textDeleteAccount.text = "Borrar Cuenta";

        }else if (Define.isPortugual())
        {
            textDeleteAccount.text = "Deletar Conta";

        }
        if (btnTermPolicy != null)
        {
            btnTermPolicy.SetActive(!Define.isIndoVersion());
        }
    }

    /// <summary>
    /// isNewOnBoarding is true only when remote onboarding is on and the user is not VIP, and this
    /// is decided before userInfo is cleared. Prefs, caches and user info are then wiped, isLogOut
    /// is set and the first scene is chosen by whether the language is Indonesian.
    /// </summary>
    public void Logout()
    {
        if (DataManager.Instance.isRemoteOnBoarding())
        {
            if (Define.isUserVip())
            {
                DataManager.Instance.jalnenixKeyBool.isNewOnBoarding = false;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isNewOnBoarding = true;
            }
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isNewOnBoarding = false;
        }

        PlayerPrefs.DeleteAll();
        GameDataPool.resources = null;
        LessonAndPartIdentity.partIdentity.Clear();
        VideoCallData.ResetData();
        APIRequest.instance.userInfo = null;

        DataManager.Instance.jalnenixKeyBool.isLogOut = true;
        DataManager.Instance.ResetDataLogOut();
        if (LeanLocalization.CurrentLanguage.Equals("Indonesian"))
        {
            Define.loadScene(Define.SCENE_FIRST_SCENE_INDO);
        }else
        {
            Define.loadScene(Define.SCENE_FIRST_SCENE);
        }
        

    }
    
    /// <summary>
    /// Disposes the download token source, drops the prefab references and clears the static
    /// instance so nothing keeps pointing at the destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        if (_cancellationTokenSource != null)
        {
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }

        MHBLForm2 = null;
        PanelDangKyMuaPrefabIsReview = null;
        MHBL_Default_Prefab = null;
        MHBL_FlashSale_Prefab = null;
        NhapMaKichHoatPrefab = null;
        profilePrefab = null;
        userConfigPrefab = null;
        notifyPanelPrefab = null;
        instance = null;
    }
}
