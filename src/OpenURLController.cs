/*
 * Opens a URL with Unity's Application.OpenURL.
 */
using UnityEngine;

public class OpenURLController
{
    public static void OpenURLByPlatform(string mUrl)
    {
        Application.OpenURL(mUrl);
    }
}
