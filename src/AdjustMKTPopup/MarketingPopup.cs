/*
 * Loads the marketing popup for a popup type from a server-provided list. Its background,
 * close-button image and voice clip are cached under a folder per type and per date in persistent
 * storage. When the feature flag is off, the list is null, the type is not listed or it has no
 * background URL, a default sprite and clip are shown instead. FetchDataPopup shows loading,
 * clears folders from other dates, then awaits the voice, close and background downloads in that
 * order. The background callback ends loading, shows guiding and plays the voice if one was set.
 * The shared loading and guiding objects are toggled only through ShowLoading and ShowGuiding.
 */
using System;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using AdjustMKTPopup;
using UnityEngine.Serialization;

namespace AdjustMKTPopup
{
    /// <summary>
    /// Serializable data holder with string fields for a popup's type, background and close images,
    /// voice and date.
    /// </summary>
    [Serializable]
    public class MarketingPopupInfo
    {
        public string type;
        public string imgBackground;
        public string imgClose;
        public string voice;
        public string dateTime;
    }

    public class MarketingPopup : MonoBehaviour
    {
        public Image imgBackground;
        public Image imgClose;
        public Sprite spriteDefault;
        public GameObject guiding;
        public GameObject loading;
        public AudioSource audioSource;
        public AudioClip clipDefault;
        
