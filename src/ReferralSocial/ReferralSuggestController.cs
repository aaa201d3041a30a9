/*
 * Drives a referral share pop-up. On enable it hides platform buttons whose app is missing, routes
 * each button to StartShare, sizes the background and effects, and schedules OnShareNow five
 * seconds later unless a share path has already begun. OnShareNow shows an in-app list of platform
 * buttons on Android and opens the system share sheet elsewhere, with content and analytics chosen
 * by Referral.sourceShare. StartShare shares straight to one chosen platform, OnSeeMore opens the
 * untargeted sheet, and ShareNativeCallBack logs the outcome. The source, text, link, file path
 * and list flag all live in static Referral fields shared with the rest of the program, so
 * Referral.sourceShare must be set before the object is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReferralSocial{
    public class ReferralSuggestController : MonoBehaviour
    {
        /// <summary>
        /// Blocks the delayed OnShareNow from OnShareDelay. It is cleared on every OnEnable and set
        /// when the user picks a platform, closes the list, or the pop-up opens straight into the
        /// list; once set, the five-second timer does nothing.
        /// </summary>
        bool isBockShareNow = false;

        [SerializeField]
        private RectTransform rectImg;
        [SerializeField]
        private RectTransform rectBg;
        /// <summary>
        /// Extra pixels added to the screen width (sizeY to the height) before InitSize scales them
        /// into the background size.
        /// </summary>
        [SerializeField]
        private float sizeX;
        [SerializeField]
        private float sizeY;





        /// <summary>
        /// Main pop-up content. It is shown on each enable and hidden only when the pop-up opens
        /// straight into the share list.
        /// </summary>
        [SerializeField]
        private GameObject panelShare;

        /// <summary>
        /// In-app list of platform buttons. OnShareNow shows it on Android, and it is hidden again
        /// after a pick or a close.
        /// </summary>
        [SerializeField]
        GameObject panelShareListAndroid;

        /// <summary>
        /// Per-platform buttons. OnEnable hides those whose app is absent and sends their clicks to
        /// StartShare.
        /// </summary>
        [SerializeField]
        List<SocialPlatform> socialPlatforms;
        /// <summary>
        /// getTextShare joins these lines with newlines to build the Android share text.
        /// </summary>
        [SerializeField]
        List<string> textShares;

        /// <summary>
        /// On iOS only the first entry is used as the share text, so the list needs at least one
        /// entry.
        /// </summary>
        [SerializeField]
        List<string> textSharesiOS;
        string nameSocial = string.Empty;

        /// <summary>
        /// ScaleEffectByScreen gives each of these objects the same uniform scale.
        /// </summary>
        [SerializeField]
        List<GameObject> effects;

        /// <summary>
        /// Hidden while the Android list is up for the sticker, live-class and video-call sources.
        /// It is shown again after a pick or when the list closes.
        /// </summary>
        [SerializeField]
        GameObject btnShare;

        /// <summary>
        /// OnSeeLater invokes this with true. RegisterLaterCallback sets it and replaces any
        /// earlier delegate.
        /// </summary>
        private Action<bool> onClickLaterCallBack;

        /// <summary>
        /// Played on enable unless the pop-up opens straight into the list. A missing clip is
        /// skipped.
        /// </summary>
        [SerializeField]
        AudioClip clipReferral;

        public void RegisterLaterCallback(Action<bool> _onClickLaterCallBack){
            onClickLaterCallBack = _onClickLaterCallBack;
        }

        void OnEnable()
        {
            // Each enable starts unblocked, so the delayed share scheduled below can fire again.
            isBockShareNow = false;
            panelShare.SetActive(true);

            if (socialPlatforms.Count > 0)
            {
                for (int i = 0; i < socialPlatforms.Count; i++)
                {
                    // Hides the button when its app is absent. RegisterCallBack replaces the
                    // previous delegate, so re-enabling does not stack handlers.
                    socialPlatforms[i].CheckAppAlive();
                    socialPlatforms[i].RegisterCallBack((nameSocial) => {
                        StartShare(nameSocial);
                    });
                }
            }



            // A set source needs InitSize to fit the background to the screen. NONE takes the
            // branch that logs BCHT lesson views.
            if (Referral.sourceShare != SHARE_SOURCE.NONE)
            {
                InitSize();

                if(clipReferral) SoundManager.instance.PlayFxClip(clipReferral);
            }
            else
            {

                // With Referral.isOpenListAndroidNow set, the pop-up skips its own content and
                // goes straight to sharing: the delayed share is blocked and OnShareNow runs at
                // once.
                if (Referral.isOpenListAndroidNow)
                {
                    Referral.sourceLesson = SOURCE_BCHT_LESSON.View_OptionShare_BCHT_Lesson;
                    Referral.Tracking_Referral_BCHT_Lesson_View();

                    isBockShareNow = true;
                    panelShare.SetActive(false);
                    TrackingShareNow();
                    OnShareNow();
                }
                else
                {
                    // On this path the view is logged and the sound plays, then the pop-up waits
                    // for a button or the five-second timer.
                    Referral.sourceLesson = SOURCE_BCHT_LESSON.View_Popup_Back_BCHT_Lesson;
                    Referral.Tracking_Referral_BCHT_Lesson_View();

                    if(clipReferral) SoundManager.instance.PlayFxClip(clipReferral);


                }

            }


            // Runs OnShareDelay by name after five seconds. OnSeeLater cancels it, as does
            // OnClosePanelList on the direct list path; otherwise the block flag makes it do
            // nothing once set.
            Invoke("OnShareDelay", 5f);
        }

        /// <summary>
        /// Scale applied to every effect. InitSize chooses it together with the background scale.
        /// </summary>
        float scaleEffect;
        /// <summary>
        /// Sizes the background from the screen and picks matching scales. The reference width is
        /// 750 for the video-call source and 1334 otherwise. Example: a 1334x750 screen with sizeX
        /// and sizeY of 0 and a non-video source gives scalexy 1 and a 1334x750 background.
        /// </summary>
        private void InitSize(){
            float scalexy = 0f;
            if(Referral.sourceShare == SHARE_SOURCE.VIDEO_CALL){
                scalexy = 750f / Screen.width;
            }else{
                scalexy = 1334f / Screen.width;
            }


            // Both dimensions use the same width-based factor, so the padded screen's aspect ratio
            // is kept.
            int widthParen = Mathf.RoundToInt((Screen.width + sizeX) * scalexy);
            int heightParen = Mathf.RoundToInt((Screen.height + sizeY) * scalexy);

            rectBg.sizeDelta = new Vector2(widthParen, heightParen);

            // In every branch the effect scale and the background scale add up to 2: 1.2 and 0.8,
            // 1.45 and 0.55, 1.5 and 0.5, or 1.3 and 0.7. The video-call source gets 1.2 and 0.8
            // on every device.
            if (Define.IsIpad() || FullScreen.instance.IsIpad())
            {
                if(Referral.sourceShare == SHARE_SOURCE.VIDEO_CALL){
                    scaleEffect = 1.2f;
                    rectBg.transform.localScale = new Vector2(0.8f,0.8f);
                    ScaleEffectByScreen(scaleEffect);
                }else{
                    scaleEffect = 1.45f;
                    rectBg.transform.localScale = new Vector2(0.55f,0.55f);
                    ScaleEffectByScreen(scaleEffect);
                }

            }
            else
            {

                if(Referral.sourceShare == SHARE_SOURCE.VIDEO_CALL){
                    scaleEffect = 1.2f;
                    rectBg.transform.localScale = new Vector2(0.8f,0.8f);
                    ScaleEffectByScreen(scaleEffect);
                }else{
                    
                   
                    // Screens up to 1334 pixels wide get the smaller background. A screen exactly
                    // 1334 wide still takes this branch.
                    if(Screen.width <= 1334){
                        scaleEffect = 1.5f;
                        rectBg.transform.localScale = new Vector2(0.5f,0.5f);
                    }else{
                        scaleEffect = 1.3f;
                        rectBg.transform.localScale = new Vector2(0.7f,0.7f);
                    }
                   ScaleEffectByScreen(scaleEffect);
                }

            }
        }

        /// <summary>
        /// Sets x and y of each effect to the same value. z becomes 0 because the Vector2 is
        /// converted to a Vector3.
        /// </summary>
        private void ScaleEffectByScreen(float _scale){
            for (int i = 0; i < effects.Count; i++)
            {

                effects[i].transform.localScale = new Vector2(_scale, _scale);
            }
        }

        /// <summary>
        /// Target of the five-second Invoke from OnEnable. It opens the share only if nothing has
        /// blocked it.
        /// </summary>
        private void OnShareDelay(){
            if(isBockShareNow){
                return;
            }

            OnShareNow();
        }


        /// <summary>
        /// Releases Referral memory, then either destroys the pop-up or only deactivates it. A
        /// deactivated pop-up reruns OnEnable when shown again.
        /// </summary>
        public void OnClose(bool isDestroy)
        {
            Referral.ReleaseMemory();
            if (isDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marks the overall source as a screenshot and logs a click. OnEnable calls this on the
        /// direct list path just before OnShareNow.
        /// </summary>
        public void TrackingShareNow()
        {
            Referral.sourceAll = SOURCE_REFERRAL_ALL.Screenshot;
            Referral.Tracking_Referral_All_Click();
        }


        /// <summary>
        /// Shows the share options. On Android it opens the in-app list and logs view events per
        /// source; elsewhere it builds the text and opens the system sheet with ShareNativeCallBack
        /// attached. With source NONE no case matches: Android only shows the list, and other
        /// platforms only log the overall view and set the text.
        /// </summary>
        public void OnShareNow()
        {
            if (Define.isAndroid())
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.View_OptionShare_All;
                Referral.Tracking_Referral_All_View();

                // Buttons in this list reach StartShare through the callbacks registered in
                // OnEnable.
                panelShareListAndroid.SetActive(true);
                switch (Referral.sourceShare)
                {
                    case SHARE_SOURCE.BCHT:
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.View_OptionShare_BCHT_Lesson;
                        Referral.Tracking_Referral_BCHT_Lesson_View();


                        // The click event is logged only on the normal path, not when the pop-up
                        // opened straight into the list.
                        if (!Referral.isOpenListAndroidNow)
                        {
                            Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Popup_Back_BCHT_Lesson;
                            Referral.Tracking_Referral_BCHT_Lesson_Click();
                        }

                        break;

                    case SHARE_SOURCE.STICKER:
                        // For this source and the next two, the share button is hidden while the
                        // list is up. A view and a click are logged back to back through the same
                        // source field.
                        btnShare?.SetActive(false);
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.View_OptionShare_Sticker_Details;
                        Referral.Tracking_Referral_Sticker_View();

                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Share_Popup_Screenshot_Sticker;
                        Referral.Tracking_Referral_Sticker_Click();


                        break;

                    case SHARE_SOURCE.LIVECLASS:
                        btnShare?.SetActive(false);
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.View_OptionShare_LiveClass;
                        Referral.Tracking_Referral_LiveClass_View();

                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Share_Popup_Screenshot_LiveClass;
                        Referral.Tracking_Referral_LiveClass_Click();

                        break;

                    case SHARE_SOURCE.VIDEO_CALL:
                        btnShare?.SetActive(false);
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.View_OptionShare_JalnenixCall;
                        Referral.Tracking_Referral_JalnenixCall_View();

                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Share_Popup_Screenshot_JalnenixCall;
                        Referral.Tracking_Referral_JalnenixCall_Click();
                        break;
                }
            }
            else
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.View_OptionShare_All;
                Referral.Tracking_Referral_All_View();

                // The text is rebuilt on every call, so the link appended for BCHT is added once
                // per share and does not accumulate.
                Referral.textShare = getTextShare();

                switch (Referral.sourceShare)
                {
                    case SHARE_SOURCE.BCHT:
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.View_OptionShare_BCHT_Lesson;
                        Referral.Tracking_Referral_BCHT_Lesson_View();


                        // BCHT shares text with the link on its own line and no file. The other
                        // sources attach the file at Referral.filePath.
                        Referral.textShare += "\n" + Referral.urlShare;
                        new NativeShare()
                                    .SetText(Referral.textShare)
                                    .SetCallback(ShareNativeCallBack)
                                    .Share();

                        break;

                    case SHARE_SOURCE.STICKER:
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.View_OptionShare_Sticker_Details;
                        Referral.Tracking_Referral_Sticker_View();

                        new NativeShare()
                                .AddFile(Referral.filePath)
                                .SetText(Referral.textShare)
                                .SetCallback(ShareNativeCallBack)
                                .Share();



                        break;

                    case SHARE_SOURCE.LIVECLASS:
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.View_OptionShare_LiveClass;
                        Referral.Tracking_Referral_LiveClass_View();

                        new NativeShare()
                                .AddFile(Referral.filePath)
                                .SetText(Referral.textShare)
                                .SetCallback(ShareNativeCallBack)
                                .Share();


                        break;

                    case SHARE_SOURCE.VIDEO_CALL:
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.View_OptionShare_JalnenixCall;
                        Referral.Tracking_Referral_JalnenixCall_View();

                        new NativeShare()
                                .AddFile(Referral.filePath)
                                .SetText(Referral.textShare)
                                .SetCallback(ShareNativeCallBack)
                                .Share();
                        break;
                }
            }
        }

        /// <summary>
        /// Outcome of the system share sheet. On iOS with source BCHT, every result ends the
        /// flow and destroys the pop-up. On other platforms the pop-up stays.
        /// </summary>
        private void ShareNativeCallBack(NativeShare.ShareResult result, string shareTarget)
        {
            // An Unknown result logs nothing. It ends the flow only for BCHT on iOS.
            if(result == NativeShare.ShareResult.Unknown){

                    if (Referral.sourceShare == SHARE_SOURCE.BCHT && Define.isiOS())
                    {
                        Referral.isStartingShare = false;
                        Referral.isOpenListAndroidNow = false;
                        Destroy(this.gameObject);
                    }

                return;

            }else if(result == NativeShare.ShareResult.Shared){

                // An empty or null target skips all tracking and the lesson flag, but still
                // reaches the iOS BCHT check below.
                if (!string.IsNullOrEmpty(shareTarget))
                {

                    if (Referral.sourceShare == SHARE_SOURCE.BCHT)
                    {
                        // Marks the lesson as shared. This is the same flag StartShare sets at tap
                        // time.
                        PlayerPrefs.SetString(Referral.KEY_SAVE_SHARE_LESSON, DataInfo.YES);
                    }

                    // The target is lowercased and matched by substring in a fixed order, so a
                    // target containing several known names is credited to the first one checked.
                    // Each branch logs the per-source share event first and then the overall one.
                    if (shareTarget.ToLowerInvariant().Contains("facebook"))
                    {
                        switch (Referral.sourceShare)
                        {
                            case SHARE_SOURCE.BCHT:
                                Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Facebook;
                                Referral.Tracking_Referral_BCHT_Lesson_Share();
                                break;

                            case SHARE_SOURCE.LIVECLASS:
                                Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Facebook;
                                Referral.Tracking_Referral_LiveClass_Share();
                                break;

                            case SHARE_SOURCE.STICKER:
                                Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Facebook;
                                Referral.Tracking_Referral_Sticker_Share();
                                break;

                            case SHARE_SOURCE.VIDEO_CALL:
                                Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Facebook;
                                Referral.Tracking_Referral_JalnenixCall_Share();
                                break;
                        }

                        Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Facebook;
                        Referral.Tracking_Referral_All_Share();
                    }
                    else if (shareTarget.ToLowerInvariant().Contains("messenger"))
                    {
                        switch (Referral.sourceShare)
                        {
                            case SHARE_SOURCE.BCHT:
                                Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Messenger;
                                Referral.Tracking_Referral_BCHT_Lesson_Share();
                                break;

                            case SHARE_SOURCE.LIVECLASS:
                                Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Messenger;
                                Referral.Tracking_Referral_LiveClass_Share();
                                break;

                            case SHARE_SOURCE.STICKER:
                                Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Messenger;
                                Referral.Tracking_Referral_Sticker_Share();
                                break;

                            case SHARE_SOURCE.VIDEO_CALL:
                                Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Messenger;
                                Referral.Tracking_Referral_JalnenixCall_Share();
                                break;
                        }

                        Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Messenger;
                        Referral.Tracking_Referral_All_Share();
                    }
                    else if (shareTarget.ToLowerInvariant().Contains("instagram"))
                    {
                        switch (Referral.sourceShare)
                        {
                            case SHARE_SOURCE.BCHT:
                                Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Instagram;
                                Referral.Tracking_Referral_BCHT_Lesson_Share();
                                break;

                            case SHARE_SOURCE.LIVECLASS:
                                Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Instagram;
                                Referral.Tracking_Referral_LiveClass_Share();
                                break;

                            case SHARE_SOURCE.STICKER:
                                Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Instagram;
                                Referral.Tracking_Referral_Sticker_Share();
                                break;

                            case SHARE_SOURCE.VIDEO_CALL:
                                Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Instagram;
                                Referral.Tracking_Referral_JalnenixCall_Share();
                                break;
                        }

                        Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Instagram;
                        Referral.Tracking_Referral_All_Share();
                    }
                    else if (shareTarget.ToLowerInvariant().Contains("zalo"))
                    {
                        switch (Referral.sourceShare)
                        {
                            case SHARE_SOURCE.BCHT:
                                Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Zalo;
                                Referral.Tracking_Referral_BCHT_Lesson_Share();
                                break;

                            case SHARE_SOURCE.LIVECLASS:
                                Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Zalo;
                                Referral.Tracking_Referral_LiveClass_Share();
                                break;

                            case SHARE_SOURCE.STICKER:
                                Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Zalo;
                                Referral.Tracking_Referral_Sticker_Share();
                                break;

                            case SHARE_SOURCE.VIDEO_CALL:
                                Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Zalo;
                                Referral.Tracking_Referral_JalnenixCall_Share();
                                break;
                        }

                        Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Zalo;
                        Referral.Tracking_Referral_All_Share();
                    }
                    else
                    {
                        // Any target with none of the known names is logged as Other, for both the
                        // source event and the overall event.
                        switch (Referral.sourceShare)
                        {
                            case SHARE_SOURCE.BCHT:
                                Referral.sourceLesson = SOURCE_BCHT_LESSON.Other;
                                Referral.Tracking_Referral_BCHT_Lesson_Share();
                                break;

                            case SHARE_SOURCE.LIVECLASS:
                                Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Other;
                                Referral.Tracking_Referral_LiveClass_Share();
                                break;

                            case SHARE_SOURCE.STICKER:
                                Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Other;
                                Referral.Tracking_Referral_Sticker_Share();
                                break;

                            case SHARE_SOURCE.VIDEO_CALL:
                                Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Other;
                                Referral.Tracking_Referral_JalnenixCall_Share();
                                break;
                        }

                        Referral.sourceAll = SOURCE_REFERRAL_ALL.Other;
                        Referral.Tracking_Referral_All_Share();
                    }
                }

                // As in the Unknown and NotShared branches, both Referral flags are cleared before
                // the pop-up is destroyed.
                if (Referral.sourceShare == SHARE_SOURCE.BCHT && Define.isiOS())
                {

                    Referral.isStartingShare = false;
                    Referral.isOpenListAndroidNow = false;
                    Destroy(this.gameObject);

                }
                return;
            }else if(result == NativeShare.ShareResult.NotShared){

                if (Referral.sourceShare == SHARE_SOURCE.BCHT && Define.isiOS())
                {
                    Referral.isStartingShare = false;
                    Referral.isOpenListAndroidNow = false;
                    Destroy(this.gameObject);

                }
                return;
            }
            // Reached for any result outside the three handled values, with no effect.
            return;
        }



        /// <summary>
        /// Handles a pick from a platform button. It logs the overall share by substring of the
        /// name, then the per-source share by exact name, and opens a share aimed at the value
        /// Referral.getValueTarget gives for that name. No callback is set, so ShareNativeCallBack
        /// does not run for these shares.
        /// </summary>
        public void StartShare(string _nameSocial)
        {
            Referral.textShare = getTextShare();
            // Stops the delayed OnShareNow, so the generic sheet does not open after a targeted
            // share.
            isBockShareNow = true;

            btnShare?.SetActive(true);

            // Source BCHT is treated as the lesson source, as in the PlayerPrefs write in
            // ShareNativeCallBack. The lesson is marked as shared on the tap, before the share
            // finishes.
            if (Referral.sourceShare == SHARE_SOURCE.BCHT)
            {
                PlayerPrefs.SetString(Referral.KEY_SAVE_SHARE_LESSON, DataInfo.YES);
            }

            
            // Checked by substring in this order. A name that contains none of the four is logged
            // as Other.
            if (_nameSocial.Contains("facebook"))
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Facebook;
                Referral.Tracking_Referral_All_Share();
            }
            else if (_nameSocial.Contains("messenger"))
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Messenger;
                Referral.Tracking_Referral_All_Share();
            }
            else if (_nameSocial.Contains("instagram"))
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Instagram;
                Referral.Tracking_Referral_All_Share();
            }
            else if (_nameSocial.Contains("zalo"))
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.Click_Zalo;
                Referral.Tracking_Referral_All_Share();
            }
            else
            {
                Referral.sourceAll = SOURCE_REFERRAL_ALL.Other;
                Referral.Tracking_Referral_All_Share();
            }




            if (Referral.sourceShare == SHARE_SOURCE.BCHT)
            {


                // The exact-name switch sets the source field that the tracking call after it
                // reads.
                switch (_nameSocial)
                {
                    case "facebook":
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Facebook;
                        break;

                    case "messenger":
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Messenger;
                        break;

                    case "instagram":
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Instagram;
                        break;

                    case "zalo":
                        Referral.sourceLesson = SOURCE_BCHT_LESSON.Click_Zalo;
                        break;
                }

                Referral.Tracking_Referral_BCHT_Lesson_Share();

                // textShare was rebuilt at the top of this method, so the link is appended only
                // once.
                Referral.textShare += "\n" + Referral.urlShare;
                new NativeShare()
                        .SetText(Referral.textShare)
                        .AddTarget(Referral.getValueTarget(_nameSocial))
                        .Share();
            }
            else if (Referral.sourceShare == SHARE_SOURCE.LIVECLASS)
            {


                switch (_nameSocial)
                {
                    case "facebook":
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Facebook;
                        break;

                    case "messenger":
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Messenger;
                        break;

                    case "instagram":
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Instagram;
                        break;

                    case "zalo":
                        Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.Click_Zalo;
                        break;
                }

                Referral.Tracking_Referral_LiveClass_Share();

                new NativeShare()
                           .AddFile(Referral.filePath)
                           .SetText(Referral.textShare)
                           .AddTarget(Referral.getValueTarget(_nameSocial))
                           .Share();

            }
            else if (Referral.sourceShare == SHARE_SOURCE.STICKER)
            {

                switch (_nameSocial)
                {
                    case "facebook":
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Facebook;
                        break;

                    case "messenger":
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Messenger;
                        break;

                    case "instagram":
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Instagram;
                        break;

                    case "zalo":
                        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Click_Zalo;
                        break;
                }

                Referral.Tracking_Referral_Sticker_Share();


                new NativeShare()
                           .AddFile(Referral.filePath)
                           .SetText(Referral.textShare)
                           .AddTarget(Referral.getValueTarget(_nameSocial))
                           .Share();

            }else if(Referral.sourceShare == SHARE_SOURCE.VIDEO_CALL){

                switch (_nameSocial)
                {
                    case "facebook":
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Facebook;
                        break;

                    case "messenger":
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Messenger;
                        break;

                    case "instagram":
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Instagram;
                        break;

                    case "zalo":
                        Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.Click_Zalo;
                        break;
                }

                Referral.Tracking_Referral_JalnenixCall_Share();


                new NativeShare()
                           .AddFile(Referral.filePath)
                           .SetText(Referral.textShare)
                           .AddTarget(Referral.getValueTarget(_nameSocial))
                           .Share();

            }


            // On the direct list path the whole Referral state is reset and the pop-up destroyed.
            // Otherwise only the list closes and the pop-up stays.
            if (Referral.isOpenListAndroidNow)
            {
                Referral.Reset();
                Destroy(this.gameObject);
            }
            else
            {
                panelShareListAndroid.SetActive(false);
            }

            


        }


        /// <summary>
        /// Opens the untargeted system share sheet with ShareNativeCallBack attached. It uses the
        /// same text and file rules as the non-Android branch of OnShareNow, but logs no overall
        /// view event. On the direct list path it clears the flag and destroys the pop-up right
        /// after starting the share.
        /// </summary>
        public void OnSeeMore()
        {
            Referral.textShare = getTextShare();

            switch (Referral.sourceShare)
            {
                case SHARE_SOURCE.BCHT:
                    Referral.sourceLesson = SOURCE_BCHT_LESSON.View_OptionShare_BCHT_Lesson;
                    Referral.Tracking_Referral_BCHT_Lesson_View();


                    Referral.textShare += "\n" + Referral.urlShare;
                    new NativeShare()
                                .SetText(Referral.textShare)
                                .SetCallback(ShareNativeCallBack)
                                .Share();

                    break;

                case SHARE_SOURCE.STICKER:
                    Referral.sourceSticker = SOURCE_REFERRAL_STICKER.View_OptionShare_Sticker_Details;
                    Referral.Tracking_Referral_Sticker_View();

                    new NativeShare()
                            .AddFile(Referral.filePath)
                            .SetText(Referral.textShare)
                            .SetCallback(ShareNativeCallBack)
                            .Share();



                    break;

                case SHARE_SOURCE.LIVECLASS:
                    Referral.sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.View_OptionShare_LiveClass;
                    Referral.Tracking_Referral_LiveClass_View();

                    new NativeShare()
                            .AddFile(Referral.filePath)
                            .SetText(Referral.textShare)
                            .SetCallback(ShareNativeCallBack)
                            .Share();


                    break;

                case SHARE_SOURCE.VIDEO_CALL:
                     Referral.sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.View_OptionShare_JalnenixCall;
                     Referral.Tracking_Referral_JalnenixCall_View();

                     new NativeShare()
                            .AddFile(Referral.filePath)
                            .SetText(Referral.textShare)
                            .SetCallback(ShareNativeCallBack)
                            .Share();
                        break;

            }

            // Destroy takes effect at the end of the frame, after the share call above has been
            // made.
            if(Referral.isOpenListAndroidNow){
                Referral.isOpenListAndroidNow = false;
                Destroy(this.gameObject);
            }

        }


        /// <summary>
        /// Dismisses the pop-up without sharing. It cancels the pending delayed share, notifies the
        /// registered listener, resets Referral state and frees its memory, then only deactivates
        /// the object so a later enable shows it again.
        /// </summary>
        public void OnSeeLater()
        {
            this.CancelInvoke("OnShareDelay");

            onClickLaterCallBack?.Invoke(true);

            Referral.isStartingShare = false;
            Referral.Reset();
            Referral.ReleaseMemory();
            this.gameObject.SetActive(false);

        }


        /// <summary>
        /// Closes the platform list. Setting the block first keeps the delayed share from reopening
        /// it. The pop-up is destroyed only on the direct list path, where its main content was
        /// hidden.
        /// </summary>
        public void OnClosePanelList()
        {
            isBockShareNow = true;
            btnShare?.SetActive(true);
            if (Referral.isOpenListAndroidNow)
            {
                this.CancelInvoke("OnShareDelay");
                Referral.isOpenListAndroidNow = false;
                Destroy(this.gameObject);
            }
            else
            {
                Referral.isOpenListAndroidNow = false;
                panelShareListAndroid.SetActive(false);
            }
        }


        /// <summary>
        /// Builds the share text for the current platform. On Android the entries are joined with a
        /// newline between each pair and none at the end: A, B, C give A, newline, B, newline, C,
        /// and an empty list gives an empty string. The iOS check runs second and uses only the
        /// first iOS entry; on any other platform the result is empty.
        /// </summary>
        private string getTextShare()
        {
            string text = string.Empty;


            if (Define.isAndroid())
            {
                for (int i = 0; i < textShares.Count; i++)
                {
                    if (i < textShares.Count - 1)
                    {
                        text += textShares[i] + "\n";
                    }
                    else
                    {
                        text += textShares[i];
                    }
                }

            }

            if (Define.isiOS())
            {
                text = textSharesiOS[0];
            }



            return text;
        }


    }





}
