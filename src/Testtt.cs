/*
 * Captures the screen to a PNG and previews it, then shares a fixed link, the PNG, or both through
 * NativeShare. TakeScreenshot hides its button and runs a coroutine that grabs the frame, writes
 * the file and swaps PanelDefault for PanelPrepareShare. OnShare then opens PanelSocialList. The
 * share methods pick a target app and content by an integer index. The methods with a target check
 * with NativeShare.TargetExists that the app is installed and log an error otherwise; unknown
 * indexes do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;


public class Testtt : MonoBehaviour
{
    [SerializeField] private GameObject PanelDefault;
    [SerializeField] private GameObject PanelPrepareShare;
    [SerializeField] private GameObject PanelSocialList;
    [SerializeField] private GameObject btnTakeScreenshot;
    [SerializeField] private RawImage imgPrepared;

    void Start()
    {

    }

    public void TakeScreenshot()
    {
        // Hidden before the capture starts, so the button does not appear in the screenshot.
        btnTakeScreenshot.SetActive(false);
        StartCoroutine(TakeScreenshotAndShare());
    }

    /// <summary>
    /// Empty until the screenshot coroutine has written the PNG; share options that attach a file
    /// rely on that having happened first.
    /// </summary>
    private string filePath = string.Empty;

    private IEnumerator TakeScreenshotAndShare()
    {

        // ReadPixels has to run after the frame has finished rendering, otherwise the capture can
        // miss this frame's content.
        yield return new WaitForEndOfFrame();

        // The texture is sized to the screen without mipmaps; ReadPixels copies the whole screen
        // into it, and Apply uploads the pixels so it can be shown in imgPrepared.
        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        // The same file name is reused, so each capture overwrites the previous one.
        filePath = System.IO.Path.Combine(Application.temporaryCachePath, "sharedimg.png");
        System.IO.File.WriteAllBytes(filePath, ss.EncodeToPNG());

        yield return new WaitForSeconds(1f);

        PanelDefault.SetActive(false);
        // The preview uses the captured texture directly rather than reloading the written file.
        PanelPrepareShare.SetActive(true);
        imgPrepared.texture = ss;
    }

    public void OnShare()
    {
        // Only swaps panels; sharing happens when a button calls one of the indexed methods below.
        PanelPrepareShare.SetActive(false);
        PanelSocialList.SetActive(true);
    }

    /// <summary>
    /// Index 1 shares one fixed link, indexes 2 to 4 another, and index 3 also adds a caption; each
    /// index targets one specific app package. Progress messages go through Debug.LogError, so they
    /// show as errors in the console.
    /// </summary>
    public void OnShareSocial(int index)
    {
        switch (index)
        {
            case 1:
                Debug.LogError("start share facebook");
                // Sharing is attempted only when the package is installed; otherwise only an error
                // is logged.
                if (NativeShare.TargetExists("com.facebook.katana", null))
                {
                    new NativeShare()
                                    .SetUrl("https://app.jalnenix.example/lessonReport.html?profileid=27566803&lessonid=308&lang=vi&source=JalnenixApp")
                                    .AddTarget("com.facebook.katana", null)
                                    .Share();
                }
                else
                {
                    Debug.LogError("Not install facebook");
                }

                break;
            case 2:
                Debug.LogError("start share instagram");
                if (NativeShare.TargetExists("com.instagram.android", null))
                {
                    new NativeShare()
                                        .SetUrl("https://app.jalnenix.example/weeklyReport.html?profileid=27566803")
                                        .AddTarget("com.instagram.android", null)
                                        .Share();
                }
                else
                {
                    Debug.LogError("Not install instagram");
                }
                break;
            case 3:
                Debug.LogError("start share zalo");
                if (NativeShare.TargetExists("com.zing.zalo", null))
                {
                    new NativeShare()
                                       .SetText("Thành quả 1 tuần học tập chăm chỉ cùng #Jalnenix ")
                                        .SetUrl("https://app.jalnenix.example/weeklyReport.html?profileid=27566803")
                                        .AddTarget("com.zing.zalo", null)
                                        .Share();
                }
                else
                {
                    Debug.LogError("Not install zalo");
                }

                break;
            case 4:
                Debug.LogError("start share twitter");
                if (NativeShare.TargetExists("com.twitter.android", null))
                {
                    new NativeShare()
                                        .SetUrl("https://app.jalnenix.example/weeklyReport.html?profileid=27566803")
                                        .AddTarget("com.twitter.android", null)
                                        .Share();
                }
                else
                {
                    Debug.LogError("Not install twitter");
                }
                break;
            // Any index outside 1 to 4 shares nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// Index 1 sends only the link, 2 only the screenshot file, and 3 the file with a caption and
    /// the link, all aimed at one package. Indexes 2 and 3 need TakeScreenshot to have finished so
    /// that filePath names a written file.
    /// </summary>
    public void OnShareFacebook(int index)
    {
        string URL = "https://app.jalnenix.example/lessonReport.html?profileid=27566803&lessonid=308&lang=vi&source=JalnenixApp";
        switch (index)
        {
            case 1:
                if (NativeShare.TargetExists("com.facebook.katana", null))
                {
                    new NativeShare()
                                    .SetUrl(URL)
                                    .AddTarget("com.facebook.katana", null)
                                    .Share();
                }
                else
                {
                    Debug.LogError("Not install facebook");
                }

                break;
            case 2:
                if (NativeShare.TargetExists("com.facebook.katana", null))
                {
                    new NativeShare()
                                    .AddFile(filePath)
                                    .AddTarget("com.facebook.katana", null)
                                    .Share();
                }
                else
                {
                    Debug.LogError("Not install facebook");
                }
                break;
            case 3:
                if (NativeShare.TargetExists("com.facebook.katana", null))
                {
                    new NativeShare()
                                       .AddFile(filePath)
                                       .SetText("Hay xem bao cao hoc tap cua con \n")
                                        .SetUrl(URL)
                                        .AddTarget("com.facebook.katana", null)
                                        .Share();
                }
                else
                {
                    Debug.LogError("Not install facebook");
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same index scheme and installation check as OnShareFacebook, aimed at a different package.
    /// </summary>
    public void OnShareInstargram(int index)
    {
        string URL = "https://app.jalnenix.example/lessonReport.html?profileid=27566803&lessonid=308&lang=vi&source=JalnenixApp";
        switch (index)
        {
            case 1:
                if (NativeShare.TargetExists("com.instagram.android", null))
                {
                    new NativeShare()
                                    .SetUrl(URL)
                                    .AddTarget("com.instagram.android", null)
                                    .Share();
                }
                else
                {
                    Debug.LogError("Not install instargram");
                }

                break;
            case 2:
                if (NativeShare.TargetExists("com.instagram.android", null))
                {
                    new NativeShare()
                                    .AddFile(filePath)
                                    .AddTarget("com.instagram.android", null)
                                    .Share();
                }
                else
                {
                    Debug.LogError("Not install instargram");
                }
                break;
            case 3:
                if (NativeShare.TargetExists("com.instagram.android", null))
                {
                    new NativeShare()
                                       .AddFile(filePath)
                                       .SetText("Hay xem bao cao hoc tap cua con \n")
                                        .SetUrl(URL)
                                        .AddTarget("com.instagram.android", null)
                                        .Share();
                }
                else
                {
                    Debug.LogError("Not install instargram");
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same index scheme without AddTarget, so no app is preselected and no installation check is
    /// made; indexes 2 and 3 still need a finished screenshot.
    /// </summary>
    public void OnShareAll(int index)
    {
        string URL = "https://app.jalnenix.example/lessonReport.html?profileid=27566803&lessonid=308&lang=vi&source=JalnenixApp";
        switch (index)
        {
            case 1:
                new NativeShare()
                                .SetUrl(URL)
                                .Share();
                break;
            case 2:
                new NativeShare()
                                .AddFile(filePath)
                                .Share();
                break;
            case 3:
                new NativeShare()
                                   .AddFile(filePath)
                                   .SetText("Hay xem bao cao hoc tap cua con \n")
                                    .SetUrl(URL)
                                    .Share();
                break;
            default:
                break;
        }
    }
}
