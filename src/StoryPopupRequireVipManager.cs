/*
 * VIP-required popup for stories, shown in one of two variants. SetPopup picks the title sprite,
 * header colour and sound for POPUP_1 or POPUP_2 and logs which one was shown. The register and
 * thumbnail buttons log per variant and hand off through CategoryManager.OnMoveToMHBL. Start
 * halves the category volume and clears the game state; OnExit restores full volume, resets
 * category data and destroys the popup. MoveIndexWithLimit recycles thumbnails in rectContent
 * along a horizontal row.
 */
using SQLite4Unity3d;
using UnityEngine;
using UnityEngine.UI;

public class StoryPopupRequireVipManager : MonoBehaviour
{
    [SerializeField] private Sprite spTitlePopup1;
    [SerializeField] private Sprite spTitlePopup2;
    [SerializeField] private Image titlePopup;
    [SerializeField] private Image topPopup;
    [SerializeField] private RectTransform rectContent;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip clipPopup1;
    [SerializeField] private AudioClip clipPopup2;

    /// <summary>
    /// Stays NONE until SetPopup is called; with NONE the click handlers log nothing.
    /// </summary>
    public CATEGORY_JALNENIX.POPUP_VIP popupVIP = CATEGORY_JALNENIX.POPUP_VIP.NONE;

    public Transform objCurrent;
    public Transform objPrevious;

    [SerializeField] private float speedMove;


    private void Start()
    {
        CategoryManager.Instance.SetVolume(.5f);
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
    }

    /// <summary>
    /// Moves the first child to the end and places it 260 units to the right of the child that was
    /// last before it, then resets it; e.g. children A, B, C become B, C, A, with A at C's x plus
    /// 260.
    /// </summary>
    public void MoveIndexWithLimit()
    {
        objCurrent = rectContent.GetChild(0);
        objCurrent.SetAsLastSibling();
        objPrevious = rectContent.GetChild(rectContent.childCount - 2);

        RectTransform rec = objPrevious.GetComponent<RectTransform>();

        objCurrent.GetComponent<RectTransform>().anchoredPosition = rec.anchoredPosition + new Vector2(260f, 0f);
        objCurrent.GetComponent<StoryThumbnailRequireVip>().ResetData();
    }

    public void SetPopup(CATEGORY_JALNENIX.POPUP_VIP _popupVIP)
    {
        popupVIP = _popupVIP;

        // Any other value only stores popupVIP and changes no visuals or sound.
        if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_1)
        {
            UsingFirebaseAnalytic.instance.TrackingShowVipStoryPopup1();

            audioSource.clip = clipPopup1;
            audioSource.Play();
            titlePopup.sprite = spTitlePopup1;
            titlePopup.SetNativeSize();
            topPopup.GetComponent<Image>().color = new Color32(255, 206, 66, 255);
        }
        else if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_2)
        {
            UsingFirebaseAnalytic.instance.TrackingShowVipStoryPopup2();

            audioSource.clip = clipPopup2;
            audioSource.Play();
            titlePopup.sprite = spTitlePopup2;
            titlePopup.SetNativeSize();
            topPopup.GetComponent<Image>().color = new Color32(58, 193, 251, 255);
        }
    }

    public void OnClickRegister()
    {
        {
            if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_1)
            {
                UsingFirebaseAnalytic.instance.TrackingStoryOnClickRegisterPopup1();
            }

            if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_2)
            {
                UsingFirebaseAnalytic.instance.TrackingStoryOnClickRegisterPopup2();
            }
        }

        WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
        CategoryManager.Instance.OnMoveToMHBL();
    }

    public void OnClickThumbnail()
    {
        {
            if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_1)
            {
                UsingFirebaseAnalytic.instance.TrackingStoryOnClickThumbnailPopup1();
            }

            if (popupVIP == CATEGORY_JALNENIX.POPUP_VIP.POPUP_2)
            {
                UsingFirebaseAnalytic.instance.TrackingStoryOnClickThumbnailPopup2();
            }
        }
        WaitingCycle.WaitingForResponse(CategoryManager.Instance.Canvas2.transform);
        // Unlike OnClickRegister, the thumbnail path also clears isShowPopupMath before moving on.
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        CategoryManager.Instance.OnMoveToMHBL();
    }

    public void OnExit()
    {
        // Restores the volume that Start halved.
        CategoryManager.Instance.SetVolume(1f);
        DataManager.Instance.ResetDataCategory();

        {
            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        }
        Destroy(gameObject);
    }
}
