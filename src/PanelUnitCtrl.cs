/*
 * Applies the current theme to the unit screen's sticker, report and level buttons and to the
 * live-class hippo. Start shows the normal hippo, then runs OnUpdateTheme once through a
 * UnityEvent. With a prepared theme, loaded sprites replace the button icons and text children are
 * recolored. If a hippo prefab is configured, a themed hippo is placed under the home live-class
 * button in place of the normal one. Without a prepared theme, the normal hippo comes back and any
 * themed one is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelUnitCtrl : MonoBehaviour
{
    public Image mStickerBtn;
    public Image mReportBtn;
    public Image mLevelBtn;
    private UnityEvent changeTheme = new UnityEvent();

    public Color mMidAutumnColorSticker;
    public Color mMidAutumnColorLv;

    public GameObject mNormalHippoLiveClass;
    private GameObject mMidAutumHippo;

    // Start is called before the first frame update
    void Start()
    {
        mNormalHippoLiveClass.SetActive(true);
        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }

    private void OnUpdateTheme()
    {
        if (ThemeController.Instance.IsThemePrepare())
        {
            //icon btn sticker
            Sprite iconStickerCheck = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_sticker);
            // Each icon is replaced only when its sprite loads, so a missing asset keeps the
            // current image.
            if (iconStickerCheck)
            {
                mStickerBtn.sprite = iconStickerCheck;
            }
            //icon btn report
            Sprite iconReportCheck = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_report);
            if (iconReportCheck)
            {
                mReportBtn.sprite = iconReportCheck;
            }
            //icon btn level
            Sprite iconLevelCheck = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_level);
            if (iconLevelCheck)
            {
                mLevelBtn.sprite = iconLevelCheck;
            }

            //Color btn Lv
            var tmp = mLevelBtn.gameObject.transform.childCount;
            // Every Text child of the level button takes the theme's color code; an empty code
            // leaves its color unchanged.
            for (int i = 0; i < tmp; i++)
            {
                GameObject child = mLevelBtn.gameObject.transform.GetChild(i).gameObject;
                if (child.GetComponent<Text>() != null)
                {
                    var codeColor = ThemeController.Instance.GetColorCodeTheme();
                    if (!string.IsNullOrEmpty(codeColor))
                    {
                        child.GetComponent<Text>().color = ColorChange.ToColor(codeColor);
                    }
                }
            }

            //Color btn Sticker
            tmp = mStickerBtn.gameObject.transform.childCount;
            for (int i = 0; i < tmp; i++)
            {
                GameObject child = mStickerBtn.gameObject.transform.GetChild(i).gameObject;
                if (child.GetComponent<Text>() != null)
                {
                    child.GetComponent<Text>().color = mMidAutumnColorSticker;
                }
            }

            // The sticker button needs at least two children, with an Image on the second, which
            // is tinted too.
            mStickerBtn.gameObject.transform.GetChild(1).gameObject.GetComponent<Image>().color = mMidAutumnColorSticker;

            if (!string.IsNullOrEmpty(ThemeController.Instance.MConfigObject.hippo_pref))
            {
                // HomeManager.instance must exist here, because the hippo is parented to its
                // live-class button.
                mMidAutumHippo = Instantiate(ThemeController.Instance.LoadHippo(), HomeManager.instance.BtnLiveClass.transform);

                if (mMidAutumHippo != null)
                {
                    mMidAutumHippo.SetActive(true);

                    // Only one hippo is shown at a time.
                    mNormalHippoLiveClass.SetActive(false);
                }
                else
                {
                    mNormalHippoLiveClass.SetActive(true);
                }
            }
        }
        else
        {
            mNormalHippoLiveClass.SetActive(true);
            // The themed hippo is destroyed only if one was created earlier.
            if (mMidAutumHippo != null)
            {
                Destroy(mMidAutumHippo);
            }
        }
    }
}
