/*
 * Keeps one persistent component that asks a remote word service about a word list and stores the
 * parsed reply in jsonTuDongAm for other code to read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class APIHelper : MonoBehaviour
{
    public static APIHelper instance;
    public TuDongAm jsonTuDongAm;
    private void Awake()
    {
        // Only the first instance becomes the shared one and is kept across scene loads; later
        // copies stay alive but are not referenced by instance.
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Must run through StartCoroutine. The list goes in the word header and the form body is
    /// empty. On a network or HTTP error, jsonTuDongAm is left unchanged; otherwise each key of the
    /// JSON reply maps to a TrueFalse.
    /// </summary>
    public IEnumerator ApiGetTuDongAm(string listDA)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post("https://api.wordservice.example/api/wordsInfo", form))
        {
           
            www.SetRequestHeader("word", listDA);
            www.SetRequestHeader("lang", "vi");
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                jsonTuDongAm = new TuDongAm();

                jsonTuDongAm.tuDongAmIspeak = new Dictionary<string, TrueFalse>();
                string jsonString = www.downloadHandler.text;
                Debug.Log("tu dong am:" + jsonString);
               
                jsonTuDongAm.tuDongAmIspeak = JsonConvert.DeserializeObject<Dictionary<string, TrueFalse>>(jsonString);
            }
        }
    }

}
