/*
 * Runs one voice-recording round for a question. InitDataVoiceKid stores the button, question and
 * game id. StartRecording points the button at the stop handler and starts the microphone, and the
 * stop handler sends the clip off asynchronously. The result, or null on failure, returns through
 * HandlerScoreVoidKidsAPI, which clears the clip and forwards the result to CallBackResponse.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System;

namespace VoiceKids
{
    public class VoiceKidsAttribute
    {
        /// <summary>
        /// IsRecording is what limits stopping to once per recording.
        /// </summary>
        private bool mIsRecording;
        public bool IsRecording
        {
            get { return mIsRecording; }
            set { mIsRecording = value; }
        }
        AudioClip mAudioClipRecord;

        private string mQuestion = string.Empty;
        private int mGameId = -1;
        private Action<VoiceKidsAPIData> callBackResponse;
        public Action<VoiceKidsAPIData> CallBackResponse { get => callBackResponse; set => callBackResponse = value; }
        public RecordButtonCtrl mRecordBtn;

        public void InitDataVoiceKid(RecordButtonCtrl recordBtn, string question, int gameid)
        {
            mRecordBtn = recordBtn;
            mQuestion = question;
            mGameId = gameid;
        }

        public virtual void StartRecording(int lengthSec = 7)
        {
            Debug.Log(string.Format("StartRecording mGameId: {0}", mGameId));
            if (mRecordBtn)
            {
                Button RecordButton = mRecordBtn.GetComponentInChildren<Button>();
                if (RecordButton)
                {
                    Debug.Log("Setup event Btn Record");
                    RecordButton.interactable = true;
                    // Listeners are cleared first, so a repeated start leaves a single stop
                    // handler on the button.
                    RecordButton.onClick.RemoveAllListeners();
                    RecordButton.onClick.AddListener(() => OnBtnStopRecordCick());
                }
                else
                {
                    Debug.Log("Btn Record is Null");
                }
            }
            // The clip is filled through ref, so mAudioClipRecord holds the live recording.
            VoiceKidsDataHelper.StartRecord(ref mAudioClipRecord, lengthSec);
            IsRecording = true;
        }

        public virtual void OnBtnStopRecordCick()
        {
            Debug.Log(string.Format("StopRecord isRecording = {0}",IsRecording));
            // Returning when not recording keeps a second click from sending the same clip twice.
            if (!IsRecording)
                return;
            // The flag is cleared before the async work starts, so clicks arriving during upload
            // are ignored.
            IsRecording = false;
            if (mRecordBtn)
                mRecordBtn.StopRecording();
            // This is fire-and-forget: the method returns at once, and HandlerScoreVoidKidsAPI
            // runs when scoring finishes.
            VoiceKidsDataHelper.StopRecord(mAudioClipRecord, mQuestion, mGameId, HandlerScoreVoidKidsAPI).Forget();
        }

        protected virtual void HandlerScoreVoidKidsAPI(VoiceKidsAPIData voiceKidsAPIData)
        {
            mAudioClipRecord = null;
            if (voiceKidsAPIData != null)
                Debug.Log(string.Format("HandlerScoreVoidKidsAPI: {0}", voiceKidsAPIData.total_score));
            // Subscribers receive null when saving or the request failed. Otherwise they receive
            // the parsed reply, whose status they must check.
            CallBackResponse?.Invoke(voiceKidsAPIData);
        }
    }
}
