/*
 * Controls a panel's top icons. It picks the info icon's sprite by theme and VIP state, and
 * decides whether the gift, report, special package and app-update buttons show, based on version
 * flags and server config. Awake registers the object as the static instance. ShowTheme applies
 * the theme and then the gift and sale-off setup, the Check methods are called from outside, and
 * Update refreshes a countdown to local midnight every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class PanelUnitIconsController : MonoBehaviour {
    public Image                     		iconParent;
    public Image                            textSaleOff;
    public Sprite                           textSaleOffPrefab;
    public List<Sprite>              		spriteDefaultVIP;
    public List<Sprite>              		spriteDefaultNoti;
    public GameObject                       reportBtn;
    public GameObject                       gift;
    public GameObject                       giftMGM;
    public GameObject                       specialPackage;
    public GameObject                       iconUpdateApp;
    [SerializeField] private Text                       txtTimeEventVAS;

    public static   PanelUnitIconsController      instance;

	/// <summary>
	/// Fixed local positions keyed by name; every entry shares a y of -60.
	/// </summary>
	public Dictionary<string, Vector3>      btnGroupLocalPos = new Dictionary<string, Vector3>() {
		{ "report",                  new Vector3(-278, -60, 0) },
		{ "gift_not_report",         new Vector3(-388, -60, 0) },
		{ "gift_have_report",        new Vector3(-490, -60, 0)},
		{ "gift_def",                new Vector3(-280, -60, 0)},  // Thêm mac định của gift
		{ "icon_summer_not_report",  new Vector3(-425, -60, 0) },
		{ "icon_summer_have_report", new Vector3(-525, -60, 0)}
	};

    private DateTime currently;
    private DateTime dtDefault;
    private DateTime dtEnd;
    private TimeSpan tsp;

    private void Awake()
    {
    	instance = this;    
    }

    private UnityEngine.Events.UnityEvent   changeTheme = new UnityEngine.Events.UnityEvent();
    public void ShowTheme()
    {
        changeTheme.AddListener(OnUpdateTheme1);
        changeTheme?.Invoke();

        InitData();
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
        Destroy(instance);
    }

    private void Update()
    {
        ShowCountdownSummerPackage2024();
    }

    void OnUpdateTheme1()
    {
        // If a prepared theme's sprite fails to load, the method returns with no change and the
        // previous sprite stays; the built-in defaults, index 1 for VIP and 0 for others, are used
        // only when no theme is prepared.
        if (ThemeController.Instance.IsThemePrepare())
        {
            if(Define.isUserVip())
            {
                Sprite res = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_infomation_vip);
                if(res)
                {
                    iconParent.sprite = res;
                    return;
                }
            }
            else
            {
                Sprite res = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_infomation_normal);
                if(res)
                {
                    iconParent.sprite = res;
                    return;
                }
            }
        }
        else
        {
            // Default
            if(Define.isUserVip())
                iconParent.sprite = spriteDefaultVIP[1];
            else 
                iconParent.sprite = spriteDefaultVIP[0];
        }
    }

    void InitData()
    {
        // Either early exit hides the gift and skips the rest, including the English setup and the
        // sale-off sprite.
        if(NonVipInstall.isNone() && !Define.isUserVip() && NonVipInstall.IsRegisteredMHBL())
        {
            gift.SetActive(false);
            return;
        }

        if(DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
        {
            gift.SetActive(false);
            return;
        }

        Define.SetJalnenixEnglish();
        // VIP users on the Vietnam version lose the gift, and any non-Vietnam version gets the
        // alternate sale-off sprite.
        if (Define.isUserVip() && Define.isVietNamVersion()) 
            gift.SetActive(false);

        if(!Define.isVietNamVersion()) 
            textSaleOff.sprite = textSaleOffPrefab; 
    }

    public void CheckShowReportBtn()
    {
        // When Define.isIndoVersion() is true the report button is always hidden; otherwise it
        // shows only when AgeCalculator reports a new week.
        if(Define.isIndoVersion())
        {
            ShowReportBtn(false);
            return;
        }

        ShowReportBtn(AgeCalculator.IsNewWeek());
    }

    public void ShowReportBtn(bool isShow)
    {
        reportBtn.SetActive(isShow);
    }

    public void CheckShowSummerPackage2024()
    {
        // The package shows only when all four conditions hold and is hidden in every other case;
        // an unassigned specialPackage is skipped.
        if(Define.isUserVip() && DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 
            && Define.isVietNamVersion() && !DataManager.Instance.jalnenixKeyBool.isReview)
        {
            specialPackage?.SetActive(true);
            return;
        }

        specialPackage?.SetActive(false);
    }

    public void CheckShowIconUpdateApp()
    {
        // With no suggested version the icon is left as it was.
        if(string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.verisonSuggestApp))
            return;

        // When both versions parse they are compared part by part as numbers, so "1.10" is above
        // "1.9"; otherwise it falls back to a string comparison.
        int isHigherVer;
        Version suggestVer, appVer;
        if(Version.TryParse(DataManager.Instance.jalnenixKeyString.verisonSuggestApp, out suggestVer) && Version.TryParse(Application.version, out appVer))
            isHigherVer = suggestVer.CompareTo(appVer);
        else
            isHigherVer = DataManager.Instance.jalnenixKeyString.verisonSuggestApp.CompareTo(Application.version);
        // Shown only when the suggested version is strictly higher; an equal or lower one hides
        // it.
        iconUpdateApp.SetActive(isHigherVer > 0 ? true : false);
    }

    void ShowCountdownSummerPackage2024()
    {
        // Returns before touching the label unless the summer package is on, the label exists, the
        // version is Vietnam and review is off.
        if(!DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 || txtTimeEventVAS == null
            || !Define.isVietNamVersion() || DataManager.Instance.jalnenixKeyBool.isReview)
            return;

        // Counts down to the next local midnight, so at 22:15:30 it shows 01:44:30; tsp.Hours
        // drops whole days, so at exactly midnight the 24-hour span shows 00:00:00.
        currently = DateTime.Now;
        dtDefault = new DateTime(currently.Year, currently.Month, currently.Day, 0, 0 ,0);
        dtEnd = dtDefault.AddDays(1);
        tsp = dtEnd - currently;

        string timeCountDonw = tsp.Hours.ToString("00") + ":" + tsp.Minutes.ToString("00") + ":" + tsp.Seconds.ToString("00");
        txtTimeEventVAS.text = timeCountDonw;
    }
}
