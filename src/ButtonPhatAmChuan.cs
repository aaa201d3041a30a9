/*
 * On click, downloads an MPEG clip from LocalPathUtils.domain joined with urlAudio and plays it on
 * audioSource once the request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ButtonPhatAmChuan : MonoBehaviour
{
    public AudioSource audioSource;
    public string urlAudio;
    IEnumerator LoadAudioClip(string urlClip)
    {

        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
            audioSource.clip = myClip;
            audioSource.Play();

            www.Dispose();
        }
    }

    public void OnClickOpenAudio()
    {
        // Only null is rejected; an empty urlAudio still starts a request for the bare domain.
        if (urlAudio != null)
        {
            StartCoroutine(LoadAudioClip(LocalPathUtils.domain + urlAudio));
        }
    }
}
