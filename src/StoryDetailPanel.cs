/*
 * Shows the detail screen for one story held in a static field. SetDetailCurrentTopic stores the
 * story before the panel starts. Start then splits the story's '#'-separated tags and vocabulary,
 * loads the cached thumbnail from persistent storage, lays out the listen and speaking buttons and
 * fills the texts. The two buttons load the story, or its speaking counterpart, through the
 * LoadCategoryItem loader. When a VIP story is locked for the user, they open a registration popup
 * instead. Because the story is static, other classes such as VocabularyDetail read its vocabulary
 * strings through the static getters.
 */
using IxtaNix;
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryDetailPanel : MonoBehaviour
{
    [SerializeField] private GameObject canvasPopup;
    [SerializeField] private GameObject loadingObject;

    [SerializeField] private Image thumbnailImage;
    [SerializeField] private TextMeshProUGUI storyNameText;
    [SerializeField] private TextMeshProUGUI storyTagsText;
    [SerializeField] private GameObject vipIndicator;

    [SerializeField] private TextMeshProUGUI vocabulariesCountText;

    [SerializeField] private Button listenButton;
    [SerializeField] private Button speakingButton;

    [SerializeField] private Transform canvas2;

    [SerializeField] private TextMeshProUGUI vocabPrefab;
    [SerializeField] private Transform vocabulariesParent;
    [SerializeField] private GameObject arrow;

    [SerializeField] private GameObject MHBLPanelPrefab;
    [SerializeField] private GameObject MHBLPanelPrefabFlashSale;

    [SerializeField] private LoadCategoryItem loader;
    /// <summary>
    /// Shared by all instances and kept across scene loads because it is static. SetUp returns
    /// early while it is null, and both vocabulary getters throw a NullReferenceException until it
    /// is set.
    /// </summary>
    private static CategoryChildItem data;
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();
    /// <summary>
    /// Passes command 3 to ShowWindow for the active window, on the Windows player and editor only.
    /// The platform check keeps other platforms from calling into user32.dll.
    /// </summary>
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowWindow(GetActiveWindow(), 3);
        }
    }
    void Start()
    {
        SetUp();
    }
    /// <summary>
    /// Removes the click listeners that SetUp attached to both buttons.
    /// </summary>
    private void OnDestroy()
    {
        listenButton.onClick.RemoveAllListeners();
        speakingButton.onClick.RemoveAllListeners();
        loader = null;
    }
    /// <summary>
    /// Must be called before this panel's Start runs, because SetUp reads the story only once. A
    /// later call changes what the static getters return but not the texts already shown.
    /// </summary>
    public static void SetDetailCurrentTopic(CategoryChildItem currentTopic)
    {
        data = currentTopic;
    }
    public static string GetVocabularyString()
    {
        return data.storyVocabulary;
    }
    public static string GetVocabularyViString()
    {
        return data.storyVocabularyVi;
    }
    /// <summary>
    /// Split with StringSplitOptions.None keeps empty entries, so "a##b" gives three words and an
    /// empty, non-null string gives one empty entry rather than none. A null subject or vocabulary
    /// leaves its array null, which ShowStoryDetail treats like an empty list.
    /// </summary>
    private void SetUp()
    {
        if (data == null) { return; }
        string[] tags = null;
        if (data.storySubject != null)
        {
            tags = data.storySubject.Split(new string[] { "#" }, StringSplitOptions.None);
        }

        string[] vocabularies = null;
        if (data.storyVocabulary != null)
        {
            vocabularies = data.storyVocabulary.Split(new string[] { "#" }, StringSplitOptions.None);
        }

        // Stays a 1x1 placeholder when no cached file exists under the id-renamed thumbnail name.
        // When the file is found, LoadImage replaces the texture's size and pixels.
        Texture2D thumbnailTexture = new Texture2D(1, 1);
        if (File.Exists(Application.persistentDataPath + CheckAndSetFileName(data.thumbnailPath, data.id)))
        {
            thumbnailTexture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + CheckAndSetFileName(data.thumbnailPath, data.id)));
        }

        
        // Set button
        if (data.storyIdIspeak == null || data.storyIdIspeak == 0 || data.storyIdIspeak == 1)
        {
            // A speaking id that is null, 0 or 1 hides the speaking button and the arrow. It also
            // centers the listen button by setting its pivot x to 0.5 and its x position to 0.
            arrow.SetActive(false);
            speakingButton.gameObject.SetActive(false);
            RectTransform listenButtonRt = listenButton.GetComponent<RectTransform>();
            listenButtonRt.pivot = new Vector2(0.5f, listenButtonRt.pivot.y);
            listenButtonRt.anchoredPosition = new Vector2(0, listenButtonRt.anchoredPosition.y);
        }
        else
        {
            // Otherwise the listen button's right edge (pivot x 1) sits 80 units left of its
            // anchor, leaving room for the speaking button.
            speakingButton.gameObject.SetActive(true);
            arrow.SetActive(true);
            RectTransform listenButtonRt = listenButton.GetComponent<RectTransform>();
            listenButtonRt.pivot = new Vector2(1, listenButtonRt.pivot.y);
            listenButtonRt.anchoredPosition = new Vector2(-80, listenButtonRt.anchoredPosition.y);
            speakingButton.onClick.AddListener(() => { LoadIspeak(); });
        }
        // The lock flag passed on is true only for a story whose storyVip is exactly "1" while the
        // user is not in a VIP class.
        listenButton.onClick.AddListener(() => { LoadGame(); });
        ShowStoryDetail(data.name, tags, vocabularies, thumbnailTexture.ToSprite(), !string.IsNullOrEmpty(data.storyVip) && data.storyVip == "1" && !APIRequest.instance.IsVIPClass());

    }


    /// <summary>
    /// Marks the category being played as STORY, then loads this story by id. A VIP story loads
    /// only for VIP-class users or when isOffMoney is set. Otherwise the registration popup opens
    /// and nothing loads.
    /// </summary>
    private void LoadGame()
    {
        DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.STORY;
        if (string.Equals(data.storyVip, "1"))
        {
            if (APIRequest.instance.IsVIPClass() || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                loader.LoadItem(data.id);
                
            }
            else
            {
                ShowRegisterMHBLPopup();
            }
        }
        else
        {
            loader.LoadItem(data.id);
        }
    }

    /// <summary>
    /// Same gating as LoadGame, but loads the story's speaking id. SetUp wires this method to a
    /// button only when that id is not null, 0 or 1.
    /// </summary>
    private void LoadIspeak()
    {
        DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.STORY;
        if (string.Equals(data.storyVip, "1"))
        {
            if (APIRequest.instance.IsVIPClass() || DataManager.Instance.ixtaNixConfig.isOffMoney)
            {
                loader.LoadItem(data.storyIdIspeak);
            }
            else
            {
                ShowRegisterMHBLPopup();
            }
        }
        else
        {
            loader.LoadItem(data.storyIdIspeak);
        }
    }
    

    /// <summary>
    /// Builds the cache file name by cutting the last five characters (the four-character extension
    /// plus the character before it) and appending the story id and extension. "/t/thumb_1.png"
    /// with id 42 gives "/t/thumb_42.png". Any other extension yields an empty string, so the
    /// caller checks persistentDataPath itself, a directory, and File.Exists returns false.
    /// </summary>
    private string CheckAndSetFileName(string path, int id)
    {
        var result = "";
        if (path.EndsWith(".png"))
        {
            // 1_thumbnail.png
            return path.Substring(0, path.Length - 5) + id.ToString() + ".png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".jpg";
        }

        return result;
    }


    #region BUTTON LISTENERS
    /// <summary>
    /// Shows the loading overlay, sets CategoriesData.isIgnoreCheckBack and switches to portrait.
    /// Half a second later it loads the categories scene with the STORY category set to open
    /// directly.
    /// </summary>
    public void OnBack()
    {
        ShowLoading(true);
        CategoriesData.isIgnoreCheckBack = true;
        FullScreen.instance.ShowPortraid();
        TaskUtil.Delay(this, () =>
        {
            CategoriesManager.openDirectly = Open_Category.STORY;
            DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
        }, 0.5f);
    }

    /// <summary>
    /// Uses the flash-sale prefab while IxtaNix.Flashsale.isON() is true and the regular one
    /// otherwise. It instantiates the prefab under the popup canvas and hands it this panel through
    /// Init. Each call adds another popup instance.
    /// </summary>
    private void ShowRegisterMHBLPopup()
    {
        if (IxtaNix.Flashsale.isON())
        {
            var go = Instantiate(MHBLPanelPrefabFlashSale, canvasPopup.transform);
            var panel = go.GetComponent<IxtaNix.RegisterMHBLFromStoryClassFlashSale>();
            panel.Init(this);
        }
        else
        {
            var go = Instantiate(MHBLPanelPrefab, canvasPopup.transform);
            var panel = go.GetComponent<IxtaNix.RegisterMHBLFromStoryClass>();
            panel.Init(this);
        }
    }

    /// <summary>
    /// Public entry for leaving to the registration scene. The work runs as a coroutine so the
    /// half-second wait does not block the frame.
    /// </summary>
    public void GoToMHBL()
    {
        StartCoroutine(OnGoMHBL());
    }

    /// <summary>
    /// Shows loading and switches to portrait first. After 0.5 scaled seconds it loads the
    /// flash-sale or the regular registration scene, checking the flash-sale state again at that
    /// moment.
    /// </summary>
    IEnumerator OnGoMHBL()
    {
        ShowLoading(true);
        FullScreen.instance.ShowPortraid();
        yield return new WaitForSeconds(0.5f);
        if (IxtaNix.Flashsale.isON())
        {
            DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
        }
        else
        {
            DEFINE.LoadScene(DEFINE.SCENE_MHBL);
        }
    }

    /// <summary>
    /// Defaults to hiding: called with no argument it turns the overlay off.
    /// </summary>
    protected void ShowLoading(bool _isShow = false)
    {
        loadingObject.SetActive(_isShow);
    }
    #endregion

    #region UI SETTINGS


    /// <summary>
    /// With isOffMoney set, the VIP indicator is hidden whatever isVIP says; otherwise it mirrors
    /// isVIP. A null or empty vocabulary array shows a count of 0.
    /// </summary>
    private void ShowStoryDetail(string storyName, string[] tags, string[] vocabularies, Sprite thumbNail, bool isVIP)
    {
        if (DataManager.Instance.ixtaNixConfig.isOffMoney)
        {
            isVIP = true;
            vipIndicator.SetActive(false);
        }
        else
        {
            vipIndicator.SetActive(isVIP);
        }
        thumbnailImage.sprite = thumbNail;
        if (vocabularies != null && vocabularies.Length > 0)
        {
            ChangeCountText(vocabularies.Length);
        }
        else
        {
            ChangeCountText(0);
        }


        int i = 0;
        storyNameText.text = storyName;

        if (tags != null && tags.Length > 0)
        {
            StringBuilder text = new StringBuilder();
            foreach (string tag in tags)
            {
                text.Append(tag);
                // i counts the tags so the last one gets a period instead of a comma: ["a","b"]
                // becomes "a, b.", and a single empty tag becomes ".".
                if (i == tags.Length - 1)
                {
                    text.Append(".");
                }
                else
                {
                    text.Append(", ");
                }

                i++;
            }
            storyTagsText.text = text.ToString();
        }
        else
        {
            storyTagsText.text = "";
        }

        // Destroy takes effect at the end of the frame, so the old rows still exist as children
        // while the new ones are instantiated.
        vocabulariesParent.DestroyAllChildren();

        if (vocabularies != null && vocabularies.Length > 0)
        {
            SpawnVocabulary(vocabularies);
        }
    }

    /// <summary>
    /// Produces "Vocabulary(3 words):" for 3 and "Vocabulary(1 word):" for 1. Zero also takes the
    /// singular form: "Vocabulary(0 word):".
    /// </summary>
    private void ChangeCountText(int newValue)
    {
        string text = newValue > 1 ? "s):" : "):";
        vocabulariesCountText.text = "Vocabulary(" + newValue + " word" + text;
    }
    /// <summary>
    /// Spawns at most four rows. With more than four words the fourth row gets "..." appended; with
    /// exactly four it does not. For seven words the rows read w0, w1, w2, "w3...".
    /// </summary>
    private void SpawnVocabulary(string[] vocabularies)
    {
        int vocabsCount = Mathf.Min(4, vocabularies.Length);
        bool moreThanFour = vocabularies.Length > 4;
        for (int i = 0; i < vocabsCount; i++)
        {
            var item = Instantiate(vocabPrefab, vocabulariesParent);
            if (i == 3 & moreThanFour)
            {
                item.text = vocabularies[i] + "...";
            }
            else
            {
                item.text = vocabularies[i];
            }
        }

    }
    #endregion
}
