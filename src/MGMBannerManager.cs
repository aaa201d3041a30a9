/*
 * Runs a refer-a-friend screen: it shows gift pages built from the shared config's mgmURL entries,
 * checks a friend's name and phone, and sends them through APIRequest. Start either downloads the
 * gift images or, when there are no entries, shows one default gift after half a second. The first
 * entry's three images arrive before any page is built, later entries download one at a time, and
 * the page scroller is enabled only once all have finished. Focusing either input tweens the
 * content to limitPosRegister, and ending an edit tweens it back to limitPosScroll. Exits go to a
 * scene chosen by the shared stateMGMBanner value.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Cysharp.Threading.Tasks;
using UnityEngine.Networking;

public class MGMBannerManager : MonoBehaviour
{
    /// <summary>
    /// Last target Y chosen by the scroll buttons; -1 until one is pressed.
    /// </summary>
    float limitPos = -1;

    [SerializeField] private GameObject canvas2;

    [SerializeField] private RectTransform rectContent;
    [SerializeField] private RectTransform mMainForm;

    [SerializeField] private MyScrollRect scrollRect;
    [SerializeField] private GameObject loadingCircle;
    /// <summary>
    /// Anchored Y the content rests at, used by scroll-to-top and when text entry ends.
    /// </summary>
    [SerializeField] private float limitPosScroll;
    [SerializeField] private float limitPosScrollPreviewGift;


    [SerializeField] private InputField mInputName;
    [SerializeField] private InputField mInputPhone;

    [SerializeField] private GameObject mErrorName;
    [SerializeField] private GameObject mErrorPhone;
    [SerializeField] private Text mErrorPhoneText;

    [SerializeField] private GameObject PopupSuccess;

    [SerializeField] private HorizontalScrollSnap horizontalScroll;
    [SerializeField] private GameObject btnNextGift;
    [SerializeField] private GameObject btnPreviousGift;

    [SerializeField] private Image imgPrice;
    [SerializeField] private Image imgContent;

    [SerializeField] private GameObject giftPrefabs;
    [SerializeField] private Transform transGift;

    /// <summary>
    /// One Image per gift page; InitGiftFromServer appends to it and InitGiftBtn indexes it by the
    /// scroller's current page.
    /// </summary>
    [SerializeField] private List<Image> imgGifts;

    private List<InputField> mInputFieldsInSection;

    public float mAutoScrollSpd;
    /// <summary>
    /// Anchored Y the content tweens to while either input field is focused.
    /// </summary>
    public float limitPosRegister;

    /// <summary>
    /// Country-code prefixes that OnRegister replaces with a leading 0, checked in this order.
    /// </summary>
    string[] charPhone = new string[] { "84","+84" };

    CancellationToken cancellationToken;

    // Start is called before the first frame update
    void Start()
    {
        // With gift entries the images load asynchronously; otherwise a single prefab instance is
        // shown and the arrows and spinner are hidden.
        if (DataManager.Instance.jalnenixConfigAPI.mgmURL.Count > 0)
        {
            InitGiftFromServer().Forget();
        }
        else
        {
            TaskUtil.Delay(this, () =>
            {
                GameObject obj = Instantiate(giftPrefabs, transGift);
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                btnNextGift.SetActive(false);
                btnPreviousGift.SetActive(false);
                loadingCircle.SetActive(false);
            }, 0.5f);
        }

        MatchWidthHeight();

        mInputFieldsInSection = new List<InputField>();

        mInputFieldsInSection.Add(mInputName);
        mInputFieldsInSection.Add(mInputPhone);

        mInputName.keyboardType = TouchScreenKeyboardType.Default;
        // Moves the content back when the on-screen keyboard closes or the field loses focus.
        // Where TouchScreenKeyboard is unsupported nothing happens here, so the content stays at
        // limitPosRegister after focus leaves.
        mInputName.onEndEdit.AddListener((val) =>
        {
            // Check that the user didn't click the blank area of root canvas
            if (TouchScreenKeyboard.isSupported)
            {
                if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                    mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                    mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                    !mInputName.isFocused)
                {
                    SetBodyRegister(false);
                }
            }
        });

        mInputPhone.keyboardType = TouchScreenKeyboardType.Default;
        // Same keyboard handling as for the name field.
        mInputPhone.onEndEdit.AddListener((val) =>
        {
            // Check that the user didn't click the blank area of root canvas
            if (TouchScreenKeyboard.isSupported)
            {
                if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done ||
                    mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled ||
                    mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus ||
                    !mInputPhone.isFocused)
                {
                    SetBodyRegister(false);
                }
            }
        });
        // Sets a windowed resolution with a 9:16 width-to-height ratio taken from the display
        // height; for example, 1920 high gives 1920*9/16 = 1080 wide.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
    }

    private void OnDestroy()
    {
        // Clears the sprites stored on the shared config entries when this screen is destroyed, so
        // the entries keep only their URLs.
        for (int i = 0; i < DataManager.Instance.jalnenixConfigAPI.mgmURL.Count; i++)
        {
            DataManager.Instance.jalnenixConfigAPI.mgmURL[i].spGift = null;
            DataManager.Instance.jalnenixConfigAPI.mgmURL[i].spContent = null;
            DataManager.Instance.jalnenixConfigAPI.mgmURL[i].spPrice = null;
        }
    }

    /// <summary>
    /// On iPad the canvases match height (1), on other devices width (0), both against a 750x1334
    /// reference, and the screen is then locked to portrait.
    /// </summary>
    void MatchWidthHeight()
    {
        Vector2 referenceSize = new Vector2(750, 1334);
        if (FullScreen.instance.IsIpad())
        {
            foreach (var item in FullScreen.instance.scalers)
            {
                item.matchWidthOrHeight = 1;
                item.referenceResolution = referenceSize;
            }
        }
        else
        {
            foreach (var item in FullScreen.instance.scalers)
            {
                item.matchWidthOrHeight = 0;
                item.referenceResolution = referenceSize;
            }
        }
        Screen.orientation = ScreenOrientation.Portrait;
    }

    public void OnExit()
    {
        // Shows the waiting indicator, then routes half a second later: HOME and NONE load the
        // home scene, and SETTING calls MHBLClass.MoveMHBL and resets idInfoParent to 0. Any other
        // state does nothing.
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            switch(DataManager.Instance.jalnenixState.stateMGMBanner)
            {
                case STATE_MGM_BANNER.HOME:
                    Define.loadScene(Define.SCENE_HOME);
                    break;
                case STATE_MGM_BANNER.SETTING:
                    MHBLClass.MoveMHBL();
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 0;
                    break;
                case STATE_MGM_BANNER.NONE:
                    Define.loadScene(Define.SCENE_HOME);
                    break;
            }

        }, 0.5f);
    }

    public void OnScrollToTop()
    {
        limitPos = limitPosScroll;
        rectContent.DOAnchorPosY(limitPos, 0.5f);
    }

    public void OnClickPreviewGift()
    {
        UsingFirebaseAnalytic.instance.TrackingMGMOnClickPreview();

        limitPos = limitPosScrollPreviewGift;
        rectContent.DOAnchorPosY(limitPos, 0.5f);
    }

    /// <summary>
    /// Only pages 2, 3, 5 and 6 send an analytics event; every page still scrolls to the top.
    /// </summary>
    public void OnClickIntroduceFriends(int _page)
    {
        switch (_page)
        {
            case 2:
                UsingFirebaseAnalytic.instance.TrackingMGMOnClickFriendPage2();
                break;
            case 3:
                UsingFirebaseAnalytic.instance.TrackingMGMOnClickFriendPage3();
                break;
            case 5:
                UsingFirebaseAnalytic.instance.TrackingMGMOnClickFriendPage5();
                break;
            case 6:
                UsingFirebaseAnalytic.instance.TrackingMGMOnClickFriendPage6();
                break;
        }
        OnScrollToTop();
    }

    /// <summary>
    /// Hides both error markers after 3 s. Each call schedules its own delay, so a delay from an
    /// earlier attempt can hide a newer message before that message's own 3 s have passed.
    /// </summary>
    void DisableAllErrorText()
    {
        TaskUtil.Delay(this, () =>
        {
            mErrorName.SetActive(false);
            mErrorPhone.SetActive(false);
        }, 3);
    }

    public void OnRegister()
    {
        UsingFirebaseAnalytic.instance.TrackingMGMSendInfo();
       
        mErrorPhone.SetActive(false);
        mErrorName.SetActive(false);
        var nameInput = mInputName.text;
        var phoneInput = mInputPhone.text;

        bool valid = true;

        // Both empty checks run, so both errors can show at once, and any failure blocks sending.
        if (nameInput == "")
        {
            mErrorName.SetActive(true);
            DisableAllErrorText();
            valid = false;
        }

        if (phoneInput == "")
        {
            mErrorPhoneText.text = ("* Số điện thoại không hợp lệ.");
            DisableAllErrorText();
            mErrorPhone.SetActive(true);
            valid = false;
        }

        if (valid)
        {
            string phoneMe = APIRequest.instance.userInfo.info.phone;
            string nameParent = APIRequest.instance.userInfo.info.full_name;
            string phoneFriend = mInputPhone.text;
            string nameFriend = mInputName.text;
            string userId = DataManager.Instance.jalnenixKeyProfile.userId;

            // Replaces a matched prefix with 0: 84912345678 and +84912345678 both become
            // 0912345678. After a replacement the number starts with 0, so the other prefix cannot
            // also match.
            for (int i = 0; i < charPhone.Length; i++)
            {
                if (phoneFriend.StartsWith(charPhone[i]))
                {
                    phoneFriend = "0" + phoneFriend.Substring(charPhone[i].Length);
                }
            }
            

            // Adds a missing leading 0, so 912345678 becomes 0912345678. The user's own number
            // goes through this step but not the prefix replacement above.
            if (!phoneFriend.StartsWith("0"))
            {
                phoneFriend = 0 + phoneFriend;
            }

            if (!phoneMe.StartsWith("0"))
            {
                phoneMe = 0 + phoneMe;
            }

            Debug.Log("sdt cua chinh minh: " + phoneMe);
            Debug.Log("sdt cua nguoi gioi thieu: " + phoneFriend);

            // Length is checked on the normalized friend number and must be 9 to 15 characters,
            // leading 0 included.
            if (phoneFriend.Length < 9 || phoneFriend.Length > 15)
            {
                mErrorPhoneText.text = ("* Số điện thoại không hợp lệ.");
                DisableAllErrorText();
                mErrorPhone.SetActive(true);
                return;
            }      

            // The comparison uses the normalized strings, so the user's own number is caught
            // whether or not it was typed with the leading 0.
            if (phoneMe.Equals(phoneFriend))
            {
                Debug.Log("equal phone");
                mErrorPhoneText.text = "* Bạn không thể nhập số điện thoại của chính mình.";
                mErrorPhone.SetActive(true);
                DisableAllErrorText();
                return;
            }

            if (!phoneMe.Equals(phoneFriend))
            {
                Debug.Log("validate success");
                // Sends the request in a coroutine; CallBackMGM receives the outcome.
                StartCoroutine(APIRequest.instance.ApiMGMLandingPage(phoneMe, nameParent, phoneFriend, nameFriend, userId, CallBackMGM));
            }
        }
    }

    /// <summary>
    /// On success, logs analytics and shows the success popup. On failure nothing is shown and the
    /// inputs keep their text.
    /// </summary>
    void CallBackMGM(bool isSuccess, string msg)
    {
        if (isSuccess)
        {
            UsingFirebaseAnalytic.instance.TrackingMGMSendInfoSuccess();
            PopupSuccess.SetActive(true);
        }
           
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }

    /// <summary>
    /// While either field is focused, a new 0.25 s tween toward limitPosRegister starts every
    /// frame.
    /// </summary>
    void Update()
    {
        bool isFocus = false;
        if (mInputName.isFocused)
        {
            isFocus = true;
        }

        if (mInputPhone.isFocused)
        {
            isFocus = true;
        }
        if (isFocus)
        {
            SetBodyRegister(true);
        }
    }

    public void OnClosePopupSuccess()
    {
        PopupSuccess.SetActive(false);
    }

    /// <summary>
    /// Clears both inputs and closes the popup so another friend can be entered.
    /// </summary>
    public void OnYesRegiserAgain()
    {
        UsingFirebaseAnalytic.instance.TrackingMGMOnClickInviteMore();

        mInputName.text = string.Empty;
        mInputPhone.text = string.Empty;
        PopupSuccess.SetActive(false);
    }
    public void OnNoRegisterAgain()
    {
        OnExit();
    }

    /// <summary>
    /// Refreshes the images and arrows after the user swipes to another page.
    /// </summary>
    public void OnDragSuccess()
    {
        InitGiftBtn();
    }
    #region Gift banner
    public void OnClickNextGift()
    {
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage + 1);
        InitGiftBtn();
    }

    public void OnClickPreviousGift()
    {
        horizontalScroll.ChangePage(horizontalScroll.CurrentPage - 1);
        InitGiftBtn();
    }

    /// <summary>
    /// Fills the price and content images and the current page's gift image from downloaded
    /// sprites. A page whose sprites have not arrived yet gets null sprites until it is visited
    /// again. With 3 gifts, page 0 shows only the next arrow, page 2 only the previous arrow and
    /// page 1 both; a page that is both first and last gets the first-page arrows.
    /// </summary>
    void InitGiftBtn()
    {
        // Without server entries only the default prefab exists, so there is nothing to fill.
        if (DataManager.Instance.jalnenixConfigAPI.mgmURL.Count == 0) return;

        imgPrice.sprite = DataManager.Instance.jalnenixConfigAPI.mgmURL[horizontalScroll.CurrentPage]?.spPrice;
        imgPrice.SetNativeSize();

        imgContent.sprite = DataManager.Instance.jalnenixConfigAPI.mgmURL[horizontalScroll.CurrentPage]?.spContent;
        imgContent.SetNativeSize();

        imgGifts[horizontalScroll.CurrentPage].sprite = DataManager.Instance.jalnenixConfigAPI.mgmURL[horizontalScroll.CurrentPage]?.spGift;

        if (horizontalScroll.CurrentPage == 0)
        {
            btnPreviousGift.SetActive(false);
            btnNextGift.SetActive(true);
        }
        else if (horizontalScroll.CurrentPage == DataManager.Instance.jalnenixConfigAPI.mgmURL.Count - 1)
        {
            btnNextGift.SetActive(false);
            btnPreviousGift.SetActive(true);

        }
        else
        {
            btnNextGift.SetActive(true);
            btnPreviousGift.SetActive(true);
        }
    }

    /// <summary>
    /// Requires mgmURL to have at least one entry, since entry 0 is read directly.
    /// </summary>
    async UniTaskVoid InitGiftFromServer()
    {
        // The first entry's price, gift and content images download in parallel before any page is
        // built.
        await UniTask.WhenAll(
            TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[0], 1),
            TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[0], 2),
            TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[0], 3)
        );
        loadingCircle.SetActive(false);

        // Builds one prefab per entry; each Image is appended to imgGifts, which InitGiftBtn
        // indexes by page.
        for (int i = 0; i < DataManager.Instance.jalnenixConfigAPI.mgmURL.Count; i++)
        {
            GameObject obj = Instantiate(giftPrefabs, transGift);
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;

            imgGifts.Add(obj.GetComponent<Image>());
        }
        InitGiftBtn();

        // The remaining entries download one page at a time, each page's three images in parallel.
        // They appear only when InitGiftBtn runs for that page.
        for (int i = 1; i < DataManager.Instance.jalnenixConfigAPI.mgmURL.Count; i++)
        {
            await TaskDownloadImagePage(i);
        }

        // The page scroller is enabled only after every page has downloaded, plus 3 s.
        TaskUtil.Delay(this, () =>
        {
            loadingCircle.SetActive(false);
            horizontalScroll.enabled = true;
        }, 3f);
    }

    /// <summary>
    /// true moves the content to limitPosRegister and false moves it back to limitPosScroll, each
    /// over 0.25 s.
    /// </summary>
    public void SetBodyRegister(bool isFocus)
    {
        if (isFocus)
        {
            rectContent.DOAnchorPosY(limitPosRegister, 0.25f);
        }
        else
        {
            rectContent.DOAnchorPosY(limitPosScroll, 0.25f);
        }
    }

    async UniTask TaskDownloadImagePage(int i)
    {
       await UniTask.WhenAll(
              TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[i], 1),
              TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[i], 2),
              TaskDownloadImage(DataManager.Instance.jalnenixConfigAPI.mgmURL[i], 3)
              );
    }

    /// <summary>
    /// stt picks the image: 1 is price, 2 is gift, 3 is content, and any other value leaves the URL
    /// empty. The sprite is stored on the matching field of mGMGiftInfo, and the task's own result
    /// is null.
    /// </summary>
    async UniTask<Sprite> TaskDownloadImage(MGMGiftInfoURL mGMGiftInfo,int stt)
    {
        Sprite sprite = null;
        string urlImage = string.Empty;

        switch (stt)
        {
            case 1:
                urlImage = mGMGiftInfo.urlPrice;
                break;
            case 2:
                urlImage = mGMGiftInfo.urlGift;
                break;
            case 3:
                urlImage = mGMGiftInfo.urlContent;
                break;
        }


        using (var www = UnityWebRequestTexture.GetTexture(urlImage))
        {

            // A failed request throws UnityWebRequestException, which is caught here so the status
            // check below decides what happens.
            try
            {
                await www.SendWebRequest().WithCancellation(cancellationToken);
            }
            catch (UnityWebRequestException)
            {
            }
            if (www.isDone && !www.isHttpError && !www.isNetworkError)
            {
                // set texture to 2d sprite
                Texture myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                // The sprite covers the whole texture, with its pivot at the centre.
                sprite = Sprite.Create(myTexture as Texture2D, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.one * 0.5f);
                switch (stt)
                {
                    case 1:
                        mGMGiftInfo.spPrice = sprite;
                        break;
                    case 2:
                        mGMGiftInfo.spGift = sprite;
                        break;
                    case 3:
                        mGMGiftInfo.spContent = sprite;
                        break;
                }
            }
            else
            {
                // On failure the sprite field keeps its previous value.
                Debug.Log(www.error);
            }
        }

        return null;
    }
    #endregion
}
