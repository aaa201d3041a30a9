/*
 * Downloads a date-stamped popup video and a set of feedback images described by JSON config
 * strings stored on SpinGift, and caches them under Application.persistentDataPath.
 * StartDownloadTotal runs both steps. Each step deserializes its config into DataRoot and builds a
 * folder named after the config date. Only when that folder is missing, or for the video when the
 * last attempt was marked FAILED, does it delete every existing subfolder and start
 * fire-and-forget downloads. Results go back through SpinGift's static stateDownload, stateVideo,
 * VIDEO_PATH and FEEDBACK_PATH.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Spin
{
    [Serializable]
    public class DataURL
    {
        public string url;
    }


    [Serializable]
    public class DataURLTotal
    {
        public System.Collections.Generic.List<DataURL> items;
    }


    [Serializable]
    public class DataConfig
    {
        public string date;
        public DataURLTotal dataTotal;
    }


    /// <summary>
    /// Root of the config JSON, shaped as {"data":{"date":…,"dataTotal":{"items":[{"url":…}]}}}.
    /// The date names the cache folder and items lists the download URLs.
    /// </summary>
    [Serializable]
    public class DataRoot
    {
        public DataConfig data;
    }

    public class PopupVideoDownloadForce : MonoBehaviour
    {
        /// <summary>
        /// Parsed configs are kept in fields because DownloadVideo reads rootVideo again after
        /// StartDownloadVideo has returned.
        /// </summary>
        DataRoot rootVideo;
        DataRoot rootFeedback;

        public void StartDownloadTotal()
        {
            StartDownloadVideo();
            StartDownloadFeedBack();
        }

        void StartDownloadVideo()
        {
            // Nothing is fetched until ReadConfigCMS has stored a non-empty config and the free
            // trial lesson is complete.
            if (string.IsNullOrEmpty(SpinGift.POPUP_LIMIT_CONFIG_VIDEO)
                || false == Define.isCompleteFreeTrialLesson())
            {
                return;
            }

            //deserialize data có ngày tháng
            rootVideo = JsonConvert.DeserializeObject<DataRoot>(SpinGift.POPUP_LIMIT_CONFIG_VIDEO);

            //tạo đường dẫn thư mục và file
            string directoryPath = $"{Application.persistentDataPath}/{SpinGift.VIDEO_FOLDER}/{rootVideo.data.date}";
            string directoryFolder = $"{Application.persistentDataPath}/{SpinGift.VIDEO_FOLDER}";
            // VIDEO_PATH is set before the existence check, so a video cached by an earlier run is
            // used without downloading it again.
            SpinGift.VIDEO_PATH = $"{directoryPath}/video.mp4";
            // A refetch happens when today's date folder is absent, or when the folder exists but
            // the last attempt set FAILED.
            if (false == Directory.Exists(directoryPath) || SpinGift.stateVideo == STATE_VIDEO.FAILED)//kiểm tra thư mục với ngày tháng đó!
            {
                //xóa tất cả cái folder có trước khi tải
                try
                {
                    // All subfolders are removed, not only older dates. Any exception, such as
                    // GetDirectories on a root folder that doesn't exist yet, is swallowed, so the
                    // download still starts.
                    DirectoryInfo directory = new DirectoryInfo(directoryFolder);
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        DeleteDirectory(subDirectory.FullName, true);
                    }
                }
                catch (Exception ex)
                {
                }

                // The state is set before the fire-and-forget call, so readers see an in-progress
                // download at once.
                SpinGift.stateDownload = STATE_DOWNLOAD.DOWNLOADING;
                DownloadVideo().Forget();
            }
        }

        void StartDownloadFeedBack()
        {
            if (string.IsNullOrEmpty(SpinGift.POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK)
                               || false == Define.isCompleteFreeTrialLesson())
            {
                return;
            }

            //deserialize data có ngày tháng
            rootFeedback = JsonConvert.DeserializeObject<DataRoot>(SpinGift.POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK);

            //tạo đường dẫn thư mục và file
            string directoryPath = $"{Application.persistentDataPath}/{SpinGift.FEEDBACK_FOLDER}/{rootFeedback.data.date}";
            string directoryFolder = $"{Application.persistentDataPath}/{SpinGift.FEEDBACK_FOLDER}";
            // FEEDBACK_PATH points to the date folder, not to a file, and the images inside it are
            // named by getNameImageFeedBack.
            SpinGift.FEEDBACK_PATH = $"{Application.persistentDataPath}/{SpinGift.FEEDBACK_FOLDER}/{rootFeedback.data.date}";
            // Only the existence of the folder decides whether to refetch, because the image
            // downloads report no state back.
            if (false == Directory.Exists(directoryPath))//kiểm tra thư mục với ngày tháng đó!
            {
                //xóa tất cả cái folder có trước khi tải
                try
                {
                    DirectoryInfo directory = new DirectoryInfo(directoryFolder);
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        DeleteDirectory(subDirectory.FullName, true);
                    }
                }
                catch (Exception ex)
                {
                }

                // Item i is saved as Feedback_{i+1}.png. For example, three items give Feedback_1,
                // Feedback_2 and Feedback_3, which start after delays of 1 s, 2 s and 3 s.
                for (int i = 0; i < rootFeedback.data.dataTotal.items.Count; i++)
                {
                    string path = $"{Application.persistentDataPath}/{SpinGift.FEEDBACK_FOLDER}/{rootFeedback.data.date}/{getNameImageFeedBack(rootFeedback.data.dataTotal.items[i].url, i + 1)}";
                    DownloadImage(rootFeedback.data.dataTotal.items[i].url, path, i + 1).Forget();
                }
            }
        }

        /// <summary>
        /// The name depends only on the 1-based index, so index 2 gives Feedback_2.png.
        /// </summary>
        string getNameImageFeedBack(string url, int index)
        {
            return $"Feedback_{index}.png";
        }

        /// <summary>
        /// Deletes the folder recursively. When checkDirectiryExist is true, a missing folder
        /// throws SystemException. The callers' catch blocks absorb it, which also ends their
        /// deletion loop early.
        /// </summary>
        void DeleteDirectory(string directoryName, bool checkDirectiryExist)
        {
            // Check whether Directory (Folder) exists.
            if (Directory.Exists(directoryName))
            {
                // If Directory (Folder) exists Delete it
                Directory.Delete(directoryName, true);
            }
            else
            {
                if (checkDirectiryExist)
                { //if directory not exist
                    throw new SystemException("Directory you want to delete is not exist");
                }
            }
        }

        public virtual async UniTaskVoid DownloadVideo()
        {
            // Only the first item's URL is downloaded, so the video config needs at least one
            // item.
            string url = rootVideo.data.dataTotal.items[0].url;
            // This is the same file path that StartDownloadVideo already assigned to VIDEO_PATH.
            string path = $"{Application.persistentDataPath}/{SpinGift.VIDEO_FOLDER}/{rootVideo.data.date}/video.mp4";

            await JalnenixTask.TaskDownloadVideo(url, path,
                () =>
                {
                    SpinGift.VIDEO_PATH = path;
                    SpinGift.stateDownload = STATE_DOWNLOAD.SUCCESS;
                },
                () =>
                {
                    // A failed download is not marked SUCCESS: the state stays DOWNLOADING, so the
                    // popup shows its default art, and the video is marked FAILED, so the next
                    // StartDownloadVideo fetches it again.
                    SpinGift.stateDownload = STATE_DOWNLOAD.DOWNLOADING;
                    SpinGift.stateVideo = STATE_VIDEO.FAILED;
                });

        }

        public virtual async UniTaskVoid DownloadImage(string url, string path, int index)
        {
            // Requests are staggered by index, so item n waits n seconds before it starts.
            await UniTask.Delay(1000 * index);
            // Both callbacks are empty, so nothing here records whether an image arrived.
            await JalnenixTask.TaskDownloadImage(url, path, true,
            (sp) =>
            {
            },
            () =>
            {

            });
        }
    }
}
