/*
 * Downloads content for a lesson in the background when the HOME_START_DOWNLOAD_BACKGROUND event
 * fires with that lesson's id. StartDownload starts a coroutine that asks APIRequest for the
 * lesson's part list. The callback takes the first entry of
 * LessonAndPartIdentity.partIdentityNgam, fetches that part's game list and hands the work to a
 * new DataGameMapper. Its download errors go to analytics and to the server log API. Each stage is
 * started without being awaited, so nothing here waits for the download to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace IxtaNix
{
    public class DownloadBackground : MonoBehaviour
    {
        private void Start()
        {
            // The event parameter is cast to int, so it must be a boxed int lesson id; any other
            // type throws InvalidCastException.
            EventDispatcherExtension.RegisterListener(this, EventID.HOME_START_DOWNLOAD_BACKGROUND, (param) => {
                StartDownload((int)param);
            });
        }

        public void StartDownload(int _lessonId)
        {
            StartCoroutine(DownloadNgamFromLessionId(_lessonId));
        }

        #region Ngam
        public IEnumerator DownloadNgamFromLessionId(int lessionId)
        {
            CallApiListPartNextLession(lessionId, callbackDownloadNext);
            yield return null;
        }

        public void CallApiListPartNextLession(int idLesson, System.Action<int, bool> callback)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);

            StartCoroutine(APIRequest.instance.ApiGetListPartNgam(idLesson, callback));
        }

        private void callbackDownloadNext(int idLesson, bool callack)
        {
            // When the callback reports failure, or the part list is empty, nothing is downloaded.
            if (callack)
            {
                if (LessonAndPartIdentity.partIdentityNgam.Count > 0)
                {
                    // Only the first part identity is queued, even when the list holds more.
                    int partId = LessonAndPartIdentity.partIdentityNgam[0].partIdentity;
                    List<int> lstId = new List<int>();
                    lstId.Add(partId);
                    bool forCurrentLevel = false;

                    StartCoroutine(DownloadNgam(idLesson, lstId, forCurrentLevel));
                }

            }
        }

        public IEnumerator DownloadNgam(int idLession, List<int> lstIdPart, bool downForCurrentLevel)
        {
            downloadNgamGameByPartId(idLession, lstIdPart, downForCurrentLevel).Forget();
            yield return null;
        }

        public async UniTaskVoid downloadNgamGameByPartId(int idLession, List<int> lstId, bool downForCurrentLevel)
        {
            foreach (int partId in lstId)
            {
                // A part is handed to a DataGameMapper only when fetching its game list returns
                // true; a false result skips that part.
                bool vl = await APIRequest.instance.TaskGetListGameNgam(partId);
                if (vl)
                {
                    DataGameMapper dataGameMapper = new DataGameMapper();
                    dataGameMapper.AddInstance(dataGameMapper);
                    dataGameMapper.RegisterDownloadError(OnDownloadError);
                    dataGameMapper.StartNewDataNgam(idLession, partId, downForCurrentLevel, false).Forget();
                }
            }
        }

        /// <summary>
        /// Reports each failed file to analytics and to the server, using the user and device ids
        /// from jalnenixKeyProfile.
        /// </summary>
        private void OnDownloadError(string content, int code, string errorString)
        {
            UsingFirebaseAnalytic.instance.DowloadFileError(content, code, errorString);
            StartCoroutine(APIRequest.instance.ApiSaveLogDownloadError(DataManager.Instance.jalnenixKeyProfile.userId,
                DataManager.Instance.jalnenixKeyProfile.deviceId, content, errorString));
        }

        #endregion Ngam
    }
}
