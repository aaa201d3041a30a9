/*
 * Holds one vocabulary entry of a math lesson report: it shows the word's name and plays its
 * audio. The audio is downloaded from urlAudio on the first PlayAudio call and then cached. Both
 * the fresh and the cached clip are handed to the callback stored in the static
 * MathLessonReport.actionVocabularyOnClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class MathVocabularyReport : MonoBehaviour
{
    [SerializeField] private Text txtName;
    private AudioClip audioClip;
    public string urlAudio = string.Empty;
    /// <summary>
    /// The callback is kept in a static field, so it is shared by every entry and the last
    /// registration wins.
    /// </summary>
    public void RegisterAction(Action<AudioClip> actionClick)
    {
        MathLessonReport.actionVocabularyOnClick = actionClick;
    }
    public void SetUrlAudioClip(string _url)
    {
        urlAudio = _url;
    }

    public void SetName(string _name)
    {
        if (txtName != null)
        {
            txtName.text = _name;
        }
    }

    #region 
    /// <summary>
    /// When no clip is cached yet, the download coroutine invokes the callback itself once the
    /// request finishes. Later taps hand over the cached clip directly.
    /// </summary>
    public void PlayAudio()
    {
        if (urlAudio != null)
        {
            if (audioClip == null)
            {
                StartCoroutine(LoadAudioClip(urlAudio));
                return;
            }
            MathLessonReport.actionVocabularyOnClick?.Invoke(audioClip);
        }
    }

    IEnumerator LoadAudioClip(string urlClip)
    {
        var url = urlClip;
        // The clip is requested as MPEG audio.
        using (var www =
            UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            // Stop here when the request failed, so no clip is read, cached or handed on.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("Audio clip could not be loaded: " + www.error);
                yield break;
            }
            audioClip = DownloadHandlerAudioClip.GetContent(www);
            MathLessonReport.actionVocabularyOnClick?.Invoke(audioClip);
        }
    }
    #endregion
}
