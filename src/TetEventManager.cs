/*
 * Drives the event scene as a singleton. On start it shows a loading overlay briefly, loads saved
 * sticker positions, opens the panel chosen by Tet2024EventManager.CurrentInput and loops the
 * background music. Panels are switched through SetDeactiveAllPanelExceptOne, so only one entry of
 * mAllPanel is visible at a time. OnDestroy clears the static Instance so a later load of the
 * scene can register again.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Newtonsoft.Json;
using UnityEngine;
using IxtaNix;
using UnityEngine.Networking;
using Unity.VectorGraphics;

public class TetEventManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. A second instance destroys only this component, not its GameObject.
    /// </summary>
    public static TetEventManager Instance;

    [SerializeField] private Tet2024HomeMenu mMainMenu;
    [SerializeField] private GameObject mRules;
    [SerializeField] private Tet2024ListLixiMenu mOpenSticker;
    [SerializeField] private Tet2024StickerListMenu mStickerCollection;
    [SerializeField] private GameObject _loading;
    [SerializeField] private GameObject _loadingCircle;
    [SerializeField] private List<GameObject> mAllPanel;
    [SerializeField] private AudioClip bgMusic;
    [SerializeField] private AudioSource musicSource;

    public void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(this);
    }

    public void ShowLoading(bool _isShow)
    {
        if (_loading)
        {
            _loading.SetActive(_isShow);
        }
    }
    
    public void ShowLoadingWhenQuit()
    {
        if (_loading)
        {
            _loading.SetActive(true);
        }
        // The loading circle is halved only when both iPad checks are false.
        if (!Define.IsIpad() && !FullScreen.instance.IsIpad() && _loadingCircle)
        {
            _loadingCircle.transform.localScale = new Vector2(0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Requests the saved sticker positions with the stored profile ID and token. A null or empty
    /// reply leaves the collection layout untouched; otherwise the reply is deserialized and
    /// applied.
    /// </summary>
    async UniTaskVoid GetPosStickerHoliday2025()
    {
        string resultText = "";
        string profileId = DataManager.Instance.jalnenixKeyProfile.profileid;
        string token = DataManager.Instance.jalnenixKeyProfile.token;
        resultText = await APIRequest.instance.GetUserSettings(profileId, token, Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025, "1");
        if (!string.IsNullOrEmpty(resultText))
        {
            mStickerCollection.DataSetting = JsonConvert.DeserializeObject<DataGetUserSeting>(resultText);
            mStickerCollection.SetItemsPosition();
        }
    }
    
    private void Start()
    {
        // The overlay is hidden by a delayed callback, not by the position request finishing.
        ShowLoading(true);

        TaskUtil.Delay(this, () => { ShowLoading(false); }, 0.5f);
        GetPosStickerHoliday2025().Forget();
        if (Tet2024EventManager.CurrentInput == Tet2024EventManager.CURRENT_PROCESS.POPUP_HOME)
        {
            ShowOpenLuckyMoneyPanel();
            mOpenSticker.IsFromPopupHome = true;
        }
        else
        {
            ShowMainMenu();
        }

        PlayMusicBG();
        // Reset so the next entry opens the main menu unless a caller sets POPUP_HOME again.
        Tet2024EventManager.CurrentInput = Tet2024EventManager.CURRENT_PROCESS.DEFAULT;
    }

    private void OnDestroy()
    {
        musicSource.Stop();
        musicSource.clip = null;
        bgMusic = null;
        musicSource = null;
        Instance = null;
    }

    /// <summary>
    /// Objects outside mAllPanel are left alone. Passing an object that is not in the list hides
    /// every listed panel.
    /// </summary>
    private void SetDeactiveAllPanelExceptOne(GameObject activeObj)
    {
        foreach (var panel in mAllPanel)
        {
            if (activeObj == panel)
            {
                panel.SetActive(true);
            }
            else
            {
                panel.SetActive(false);
            }
        }
    }

    void PlayMusicBG()
    {
        if (musicSource && bgMusic)
        {
            musicSource.loop = true;
            musicSource.clip = bgMusic;
            musicSource.Play();
        }
    }

    public void BackToHome()
    {
        IxtaNix.DEFINE.LoadScene(DEFINE.SCENE_HOME);
    }

    public void HideRulesPanel()
    {
        ShowRulesPanel(false);
    }

    public void ShowRulesPanel(bool isShow)
    {
        if (mRules)
        {
            mRules.SetActive(isShow);
        }
    }

    public void ShowMainMenu()
    {
        if (mMainMenu)
        {
            SetDeactiveAllPanelExceptOne(mMainMenu.gameObject);
        }
    }

    public void ShowOpenLuckyMoneyPanel()
    {
        if (mOpenSticker)
        {
            SetDeactiveAllPanelExceptOne(mOpenSticker.gameObject);
            mOpenSticker.PlayARound();
        }
    }

    public void ShowCollectionStickerPanel()
    {
        if (mStickerCollection)
        {
            SetDeactiveAllPanelExceptOne(mStickerCollection.gameObject);
            mStickerCollection.InitCollection();
        }
    }

    public void CallRatingService()
    {
        StartCoroutine(UseRatingService());
    }

    private IEnumerator UseRatingService()
    {
        yield return null;
    }

    private void CallReviewIOS()
    {
    }
}
