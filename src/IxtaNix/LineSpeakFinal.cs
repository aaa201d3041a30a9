/*
 * Same two-recording playback row as the reading version, plus a bottom element toggled by
 * ShowBottom. SetURLAudio and RegisterAction prepare it. The click handlers pick the user or
 * default recording, reuse a cached clip or download one through LoadAudioClip, and pass the
 * result to the registered consumer. A missing user URL or a failed user download shows the alert
 * and passes null. Unlike the other version, success is reported to the completion callback before
 * the clip is cached and handed over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace IxtaNix {
    public class LineSpeakFinal : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI _txtName;
        [SerializeField] private TextMeshProUGUI _txtScore;
        [SerializeField] private GameObject speakAlert;
        [SerializeField] private GameObject _bottom;
        [SerializeField] private TMP_Text _txtAlert;
        public string urlUser = string.Empty;
        public string urlDefault = string.Empty;
        /// <summary>
        /// Written by each click handler; LoadAudioClip copies it at start, so it decides which
        /// cache slot is filled.
        /// </summary>
        public TYPE_SPEAK_AUDIO typeAudio = TYPE_SPEAK_AUDIO.NONE;
        /// <summary>
        /// Cache slots: when non-null, clicks hand the stored clip over directly, and a failed
        /// download leaves them null so a later click retries.
        /// </summary>
        private AudioClip audioClipUser;
        private AudioClip audioClipDefault;
        private Action<AudioClip> _cb;

        public void SetContent(string _content) {
            if (!_txtName) {
                return;
            }

            _txtName.text = _content;
        }

        public void ShowBottom(bool _isShow) {
            if (_bottom) {
                _bottom.SetActive(_isShow);
            }
        }

        public void SetPoint(string _point) {
            if (!_txtScore) {
                return;
            }

            _txtScore.text = _point;
            if (int.Parse(_point) <= 30) {
                _txtScore.color = new Color32(255, 113, 105, 255);
                _txtName.color = new Color32(255, 113, 105, 255);
            }
            else {
                _txtScore.color = new Color32(53, 74, 84, 255);
                _txtName.color = new Color32(53, 74, 84, 255);
            }
        }

        public void SetURLAudio(string _urlUser, string _urlDefault) {
            urlUser = _urlUser;
            urlDefault = _urlDefault;
        }

        public void RegisterAction(Action<AudioClip> actionClick) {
            _cb = actionClick;
        }

        /// <summary>
        /// Only USER failures raise the alert; a DEFAULT failure ends with just the missing clip
        /// and no consumer call.
        /// </summary>
        private void CallbackDownloadAudio(bool isDone, TYPE_SPEAK_AUDIO type) {
            if (isDone) {
                Debug.Log("download done");
            }
            else {
                if (type == TYPE_SPEAK_AUDIO.USER && speakAlert) {
                    _txtAlert.text = "Đã xảy ra lỗi. Vui lòng thử lại sau.";
                    speakAlert.SetActive(true);
                    _cb?.Invoke(null);
                }
            }
        }

        public void OnClickUSerSpeak() {
            typeAudio = TYPE_SPEAK_AUDIO.USER;
            // A null or empty URL goes to the alert branch, which calls the consumer with null
            // only if an alert object is assigned.
            if (!string.IsNullOrEmpty(urlUser)) {
                if (audioClipUser == null) {
                    StartCoroutine(LoadAudioClip(urlUser, CallbackDownloadAudio));
                }
                else {
                    _cb?.Invoke(audioClipUser);
                }
            }
            else {
                Debug.Log("url user null");
                if (speakAlert) {
                    _txtAlert.text = "Phát âm của bé chỉ nghe lại trong 30 ngày";
                    speakAlert.SetActive(true);
                    _cb?.Invoke(null);
                }
            }
        }

        public void OnClickDefaultSpeak() {
            typeAudio = TYPE_SPEAK_AUDIO.DEFAULT;
            // An empty string passes this check and still starts a request.
            if (urlDefault != null) {
                if (audioClipDefault == null) {
                    StartCoroutine(LoadAudioClip(urlDefault, CallbackDownloadAudio));
                }
                else {
                    _cb?.Invoke(audioClipDefault);
                }
            }
        }

        private IEnumerator LoadAudioClip(string urlClip, Action<bool, TYPE_SPEAK_AUDIO> callback) {
            var isMp3 = urlClip.EndsWith(".mp3");
            var isWav = urlClip.EndsWith(".wav");
            // Defaults to WAV: ".mp3" endings switch to MPEG, the ".wav" check keeps WAV, and
            // anything else, including upper-case ".MP3", stays WAV.
            AudioType adioType = AudioType.WAV;
            var type = typeAudio;

            if (urlClip.EndsWith(".mp3")) {
                adioType = AudioType.MPEG;
            }

            if (urlClip.EndsWith(".wav")) {
                adioType = AudioType.WAV;
            }

            UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, adioType);
            yield return www.SendWebRequest();
            // Failure is reported before the request is disposed, and the caches stay untouched.
            if (!string.IsNullOrEmpty(www.error)) {
                callback?.Invoke(false, type);
                www.Dispose();
                yield break;
            }

            // Success is logged here before the clip is extracted, so the log can come before the
            // consumer receives the clip.
            callback?.Invoke(true, type);
            // The clip is stored according to typeAudio as it was when the download started.
            if (type == TYPE_SPEAK_AUDIO.USER) {
                audioClipUser = DownloadHandlerAudioClip.GetContent(www);
                _cb?.Invoke(audioClipUser);
            }

            if (type == TYPE_SPEAK_AUDIO.DEFAULT) {
                audioClipDefault = DownloadHandlerAudioClip.GetContent(www);
                _cb?.Invoke(audioClipDefault);
            }

            www.Dispose();
        }
    }
}