        /// <summary>
        /// The imgClose and audioSource parameters hide the fields of the same names, so inside
        /// this method those names mean the arguments. As UniTaskVoid, callers fire it without
        /// awaiting.
        /// </summary>
        public virtual async UniTaskVoid FetchDataPopup(string typePopup, Image imageBackground, Image imgClose, AudioSource audioSource, Transform transLoading)
        { 
            if (DataManager.Instance.jalnenixConfigAPI.isUsingAdjustPopupMKT)
            {
                if(APIRequest.instance.popupMKTList == null) 
                {
                    ShowDefault(); 
                    return;
                }
                // Takes the first list entry whose type equals typePopup; a null result falls
                // through to ShowDefault.
                IxtaNix.PopupInfo marketingPopupInfo = APIRequest.instance.popupMKTList.popupList.Find(x => x.type.Equals(typePopup));
                if (marketingPopupInfo != null)
                {
                    ShowLoading(true);
                    
                    DateTime dateTime = new DateTime();
                    // An empty date_time uses the current local date, so the cache folder then
                    // follows the device date.
                    if(string.IsNullOrEmpty(marketingPopupInfo.date_time))
                        dateTime = DateTime.Now.ToLocalTime();
                    else
                        dateTime = Define.ConvertStringtoDateTime(marketingPopupInfo.date_time);
                    // Month and day are not zero-padded, so the folder name has as many digits as
                    // each value needs.
                    string dateTimeFolder = $"{dateTime.Year}_{dateTime.Month}_{dateTime.Day}";
                    
                    // remove folder cũ
                    var folderTarget = $"{Application.persistentDataPath}/MKTPopup/{typePopup}";
                    var folderTarget1 = $"{folderTarget}/{dateTimeFolder}" ;
                    // Only when the type folder exists and the target date folder does not, every
                    // subfolder of the type folder is deleted with its contents, followed by a
                    // one-second wait. If the date folder already exists, nothing is removed.
                    if (Directory.Exists(folderTarget))
                    {
                        if (!Directory.Exists(folderTarget1))
                        {
                            var directoryInfo = new DirectoryInfo(folderTarget);
                            foreach (var directory in directoryInfo.GetDirectories()) {
                                directory.Delete(true);
                            }
                            await UniTask.Delay(1000);
                        }
                    }
                    

                    // download voice
                    var pathAudio =
                        $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/voice";
                    // The voice is awaited before the background so that audioSource.clip is
                    // already set when the background success callback checks it. A failed voice
                    // download leaves the clip unchanged.
                    if (!string.IsNullOrEmpty(marketingPopupInfo.url_voice))
                    {
                        await JalnenixTask.TaskDownloadAudioClip(marketingPopupInfo.url_voice, pathAudio, true,
                            new Action<AudioClip>((audioClip) =>
                            {
                                if (audioSource)
                                {
                                    audioSource.clip = audioClip;
                                }
                            }),
                            new Action(() =>
                            {
                                // download thất bại thì thôi
                            }));
                    }

                    // download close
                    var pathImgClose =
                        $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/close.png";
                    // On failure of the close image only loading is hidden; the close image keeps
                    // its current sprite.
                    if (!string.IsNullOrEmpty(marketingPopupInfo.url_btn_close))
                    {
                        await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_btn_close, pathImgClose, true,
                            new Action<Sprite>((sprite) =>
                            {
                                if (imgClose)
                                {
                                    imgClose.sprite = sprite;
                                }
                            }),
                            new Action(() =>
                            {
                                ShowLoading(false);
                            }));
                    }

                    // download img
                    string pathImgBackground =
                        $"{Application.persistentDataPath}/MKTPopup/{typePopup}/{dateTimeFolder}/background.png";
                    // Success sets the argument image, ends loading, shows guiding and plays the
                    // voice only if a clip exists. If that image is already destroyed, none of
                    // these run and loading stays shown. Failure sets the component's own
                    // imgBackground field to spriteDefault and plays clipDefault.
                    if (!string.IsNullOrEmpty(marketingPopupInfo.url_background))
                    {
                        await JalnenixTask.TaskDownloadImage(marketingPopupInfo.url_background, pathImgBackground, true,
                            new Action<Sprite>((sprite) =>
                            {
                                if (imageBackground)
                                {
                                    imageBackground.sprite = sprite;
                                    ShowLoading(false);
                                    ShowGuiding(true);
                                    if (audioSource)
                                    {
                                        if (audioSource.clip == null)
                                        {
                                            return;
                                        }
                                        audioSource.Play(); 
                                    }
                                }
                            }),
                            new Action(() =>
                            {
                                imgBackground.sprite = spriteDefault;
                                ShowLoading(false);
                                ShowGuiding(true);
                                if (audioSource)
                                {
                                    audioSource.clip = clipDefault;
                                    audioSource.Play();
                                }
                            }));
                    }
                    else
                    {
                        // Without a background URL the default is shown even if the voice and
                        // close image were downloaded above.
                        ShowDefault();
                    }
                }
                else
                {
                    ShowDefault();
                }
            }
            else
            {
                ShowDefault();
            }
        }

        /// <summary>
        /// Uses the component's fields, not FetchDataPopup's arguments; the background is replaced
        /// only when spriteDefault is assigned.
        /// </summary>
        public void ShowDefault()
        {
            ShowGuiding(true);
            ShowLoading(false);
            if (spriteDefault)
                imgBackground.sprite = spriteDefault;
            PlayClipDefault();
        }
        
        private void ShowLoading(bool isActive)
        {
            if (loading != null)
                loading.SetActive(isActive);
        }
        
        private void ShowGuiding(bool isActive)
        {
            // When all four conditions hold, guiding is hidden whatever isActive asks for.
            if (NonVipInstall.isNone() && !Define.isUserVip() && APIRequest.instance.profileUser.is_new_class_version_over_2025 && NonVipInstall.IsRegisteredMHBL())
            {
                if (guiding != null)
                {
                    guiding.SetActive(false);
                }
                return;
            }
            if (guiding != null)
            {
                guiding.SetActive(isActive);
            }
        }

        /// <summary>
        /// Plays only when both the audio source and the default clip are assigned.
        /// </summary>
        public virtual void PlayClipDefault()
        {
            if (audioSource != null && clipDefault != null)
            { 
                audioSource.clip = clipDefault;
                audioSource.Play();
            }
        }
    }
}
