/*
 * Plays a recorded user clip from urlUser. The first click downloads the clip and caches it in
 * audioClipUser, and later clicks replay the cache. An empty URL shows the not-available sprite on
 * the alert. A failed download shows the error sprite through CallbackDownloadAudio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using L1;

public class ButtonPhatAmCuaBe : MonoBehaviour
{
    [SerializeField] AudioSource source;
    [SerializeField] GameObject speakAlert;
    [SerializeField] Image imgSpeakAlert;
    [SerializeField] Sprite spError;
    [SerializeField] Sprite spNotAvailable;

    public string urlUser = string.Empty;
    /// <summary>
    /// Cached after the first successful download and reused by every later click.
    /// </summary>
    AudioClip audioClipUser;

    public void SetURLAudio(string _urlUser)
    {
        urlUser = _urlUser;
    }
    public void OnClickUSerSpeak()
    {
        if (!string.IsNullOrEmpty(urlUser))
        {
            if (audioClipUser == null)
            {
                // LoadAudioClip reports the result to CallbackDownloadAudio, which plays the clip
                // or shows the error sprite.
                StartCoroutine(LoadAudioClip(urlUser, CallbackDownloadAudio));
            }
            else
            {
                source.clip = audioClipUser;
                source.Play();
            }
        }
        else
        {
            Debug.Log("url user null");
            // The alert is optional; when it is unassigned, an empty URL only logs.
            if (speakAlert)
            {
                speakAlert.SetActive(true);
                imgSpeakAlert.sprite = spNotAvailable;
                imgSpeakAlert.SetNativeSize();
            }
        }
        
    }
    void CallbackDownloadAudio(bool isDone)
    {
        if (isDone)
        {
            Debug.Log("download done");
            source.clip = audioClipUser;
            source.Play();
        }
        else
        {
            if (speakAlert)
            {
                speakAlert.SetActive(true);
                imgSpeakAlert.sprite = spError;
                imgSpeakAlert.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// The audio type defaults to WAV and becomes MPEG only for a .mp3 suffix, so clip.ogg is
    /// requested as WAV and voice.mp3 as MPEG.
    /// </summary>
    IEnumerator LoadAudioClip(string urlClip, System.Action<bool> callback)
    {
        string fileExtension1 = ".mp3";
        string fileExtension2 = ".wav";
        AudioType audioType = AudioType.WAV;
        if (urlClip.EndsWith(fileExtension1))
        {
            audioType = AudioType.MPEG;
        }
        if (urlClip.EndsWith(fileExtension2))
        {
            audioType = AudioType.WAV;
        }
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, audioType))
        {
            yield return www.SendWebRequest();

            // A request error reports false and stops before the cached clip changes.
            if (!string.IsNullOrEmpty(www.error))
            {
                callback?.Invoke(false);
                yield break;
            }

            audioClipUser = DownloadHandlerAudioClip.GetContent(www);
            // The clip goes to the lesson report listeners and the callback plays it.
            PanelLessonReportL1.actionSpeakOnClick?.Invoke(audioClipUser);
            // A null clip also reports false, so the error sprite appears.
            callback?.Invoke(audioClipUser != null);

            www.Dispose();
        }
    }    
}
