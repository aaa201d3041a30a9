/*
 * Shows one spoken line in a lesson report with its text, score and divider lines, and plays
 * either the user's recording or a reference recording. Each click handler downloads its clip once
 * with UnityWebRequest, caches it and passes it to the shared static
 * PanelLessonReportL1.actionSpeakOnClick; later clicks reuse the cached clip. For some users
 * L1NewController counts clicks and may open a report panel instead of playing. A missing or
 * failed user recording shows an alert image and sends null to the shared action.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using System;

namespace L1
{
    public class SpeakReportL1 : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI txtContent;
        [SerializeField]
        TextMeshProUGUI txtPoint;
        [SerializeField]
        GameObject lineTop;
        [SerializeField]
        GameObject lineBottom;
        [SerializeField]
        GameObject voiceUser;
        [SerializeField]
        GameObject speakAlert;
        [SerializeField]
        Image imgSpeakAlert;
        [SerializeField]
        Sprite spError;
        [SerializeField]
        Sprite spNotAvailable;

        /// <summary>
        /// Filled after the first successful download; null means the clip still has to be fetched.
        /// </summary>
        private AudioClip audioClipUser;
        private AudioClip audioClipDefault;

        public string urlUser = string.Empty;
        public string urlDefault = string.Empty;
        /// <summary>
        /// Set by each click handler before any download; LoadAudioClip reads it to pick which
        /// cache to fill.
        /// </summary>
        public TYPE_SPEAK_AUDIO typeAudio = TYPE_SPEAK_AUDIO.NONE;

        public void SetContent(string _content)
        {
            if (!txtContent) return;
            txtContent.text = _content;
        }

        public void SetPoint(string _point)
        {
            if (!txtPoint) return;
            txtPoint.text = _point;
        }

        public void SetLineTop(bool _isActive)
        {
            if (!lineTop) return;
            lineTop.SetActive(_isActive);
        }

        public void SetLineBottom(bool _isActive)
        {
            if (!lineBottom) return;
            lineBottom.SetActive(_isActive);
        }

        public void SetURLAudio(string _urlUser, string _urlDefault)
        {
            this.urlUser = _urlUser;
            this.urlDefault = _urlDefault;
        }

        // button on click speak
        public void RegisterAction(Action<AudioClip> actionClick)
        {
            // Stored in a static field, so the last row to register replaces the action for every
            // row.
            PanelLessonReportL1.actionSpeakOnClick = actionClick;
        }
        
        private void CallbackDownloadAudio(bool isDone, TYPE_SPEAK_AUDIO type)
        {
            if (isDone)
            {
                Debug.Log("download done");
            }
            else
            {
                // Only a failed user download shows the alert; a failed reference download just
                // ends.
                if (type == TYPE_SPEAK_AUDIO.USER)
                {
                    if (speakAlert)
                    {
                        speakAlert.SetActive(true);
                        imgSpeakAlert.sprite = spError;
                        imgSpeakAlert.SetNativeSize();
                        // Null tells the listener there is nothing to play.
                        PanelLessonReportL1.actionSpeakOnClick?.Invoke(null);
                    }
                }
            }
        }

        public void OnClickUSerSpeak()
		{
			this.typeAudio = TYPE_SPEAK_AUDIO.USER;
			if (!string.IsNullOrEmpty(urlUser))
			{
				// With the feature on and the user unregistered, the second click opens the report
				// panel instead of playing; the counter lives on L1NewController, so clicks on
				// every row add up, and later clicks play normally.
				if (NonVipInstall.IS_ON_POPUPREPORTISPEAKL1 && !NonVipInstall.IsRegisteredMHBL())
				{
					L1NewController.instance.numClickSpeakUser++;
					if (L1NewController.instance.numClickSpeakUser == 2)
					{
						L1NewController.instance.CheckShowPanelReportISpeak();
						return;
					}
				}
                if (audioClipUser == null)
                {
                    StartCoroutine(LoadAudioClip(urlUser, CallbackDownloadAudio));
				}
				else
				{
                    PanelLessonReportL1.actionSpeakOnClick?.Invoke(audioClipUser);
				}
			}
			else
			{
                Debug.Log("url user null");
                if (speakAlert)
                {
                    speakAlert.SetActive(true);
                    imgSpeakAlert.sprite = spNotAvailable;
                    imgSpeakAlert.SetNativeSize();
                    PanelLessonReportL1.actionSpeakOnClick?.Invoke(null);
                }
			}
		}

		public void OnClickDefaultSpeak()
        {
			this.typeAudio = TYPE_SPEAK_AUDIO.DEFAULT;
			if (urlDefault != null)
            {
                if (audioClipDefault == null) {
                    if (NonVipInstall.IS_ON_POPUPREPORTISPEAKL1) 
                    {
                        L1NewController.instance.numClickSpeakDefault++;
                        // The counter rises on every uncached click while the feature is on, but
                        // only the first click of an unregistered user opens the panel, and that
                        // click downloads nothing.
                        if (!NonVipInstall.IsRegisteredMHBL() && L1NewController.instance.numClickSpeakDefault == 1)
                        {
                            L1NewController.instance.CheckShowPanelReportISpeak();
                            return;
                        }
                        StartCoroutine(LoadAudioClip(urlDefault, CallbackDownloadAudio));
                    }
                    else
                    {
                        StartCoroutine(LoadAudioClip(urlDefault, CallbackDownloadAudio));
                    }
                } else {
                    PanelLessonReportL1.actionSpeakOnClick?.Invoke(audioClipDefault);
                }
			}
		}

		/// <summary>
		/// Downloads a clip, reports success or failure to callback, then caches the clip and hands
		/// it to the shared action.
		/// </summary>
		private IEnumerator LoadAudioClip(string urlClip, System.Action<bool, TYPE_SPEAK_AUDIO> callback)
        {
            TYPE_SPEAK_AUDIO requestType = typeAudio;
            // Load it with UnityWebRequest
            using UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, urlClip.EndsWith(".mp3") ? AudioType.MPEG : AudioType.WAV);
            // URLs ending in .mp3 are read as MPEG and all others as WAV; the using declaration
            // disposes the request when the coroutine ends.
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                callback?.Invoke(false, requestType);
                yield break;
            }
            // Success is reported before the clip is taken from the download handler.
            callback?.Invoke(true, requestType);

            // The clip is stored by the type that was current when the request started.
            if (requestType == TYPE_SPEAK_AUDIO.USER)
            {
                audioClipUser = DownloadHandlerAudioClip.GetContent(www);
                if (PanelLessonReportL1.actionSpeakOnClick != null) PanelLessonReportL1.actionSpeakOnClick.Invoke(audioClipUser);
            }
            
            if (requestType == TYPE_SPEAK_AUDIO.DEFAULT)
            {
                audioClipDefault = DownloadHandlerAudioClip.GetContent(www);
                if (PanelLessonReportL1.actionSpeakOnClick != null) PanelLessonReportL1.actionSpeakOnClick.Invoke(audioClipDefault);
            }
        }
    }
}
