/*
 * Static helpers behind the voice-scoring flow. They drive the default microphone, save the
 * recording, send the question and user id to the scoring API, and parse the JSON reply. Results
 * are reported either as a saved score or as a tracking event. The async methods are started with
 * Forget, so callers are not blocked and learn the outcome only through the callback, which gets
 * the parsed data or null.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using VoiceKids;

namespace VoiceKids
{
    public class VoiceKidsDataHelper
    {
        public static bool GetConfigIspeakRemoteConfig()
        {
            bool result = false;
            result = true;
            Debug.Log(string.Format("GetConfigIspeakRemoteConfig {0}", result));
            return result;
        }

        public static async UniTaskVoid CreateFile(string question, int gameId, int timeOut = 4,
        Action<VoiceKidsAPIData> callback = null)
        {
            // The request is sent only when FileRecord reports success within timeOut; otherwise
            // the callback is not invoked.
            if (await FileRecord.AfterStartRecord(timeOut))
            {
                SendRequestAPIVoiceKids(question, gameId, callback).Forget();
            }
        }


        public static void StartRecord(ref AudioClip recordedAudio, int lengthSec = 7)
        {
            // Ending first stops any recording already running on the default device (null), so
            // Start begins a fresh clip.
            Microphone.End(null);
            // The clip does not loop and records lengthSec seconds at 16000 Hz, so 7 seconds gives
            // 112000 samples. Recording stops by itself once the clip is full.
            recordedAudio = Microphone.Start(null, false, lengthSec, 16000);
        }

        public static async UniTaskVoid StopRecord(AudioClip recordedAudio, string question, int gameId,
        Action<VoiceKidsAPIData> callback = null)
        {
            try
            {
                // The capture is stopped before the clip is written out under the name sample1.
                Microphone.End(null);
                bool isCreateFile = await SavWav.Save("sample1", recordedAudio);
                if (isCreateFile)
                {
                    SendRequestAPIVoiceKids(question, gameId, callback).Forget();
                }
                else
                {
                    // A failed save reports null, so the caller still hears back.
                    callback?.Invoke(null);
                }
            }
            catch (Exception ex)
            {
                callback?.Invoke(null);
                // The callback gets null first, then the error is rethrown with the original
                // message and stack trace in its text.
                throw new KeyNotFoundException("VoiceKidsDataHelper StopRecord '" + ex.Message + "', StackTrace: '" +
                                               ex.StackTrace + "'.");
            }
        }

        private static async UniTaskVoid SendRequestAPIVoiceKids(string question, int gameId,
        Action<VoiceKidsAPIData> callback = null)
        {
            // The request carries the question text and the current profile's user id.
            string response = await APIRequest.instance.ApiVoiceKidsV2(question, DataManager.Instance.jalnenixKeyProfile.userId);
            try
            {
                // Null values and unknown members in the reply are ignored instead of failing the
                // parse.
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                var competitorInfo = JsonConvert.DeserializeObject<VoiceKidsAPIData>(response, settings);
                // Status 0 is the scored case. Any other value is logged as a tracking event
                // carrying the status code.
                if (competitorInfo.status == 0)
                {
                    // Scores are scaled to whole points: total_score 0.876 becomes 87.6 and rounds
                    // to 88.
                    int point = (int)Math.Round(competitorInfo.total_score * 100f, 0);
                    int point_raw = (int)Math.Round(competitorInfo.total_score_raw * 100f, 0);

                    SendResultLogVoiceKidsAPI(question, gameId.ToString(),
                        string.IsNullOrEmpty(competitorInfo.audio_url) ? "Not a url" : competitorInfo.audio_url, point,
                        point_raw,competitorInfo.id,competitorInfo.result);
                }
                else
                {
                    JalnenixVoiceKidsAvailable(gameId.ToString(), competitorInfo.status.ToString());
                }

                // The parsed object is passed on for both scored and non-zero status replies.
                callback?.Invoke(competitorInfo);
            }
            catch (Exception ex)
            {
                // A parse failure, such as a null or malformed reply, gives the callback null and
                // logs the exception message.
                callback?.Invoke(null);
                JalnenixVoiceKidsAvailable(gameId.ToString(),"VoidKids Exeption: " +ex.Message);
            }
        }

        private static void SendResultLogVoiceKidsAPI(string question, string gameId, string url, int point, int point_raw,string id,object data)
        {
            // Level, lesson and part ids are read from DataManager when the reply arrives, so they
            // describe whichever step is current then.
            string idLevel = DataManager.Instance.getIdLevel().ToString();
            string idLesson = DataManager.Instance.getIdLesson().ToString();
            string idPart = DataManager.Instance.getIdPart().ToString();
            // A null result object is sent as an empty string. The save call is not awaited.
            APIRequest.instance.ApiSaveInfoISpeak(question, url, idLevel, idLesson, idPart, gameId, point, point_raw,id,data?.ToString() ?? string.Empty).Forget();
        }

        /// <summary>
        /// Send Log Voice Kids available 
        /// </summary>
        public static void JalnenixVoiceKidsAvailable(string gameId, string status = "error",bool isUsingVoiceKidsAPI = true)
        {
            // A fresh dictionary is built per call, so the single Add of trigger_event cannot hit
            // a duplicate key.
            Dictionary<string, string> thisDic = new Dictionary<string, string>();
            thisDic["PartId"] = DataManager.Instance.getIdPart().ToString();
            thisDic["StepId"] = gameId;
            thisDic["IsUsingVoiceKidsAPI"] = isUsingVoiceKidsAPI ? "yes" : "no";
            thisDic["status"] = status;
            thisDic.Add("trigger_event", "VoiceKids_API_error_event");
            DataManager.Instance.TrackingForJalnenixServer(thisDic);
        }
        /// <summary>
        /// Send Log Voice Kids Result Point
        /// </summary>
        public static void JalnenixISpeakPoint(string gameId, int point = 0, bool isUsingVoiceKidsAPI = true)
        {
            // This has the same event shape as the availability log but carries Point and a
            // different trigger_event.
            Dictionary<string, string> thisDic = new Dictionary<string, string>();
            thisDic["PartId"] = DataManager.Instance.getIdPart().ToString();
            thisDic["StepId"] = (gameId).ToString();
            thisDic["IsUsingVoiceKidsAPI"] = isUsingVoiceKidsAPI ? "yes" : "no";
            thisDic["Point"] = point.ToString();
            thisDic.Add("trigger_event", "ISpeak_point_event");
            DataManager.Instance.TrackingForJalnenixServer(thisDic);
        }

    }

}
