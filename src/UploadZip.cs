/*
 * Test behaviour for server uploads, file loading and downloads. Start only calls TestAddNumber;
 * every other method runs only when called. UploadPNG reads lion.png from persistent data,
 * re-encodes it as PNG and posts it with fixed ids in a multipart form. ApiUpPoint posts an empty
 * form and carries its values in request headers, with jsonToApi filled beforehand by GetJson.
 * Both uploads parse the reply as a ResponseMessage, treat resultCode 1 as success and report to a
 * callback such as Show.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Networking;
using System;
using System.IO;
using LSCore.Crypto;

public class UploadZip : MonoBehaviour
{

    string token = "YOUR_API_TOKEN";
    string screenShotURL = "https://kid.service.example/api/upmp3body";
    /// <summary>
    /// Set only by GetJson, so UpPointToServer sends an empty steps header until GetJson has run.
    /// </summary>
    string jsonToApi = "";
    void Start()
    {
        TestAddNumber();
    }
    /// <summary>
    /// LoadImage replaces the placeholder 140x140 size with the image's own size. The sprite covers
    /// the whole texture with its pivot at the centre.
    /// </summary>
    public Sprite GetImageFromLocal(string url)
    {
        byte[] bytes = File.ReadAllBytes(url);
        Texture2D texture = new Texture2D(140, 140);
        texture.LoadImage(bytes);
        return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Waits for the end of the frame before reading the file. The file must exist, or ReadAllBytes
    /// throws before any request is made.
    /// </summary>
    IEnumerator UploadPNG(Action<bool, string> callback)
    {
        yield return new WaitForEndOfFrame();

        string ScreenShotPath = string.Format("{0}/{1}", Application.persistentDataPath, "lion.png");
        byte[] bytes = File.ReadAllBytes(ScreenShotPath);
        Texture2D texture = new Texture2D(272, 242, TextureFormat.RGB24, false);
        texture.LoadImage(bytes);
        texture.Apply();
        // The PNG bytes are copied out before the texture is destroyed, so destroying it frees the
        // texture's memory without losing the upload data.
        byte[] bytesPNG = texture.EncodeToPNG();
        Destroy(texture);



        WWWForm form = new WWWForm();

        form.AddField("profileid", "33");
        form.AddField("token", token);
        form.AddField("levelid", "24");
        form.AddField("unitid", "88");
        form.AddField("lessonid", "215");
        form.AddField("partid", "402");
        form.AddField("stepid", "2");
        form.AddField("roundid", "3");
        form.AddField("content", "lion");
        // The PNG bytes go under the form field mp3File, with an image/png content type.
        form.AddBinaryData("mp3File", bytesPNG, "lion.png", "image/png");

        // The using block disposes the request after the callback has run, whichever branch is
        // taken.
        using (UnityWebRequest www = UnityWebRequest.Post(screenShotURL, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage responMessage = new ResponseMessage();
                responMessage = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                // Only resultCode 1 counts as success; any other code passes the server's message
                // to the callback as a failure.
                if (responMessage.resultCode == 1)
                {
                    callback(true, responMessage.message);
                }
                else
                {
                    callback(false, responMessage.message);
                }
            }
        }
    }

    public void GetJson()
    {
        // Reads test_up.json and deserializes it into UpPoint, then serializes it again so that
        // jsonToApi holds the JSON form of that object.
        string json = File.ReadAllText(Application.persistentDataPath + "/test_up.json");
        UpPoint value = JsonConvert.DeserializeObject<UpPoint>(json);
        Debug.Log(value);
        jsonToApi = JsonConvert.SerializeObject(value);
    }

    public void UpPointToServer()
    {
        StartCoroutine(ApiUpPoint("33", token, "24", "88", "215", "402", "80", jsonToApi, Show));
    }

    /// <summary>
    /// The form is empty. Every value travels as a request header, and the JSON step data goes in
    /// the steps header.
    /// </summary>
    IEnumerator ApiUpPoint(string profileid, string token, string levelid, string unitid, string lessonid, string partid,
        string point, string json, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("steps", json);

            yield return www.SendWebRequest();
            // The success and failure handling is the same as in UploadPNG.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage responMessage = new ResponseMessage();
                responMessage = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (responMessage.resultCode == 1)
                {
                    callback(true, responMessage.message);
                }
                else
                {
                    callback(false, responMessage.message);
                }
            }
        }
    }

    private void Show(bool check, string mess)
    {
        if (check)
        {
            Debug.Log("mess: " + mess);

        }
        else
        {
            Debug.Log("mess: " + mess);
        }
    }

    private void TestAddNumber()
    {
        var now = System.DateTime.Today;
        // % binds tighter than +, so 7 % 7 adds 0 and the offset is 1 minus the weekday number.
        // Wednesday (3) gives -2, which is Monday. Sunday (0) gives +1, which is the following
        // Monday.
        DateTime firstDayOfWeek = now.AddDays(-(int)System.DateTime.Today.DayOfWeek + 1 + 7 % 7); //Monday
        Debug.Log(firstDayOfWeek);
        // Keeps the date, sets the time to 20:00 and labels it Utc; the time is labelled, not
        // converted from local time.
        firstDayOfWeek = new DateTime(firstDayOfWeek.Year, firstDayOfWeek.Month, firstDayOfWeek.Day, 20, 0, 0, DateTimeKind.Utc); ;
        Debug.Log(firstDayOfWeek);
    }

    private void Test()
    {
        // The lambda runs when the unload operation completes and logs that it finished.
        Resources.UnloadUnusedAssets().completed += (async) =>
        {
            Debug.Log("Unload unused assets done!");
        };
    }

    /// <summary>
    /// Has the Action&lt;AsyncOperation&gt; signature that the completed event accepts.
    /// </summary>
    void UnLoadResourcesDone(AsyncOperation asyncOperation)
    {
        Debug.Log("Unload unused assets done!");

    }

    private IEnumerator DownloadDemo()
    {
        string url = "http://dl3.webmfiles.org/big-buck-bunny_trailer.webm";
        string vidSavePath = Path.Combine(Application.persistentDataPath, "Videos");
        vidSavePath = Path.Combine(vidSavePath, "MyVideo.webm");
        // Creates the Videos folder when it is missing, because DownloadHandlerFile needs its
        // directory to exist.
        if (!Directory.Exists(Path.GetDirectoryName(vidSavePath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(vidSavePath));
        }

        UnityWebRequest uwr = new UnityWebRequest(url);
        uwr.method = UnityWebRequest.kHttpVerbGET; // Method = GET
        DownloadHandlerFile dh = new DownloadHandlerFile(vidSavePath);
        // If the request is aborted, the partly written file is deleted.
        dh.removeFileOnAbort = true;
        uwr.downloadHandler = dh;

        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            // Slashes are shown as backslashes only in the log message; the saved path is
            // unchanged.
            Debug.Log("Download saved to: " + vidSavePath.Replace("/", "\\") + "\r\n" + uwr.error);
        }
    }
}
