/*
 * When Define.isBabilaEnglish() holds, plays the home scene's intro, then loads the user profile
 * before revealing the home panel. The coroutine hides the panel, flies the bird in and out,
 * switches to landscape, shows the background and second loader, and starts HomeManager's category
 * and user checks. The profile request then reports to CallbackApiProfileUser. Success fills the
 * learned-word count, starts the sticker, level and notify loads, runs a one-time config and
 * download setup, and triggers the bonus, theme and referral steps; failure shows the notice
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Firebase.Analytics;
using ZalleBex;
using ReferralSocial;
using Spin;

public class Loadding : MonoBehaviour
{
    public GameObject PanelHome;
    public HomeBonus homeBonus;

    void Start()
    {
        StartLoadding();
    }

    void StartLoadding()
    {
        if (Define.isBabilaEnglish())
            StartCoroutine(EnglishLoaddingTime());
    }

    IEnumerator EnglishLoaddingTime()
    {
        // Without HomeManager or the home panel, the intro stops here and the profile is never
        // requested.
        if (HomeManager.instance == null)
        {
            yield break;
        }

        if(PanelHome == null)
        {
            yield break;
        }

        PanelHome.SetActive(false);


        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            // In portrait, the first canvas scaler matches height.
            FullScreen.instance.scalers[0].matchWidthOrHeight = 1;
        }

        HomeManager.instance.BGRepeat.SetActive(false);
        HomeManager.instance.Bird.SetActive(true);

        HomeManager.instance.Bird.transform.position = HomeManager.instance.PointCheckBot.position;
        // A zero duration snaps the rotation at once, before the 0.65 s move.
        HomeManager.instance.Bird.transform.DOLocalRotate(Vector3.zero, 0, RotateMode.Fast);
        HomeManager.instance.Bird.transform.DOLocalMove(Vector3.zero, 0.65f);
        yield return new WaitForSeconds(0.75f);

        HomeManager.instance.Bird.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f, RotateMode.Fast).OnComplete(() =>
        {
            HomeManager.instance.Bird.transform.DOLocalMove(HomeManager.instance.PointCheckRight.localPosition, 0.35f);
        });
        // The bird is hidden at 0.5 s, about 0.05 s before its 0.2 s turn and 0.35 s exit would
        // both finish.
        yield return new WaitForSeconds(0.5f);
        HomeManager.instance.Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);

        FullScreen.instance.ShowLandScapeLeft(true);
        yield return new WaitForSeconds(0.6f);
        HomeManager.instance.BGRepeat.SetActive(true);
        HomeManager.instance.Loadding2.SetActive(true);
        HomeManager.instance.GetCategoryAutomatic();

        HomeManager.instance.CheckUserInfomationExist();

        StartCoroutine(APIRequest.instance.ApiProfileUser((callback) =>
        {
            CallbackApiProfileUser(callback);
        }));

    }

    public void CallbackApiProfileUser(bool callback)
    {

        if (callback)
        {
            PanelHome.SetActive(true);

            if (APIRequest.instance.profileUser.data != null)
            {
                // Level infos are keyed by the level id as a string. With data but no entry for
                // this level, totalWordLearned keeps its previous value.
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
                {
                    HomeManager.instance.totalWordLearned = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].totalWordLearned;
                }

            }
            else
            {
                HomeManager.instance.totalWordLearned = 0;
            }


            HomeManager.instance.CallApiListStickerTopic(HomeManager.instance.CallbackListStickerTopic);

            HomeManager.instance.CheckStatusLevelCurrent();

            HomeManager.instance.CallApiListLevel(HomeManager.instance.CallbackListLevel);

            HomeManager.instance.ActionNotify();

            // Setting the flag first means later successful callbacks skip the remote config,
            // flash-sale tracking and forced downloads.
            if (!DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly)
            {
                DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly = true;
                DataManager.Instance.GetValueRemoteMHBL3FlashSale();
                DataManager.Instance.GetRemoteConfigJalnenix();

                FlashSale.Tracking_FlashSale_UserLogin_NotDoneForm3();

                if (MHBLJalnenixPro.isON())
                    MHBLJalnenixPro.ReadConfigCMS();

                DataManager.Instance.GetComponent<MHBLDownloadForce>()?.InitData();

                DataManager.Instance.GetComponent<PopupVideoDownloadForce>()?.StartDownloadTotal();
            }


            if (homeBonus)
            {
                homeBonus.ShowBonus();
            }

            PanelUnitIconsController.instance.ShowTheme();

            Referral.CheckConfigWithVipUser();
        }
        else
        {
            HomeManager.instance.CheckShowPopupPanelThongBao(false);
        }
    }
}
