// Stand-in for mobile plugins (NativeShare, NativeGallery, AndroidRuntimePermissions, UniWebView): there is no share sheet, gallery or web view on this build.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public enum ShareResult { Unknown = 0, Shared = 1, NotShared = 2 }
    public delegate void ShareResultCallback(ShareResult result, string shareTarget);
    public string Subject { get; private set; } = "";
    public string Text { get; private set; } = "";
    public string Title { get; private set; } = "";
    public string Url { get; private set; } = "";
    public readonly List<string> Files = new List<string>();
    public readonly List<string> Targets = new List<string>();
    ShareResultCallback callback;
    public NativeShare Clear() { Subject = Text = Title = Url = ""; Files.Clear(); Targets.Clear(); callback = null; return this; }
    public NativeShare SetSubject(string subject) { Subject = subject ?? ""; return this; }
    public NativeShare SetText(string text) { Text = text ?? ""; return this; }
    public NativeShare SetUrl(string url) { Url = url ?? ""; return this; }
    public NativeShare SetTitle(string title) { Title = title ?? ""; return this; }
    public NativeShare SetCallback(ShareResultCallback callback) { this.callback = callback; return this; }
    public NativeShare AddTarget(string androidPackageName, string androidClassName = null) { if (!string.IsNullOrEmpty(androidPackageName)) Targets.Add(androidPackageName); return this; }
    public NativeShare AddFile(string filePath, string mime = null) { if (!string.IsNullOrEmpty(filePath)) Files.Add(filePath); return this; }
    /// <summary>
    /// The texture is dropped and no file is added. The real plugin saves the texture to a file and
    /// shares it.
    /// </summary>
    public NativeShare AddFile(Texture2D texture, string createdFileName = "Image.png") => this;
    /// <summary>No share sheet here: the callback gets ShareResult.Unknown at once.</summary>
    public void Share() => callback?.Invoke(ShareResult.Unknown, null);
    /// <summary>
    /// FindTarget and TargetExists never find an app here.
    /// </summary>
    public static bool TargetExists(string androidPackageName, string androidClassName = null) => false;
    public static bool FindTarget(out string androidPackageName, out string androidClassName, string packageNameRegex, string classNameRegex = null) { androidPackageName = androidClassName = null; return false; }
}

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public enum PermissionType { Read = 0, Write = 1 }
    public enum MediaType { Image = 1, Video = 2, Audio = 4 }
    public delegate void MediaPickCallback(string path);
    public delegate void MediaPickMultipleCallback(string[] paths);
    public static bool IsMediaPickerBusy() => false;
    public static Permission CheckPermission(PermissionType permissionType, MediaType mediaTypes) => Permission.Denied;
    public static Permission RequestPermission(PermissionType permissionType, MediaType mediaTypes) => Permission.Denied;
    /// <summary>No gallery here: the callback gets null (cancelled) and the answer is Denied.</summary>
    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*") { callback?.Invoke(null); return Permission.Denied; }
    /// <summary>
    /// Always null, as no image is read from disk.
    /// </summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false) => null;
}

public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    /// <summary>
    /// Every check and request answers Denied. OpenSettings opens nothing.
    /// </summary>
    public static Permission CheckPermission(string permission) => Permission.Denied;
    public static Permission[] CheckPermissions(params string[] permissions) => Array.ConvertAll(permissions ?? new string[0], p => Permission.Denied);
    public static Permission RequestPermission(string permission) => Permission.Denied;
    public static Permission[] RequestPermissions(params string[] permissions) => CheckPermissions(permissions);
    public static void OpenSettings() { }
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public string Url { get; private set; }
    public bool Visible { get; private set; }
    public Rect Frame { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }
    /// <summary>Records the url; no page is fetched, so OnPageErrorReceived reports it.</summary>
    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        Url = url;
        OnPageStarted?.Invoke(this, url);
        OnPageErrorReceived?.Invoke(this, -1, "No web view on this build");
    }
    /// <summary>
    /// Show and Hide only flip Visible and call completionHandler at once. Nothing is shown and no
    /// fade is played.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) { Visible = true; completionHandler?.Invoke(); return true; }
    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) { Visible = false; completionHandler?.Invoke(); return true; }
    public void Reload() { if (Url != null) Load(Url); }
    public void Stop() { }
    public void UpdateFrame() { }
}

namespace Unity.VectorGraphics
{
    public class SVGImage : UnityEngine.UI.MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }
}

namespace Coffee.UIEffects { }
