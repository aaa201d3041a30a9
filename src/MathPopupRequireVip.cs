/*
 * Shows a lesson-gate popup in one of two styles and sends the player's tap toward a flash sale, a
 * parent gate or the MHBL move. SetPopup picks the style, stores it in DataManager, sets the
 * title, tint and sound, and sends view tracking. OnClickRegister and OnClickThumbnail check, in
 * this order, a new free math user, an active flash sale, a VIP user without math VIP, and a free
 * user; the VIP case may post a parent-gate event to MathManager instead of calling its callback
 * directly. Both callbacks record the move type and channels, hide the popup and hand off to
 * MathManager. OnExit clears the shared math state and destroys the popup.
 */
using Spine.Unity;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MathPopupRequireVip : MonoBehaviour
{
    /// <summary>
    /// Style set by SetPopup. While it is NONE, every POPUP_1 or POPUP_2 branch in the click,
    /// callback and exit methods is skipped.
    /// </summary>
    public MATH_JALNENIX.POPUP_VIP popupVIP = MATH_JALNENIX.POPUP_VIP.NONE;

    [SerializeField]
    private Sprite spTitlePopup1;

    [SerializeField]
    private Sprite spTitlePopup2;

    [SerializeField]
    private Image titlePopup;

    [SerializeField]
    private Image topPopup;

    [SerializeField]
    private RectTransform rectContent;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip clipPopup1;

    [SerializeField]
    private AudioClip clipPopup2;

    /// <summary>
    /// Set by MoveIndexWithLimit: objCurrent is the child just moved to the end, and objPrevious is
    /// the child that was last before the move.
    /// </summary>
    public Transform objCurrent;

    public Transform objPrevious;

    private void OnEnable()
    {
        // Registers this popup with MathManager on every enable, so the manager always refers to
        // the popup that is showing now.
        MathManager.instance.objPopup = gameObject;
    }

    private void Start()
    {
        MathManager.instance.isIgnoreDestroyPopup = false;

        MathManager.instance.StopAudioManual();
        // View tracking for VIP users who lack math VIP. New free math users are tracked by the
        // separate check below, so a user who passes both checks is tracked twice.
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.MathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        //Tracking Popup View Free
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            UsingFirebaseAnalytic.instance.FreeUserMathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }
    }

    /// <summary>
    /// Called by a MathThumbnailRequireVip once its x drops below -200. The first child of
    /// rectContent becomes the last sibling and is placed one slot to the right of the previous
    /// last child, so the strip loops without end. rectContent needs at least two children, or
    /// childCount - 2 is out of range.
    /// </summary>
    public void MoveIndexWithLimit()
    {
        objCurrent = rectContent.GetChild(0);

        objCurrent.SetAsLastSibling();

        // Read after SetAsLastSibling, so childCount - 2 is the child that was last before the
        // move.
        objPrevious = rectContent.GetChild(rectContent.childCount - 2);
        RectTransform rectPrevious = objPrevious.GetComponent<RectTransform>();
        // 414 is the spacing between slots. For example, if children A, B and C sit at x 0, 414
        // and 828, A moves to the end and is placed at 828 + 414 = 1242.
        objCurrent.GetComponent<RectTransform>().anchoredPosition = rectPrevious.anchoredPosition + new Vector2(414, 0);
        // ResetData sets the thumbnail's speed back to 1 after the move.
        objCurrent.GetComponent<MathThumbnailRequireVip>().ResetData();
    }

    /// <summary>
    /// Stores the style both here and in the shared config, which OnExit later resets to NONE. Any
    /// value other than POPUP_1 or POPUP_2 only does these two stores, with no sound, title, tint
    /// or tracking.
    /// </summary>
    public void SetPopup(MATH_JALNENIX.POPUP_VIP _popupVIP)
    {
        this.popupVIP = _popupVIP;
        DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath = _popupVIP;
        if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
        {
            // Normal view tracking runs only when no flash sale is active. During a flash sale,
            // only the flash-sale channel and its view event are recorded.
            if (!FlashSale.isFlashSale())
            {
                //Set trạng thái hiện Popup
                NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.Math_Lession1_View;
                NonVipInstall.Tracking_Popup_Normal_View();
                UsingFirebaseAnalytic.instance.TrackingShowVipMathPopup1();
                UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Math_Lession1(true);
            }
            else
            {
                //Tracking FlashSale
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession1_4;
                UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
            }
            // Assigning the clip before Play replaces whatever clip the source had.
            audioSource.clip = clipPopup1;
            audioSource.Play();
            titlePopup.sprite = spTitlePopup1;
            // Resizes the title image to the new sprite's own size, because the two title sprites
            // differ.
            titlePopup.SetNativeSize();
            // Yellow tint for style 1. Style 2 uses the blue tint set below.
            topPopup.GetComponent<Image>().color = new Color32(255, 206, 66, 255);
        }
        else if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
        {
            if (!FlashSale.isFlashSale())
            {
                NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.Math_Lession2_View;
                NonVipInstall.Tracking_Popup_Normal_View();
                UsingFirebaseAnalytic.instance.TrackingShowVipMathPopup2();
                UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Math_Lession2(true);
            }
            else
            {
                //Tracking FlashSale
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession2_4;
                UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
            }
            audioSource.clip = clipPopup2;
            audioSource.Play();
            titlePopup.sprite = spTitlePopup2;
            titlePopup.SetNativeSize();
            topPopup.GetComponent<Image>().color = new Color32(58, 193, 251, 255);
        }
    }

    /// <summary>
    /// The checks run in order. A new free math user leaves through the gate, and an active flash
    /// sale returns early, so neither case reaches the VIP or free-user branches. A user who fits
    /// none of the four cases only gets isShowPopupMath cleared, and the popup stays open.
    /// </summary>
    public void OnClickRegister()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;

        //OnClick Free trở về lại Gate MHBL
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            // Scaling to zero hides the popup at once, because Destroy only takes effect later in
            // the frame.
            transform.localScale = Vector3.zero;

            UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());

            MathManager.instance.ShowFreeUserGateToMHBL();
            GameObject.Destroy(this.gameObject);
            return;
        }

        if (FlashSale.isFlashSale()) // đang vào sờ kần
        {
            // parentGateMathSceneMove is set to FLASH_SALE and then overwritten four lines down,
            // so the value left in state is MATH_MHBL.
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE;

            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL;

            //Tracking FlashSale
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                // The channel is set again here because SetPopup only sets it when a flash sale
                // was already active when the popup was shown.
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession1_4;
            }
            else if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession2_4;
            }

            //check Flash có bật ParentGate hay không
            //yes to Popup Parent Gate
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                // With the flash-sale parent gate on, the popup is destroyed here, and the move is
                // left to whatever handles the posted event.
                MathManager.instance.PostEventShowParentGate(true);
                GameObject.Destroy(this.gameObject);
                return;
            }

            //Ko bật Pg thì đi thẳng tới FlashSale
            else
            {
                transform.localScale = Vector3.zero;
                // The popup is hidden but not destroyed, and the waiting cycle is shown on
                // MathManager's popup canvas while FlashSale.MoveMHBL waits 0.5 seconds.
                WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);

                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);
                return;
            }
        }
        //Nếu là User Vip

        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            // Records that the move came from the register button (POPUP_REQUIRE_REGISTER). It
            // then either posts the parent-gate event or goes straight to
            // CallBackOnClickRegister(true).
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_REGISTER;

            UsingFirebaseAnalytic.instance.MathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());

            if (DataManager.Instance.isOnParentGateMath()) // bật ParentGate thì Post Parant Gate
            {
                MathManager.instance.PostEventShowParentGate(true);
            }
            else //nếu không thì đi thẳng MHBL
            {
                CallBackOnClickRegister(true);
            }
        }

        // Nếu là User Free
        else if (Define.isUserFree())
        {
            //Set trạng thái bấm Popup
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Math_Lession1;
            }
            else if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Math_Lession2;
            }
            // Free users skip the parent-gate check and go straight to the callback after
            // typePopupNormal is set.
            CallBackOnClickRegister(true);
        }
    }

    /// <summary>
    /// Does nothing when isDone is false. When it is true, it records tracking and state for the
    /// style, hides the popup, shows the waiting cycle and asks MathManager to move. The popup
    /// object is not destroyed here.
    /// </summary>
    public void CallBackOnClickRegister(bool isDone)
    {
        if (isDone)
        {
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                UsingFirebaseAnalytic.instance.TrackingMathOnClickRegisterPopup1();

                //free trial
                if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == MATH_JALNENIX.TYPE_MOVE_MHBL.NONE)
                {
                    // typeMoveMHBL is written only while it is NONE, so the first popup to record
                    // a move keeps it until OnExit resets it.
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.POPUP_1;
                }
                // The register source and parent-info channel are set only when the remote
                // free-trial check is false. idInfoParent becomes 1 for both styles.
                if (!DataManager.Instance.isRemoteMathFreetrialMHBL())
                {
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_Lession1);
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_Lession1;
                    DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                }
            }
            // Unlike style 1, this branch calls ResetDataMath after choosing the move type and
            // before the remote free-trial check.
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                UsingFirebaseAnalytic.instance.TrackingMathOnClickRegisterPopup2();

                //free trial
                if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == MATH_JALNENIX.TYPE_MOVE_MHBL.NONE)
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.POPUP_2;
                }

                //reset data Math
                DataManager.Instance.ResetDataMath();

                if (!DataManager.Instance.isRemoteMathFreetrialMHBL())
                {
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_Lession2);
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_Lession2;
                    DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                }
            }

            // Shared tail for both styles. Hide, show the waiting cycle, clear the show flag and
            // set MATH_MHBL before MathManager takes over.
            transform.localScale = Vector3.zero;
            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);

            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL;

            MathManager.instance.CallBackOnMoveMHBLMath(true);
        }
    }

    /// <summary>
    /// Follows OnClickRegister step for step. The differences are that VIP users are recorded as
    /// POPUP_REQUIRE_THUMBNAIL, no MathPopupClick tracking is sent, and the path ends in
    /// CallBackOnClickThumbnail, which sends thumbnail tracking.
    /// </summary>
    public void OnClickThumbnail()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;

        //OnClick Free trở về lại Gate MHBL
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            transform.localScale = Vector3.zero;

            //Tracking OnClick Free User
            UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());

            MathManager.instance.ShowFreeUserGateToMHBL();
            GameObject.Destroy(this.gameObject);
            return;
        }

        if (FlashSale.isFlashSale()) // đang vào sờ kần
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.FLASH_SALE;

            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL;

            //Tracking FlashSale
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession1_4;
            }
            else if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                FlashSale.channel = FLASH_SALE_CHANNEL.MathLession2_4;
            }

            //check Flash có bật ParentGate hay không
            //yes to Popup Parent Gate
            if (FlashSale.IS_ON_PARENTGATE_FLASHSALE)
            {
                MathManager.instance.PostEventShowParentGate(true);
                GameObject.Destroy(this.gameObject);
                return;
            }

            //Ko bật Pg thì đi thẳng tới FlashSale
            else
            {
                transform.localScale = Vector3.zero;

                WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);

                TaskUtil.Delay(this, () =>
                {
                    FlashSale.MoveMHBL();
                }, 0.5f);

                return;
            }
        }

        //Nếu là User Vip
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            // The thumbnail-specific scene-move value is the only state that tells a later
            // parent-gate handler which button started the move.
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.POPUP_REQUIRE_THUMBNAIL;

            if (DataManager.Instance.isOnParentGateMath()) // bật ParentGate thì Post Parant Gate
            {
                MathManager.instance.PostEventShowParentGate(true);
            }
            else //nếu không thì đi thẳng MHBL
            {
                CallBackOnClickThumbnail(true);
            }
        }

        // Nếu là User Free
        else if (Define.isUserFree())
        {
            //Set trạng thái bấm Popup
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Math_Lession1;
            }
            else if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Math_Lession2;
            }
            CallBackOnClickThumbnail(true);
        }
    }

    public void CallBackOnClickThumbnail(bool isDone)
    {
        if (isDone)
        {
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                UsingFirebaseAnalytic.instance.TrackingMathOnClickThumbnailPopup1();

                //free trial
                if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == MATH_JALNENIX.TYPE_MOVE_MHBL.NONE)
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.POPUP_1;
                }

                if (!DataManager.Instance.isRemoteMathFreetrialMHBL())
                {
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_Lession1);
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_Lession1;
                    DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                }
            }
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                //free trial
                if (DataManager.Instance.jalnenixMathConfig.typeMoveMHBL == MATH_JALNENIX.TYPE_MOVE_MHBL.NONE)
                {
                    DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.POPUP_2;
                }

                UsingFirebaseAnalytic.instance.TrackingMathOnClickThumbnailPopup2();

                //reset data Math
                DataManager.Instance.ResetDataMath();

                if (!DataManager.Instance.isRemoteMathFreetrialMHBL())
                {
                    UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math_Lession2);
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
                    DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math_Lession2;
                    DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
                }
            }

            transform.localScale = Vector3.zero;

            WaitingCycle.WaitingForResponse(MathManager.instance.canvasPopup);

            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.MATH_MHBL;

            MathManager.instance.CallBackOnMoveMHBLMath(true);
        }
    }

    /// <summary>
    /// Close button. Tracking is sent only when NonVipInstall.isNone() is true. After that, every
    /// value the popup and its click paths may have set is reset to NONE or false before the popup
    /// is destroyed.
    /// </summary>
    public void OnExit()
    {
        //Đặt lại Trạng thái buton x

        if (NonVipInstall.isNone())
        {
            // popupVIP chooses which lesson's close event is sent. With NONE, no close tracking
            // happens.
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_1)
            {
                NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.Math_Lession1_X;
                NonVipInstall.Tracking_Popup_Normal_Close();
                UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Math_Lession1(false);
            }
            if (popupVIP == MATH_JALNENIX.POPUP_VIP.POPUP_2)
            {
                NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.Math_Lession2_X;
                NonVipInstall.Tracking_Popup_Normal_Close();
                UsingFirebaseAnalytic.instance.TrackingPopupViewClose_Math_Lession2(false);
            }
        }

        WaitingCycle.HideCycle();

        // Sets MathManager's volume to 1 on close.
        MathManager.instance.SetVolume(1);

        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        // Resetting the move and popup types to NONE lets the next popup's callbacks record their
        // own type, since they only write typeMoveMHBL while it is NONE.
        DataManager.Instance.jalnenixMathConfig.typeMoveMHBL = MATH_JALNENIX.TYPE_MOVE_MHBL.NONE;
        DataManager.Instance.jalnenixMathConfig.typePopupRequireVipMath = MATH_JALNENIX.POPUP_VIP.NONE;
        DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.NONE;
        WaitingCycle.HideCycle();
        GameObject.Destroy(this.gameObject);
    }
}
