/*
 * Detail panel for a live class topic. It shows two time lines, each with a label and time text,
 * plus join, replay and not-yet-time buttons. Start finds the owning LiveClassController, which
 * receives the join, replay and back clicks. Callers pick one SetData method to fill the lines for
 * the class state; each method sets text and colour pairs, using red for the current or coming
 * slot and grey for the others. Start also pauses background music, which OnClickBack resumes, and
 * applies theme sprites once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelDetailTopicLiveClass : MonoBehaviour
{
    private LiveClassController liveClassController;
    public GameObject Title;
    public GameObject Description;
    public GameObject PhatTrucTiep;
    public GameObject PhatLai;
    public GameObject ImgLine1;
    public GameObject ImgLine2;
    public GameObject TextLine1;
    public GameObject TextLine2;
    public Sprite SpriteLive;
    public Sprite SpriteTime;
    public GameObject TextTimeLine1;
    public GameObject TextTimeline2;
    public GameObject BtnThamGiaLiveClass;
    public GameObject BtnTime;
    public GameObject BtnXemLai;
    public GameObject btnChuaDenGio;
    public GameObject BgImgContent;
    public GameObject ImageLive;

    /// <summary>
    /// Has one listener and is invoked once in Start; it only routes that theme update.
    /// </summary>
    private UnityEvent changeTheme = new UnityEvent();
    public Image mBg, btnBack;
    private void Start()
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        liveClassController = GetComponentInParent<LiveClassController>();
        // Both buttons share JoinClass: false joins live, true opens the replay.
        BtnThamGiaLiveClass.GetComponent<Button>().onClick.AddListener(() => { JoinClass(false); });
        BtnXemLai.GetComponent<Button>().onClick.AddListener(() => { JoinClass(true); });

        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
    }

    private void OnUpdateTheme()
    {
        // Sprites are swapped only when the theme is ready and each load returns a sprite;
        // otherwise the defaults stay.
        if (ThemeController.Instance.IsThemePrepare())
        {
            Sprite bgMain = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.bgFolder.bg_Liveclass_Detail);
            if (bgMain)
            {
                mBg.sprite = bgMain;
            }
            
            Sprite btnBackMain = ThemeController.Instance.LoadSprite(ThemeController.Instance.MConfigObject.btnFolder.icon_liveclass_btn_back);
            if (btnBackMain)
            {
                btnBack.sprite = btnBackMain;
            }
        }
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }

    public void OnClickBack()
    {
        // Destroy takes effect at the end of the frame, so the calls below still run.
        Destroy(gameObject);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        liveClassController.OnClickListInfoLiveClass(0);
    }

    public void JoinClass(bool isReplay)
    {
        // Records in shared data that the join came from live class, then lets the controller open
        // the live or replay view.
        DataManager.Instance.jalnenixKeyBool.isFromLiveClass = true;
        liveClassController.OnClickLiveClass(isReplay);
    }

    /// <summary>
    /// Gives both line icons the time sprite and resizes them to its native size; SpriteLive is not
    /// used here.
    /// </summary>
    public void SetImageLine()
    {
        ImgLine1.GetComponent<Image>().sprite = SpriteTime;
        ImgLine1.GetComponent<Image>().SetNativeSize();

        ImgLine2.GetComponent<Image>().sprite = SpriteTime;
        ImgLine2.GetComponent<Image>().SetNativeSize();
    }

    public void SetDataSmaller(string str1, string str2)
    {
        // First slot red as coming soon, second grey as next broadcast; no buttons are changed.
        TextLine1.GetComponent<Text>().text = "Sắp diễn ra";
        TextLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(255, 0, 0, 255);

        TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
        TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
    }

    /// <summary>
    /// Shows both slots in grey, turns on the not-yet-time button and plays the given clip through
    /// that button's AudioSource.
    /// </summary>
    public void SetDataBigger(string str1, string str2, AudioClip audio)
    {
        TextLine1.GetComponent<Text>().text = "Khung giờ thứ nhất";
        TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);

        TextLine2.GetComponent<Text>().text = "Khung giờ thứ hai";
        TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
        btnChuaDenGio.SetActive(true);
        btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
        btnChuaDenGio.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// First slot grey as past, second red as coming; the not-yet-time button and its clip appear
    /// only when isChuaDenGio is true.
    /// </summary>
    public void SetDataLiveIndex2(string str1, string str2, bool isChuaDenGio, AudioClip audio)
    {
        PhatTrucTiep.SetActive(true);
        SetImageLine();
        TextLine1.GetComponent<Text>().text = "Đã diễn ra";
        TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);

        TextLine2.GetComponent<Text>().text = "Sắp diễn ra";
        TextLine2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        if (isChuaDenGio)
        {
            btnChuaDenGio.SetActive(true);
            btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
            btnChuaDenGio.GetComponent<AudioSource>().Play();
        }
    }

    public void SetDataStatus1(int liveIndex, string str1, string st2, bool isShowBtnThamGiaLiveClass)
    {
        ImageLive.SetActive(true);
        PhatTrucTiep.SetActive(true);
        SetImageLine();

        TextLine1.GetComponent<Text>().text = liveIndex == 1 ? "Đang phát trực tiếp" : "Đã diễn ra" ;
        TextLine1.GetComponent<Text>().color = liveIndex == 1 ? new Color32(255, 0, 0, 255) : new Color32(84, 84, 84, 255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = liveIndex == 1 ? new Color32(255, 0, 0, 255) : new Color32(84, 84, 84, 255);

        TextLine2.GetComponent<Text>().text = liveIndex == 1 ? "Giờ phát tiếp theo" : "Đang phát trực tiếp";
        TextLine2.GetComponent<Text>().color = liveIndex == 1 ? new Color32(84, 84, 84, 255) : new Color32(255, 0, 0, 255);
        TextTimeline2.GetComponent<Text>().text = st2;
        TextTimeline2.GetComponent<Text>().color = liveIndex == 1 ? new Color32(84, 84, 84, 255) : new Color32(255, 0, 0, 255);

        Debug.Log("BtnThamGiaLiveClass active " + isShowBtnThamGiaLiveClass);

        // Unlike the other objects set in these methods, the join button is shown or hidden on
        // each call.
        BtnThamGiaLiveClass.SetActive(isShowBtnThamGiaLiveClass);
    }
}
