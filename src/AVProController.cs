/*
 * Drives one AVPro MediaPlayer for a video, opened either from a streaming URL or from a path
 * under the persistent data folder. Player events are routed through HandleEvent, which reports
 * progress to the static callbacks on VideoBabiCall that the Register methods assign. An error or
 * a stall logs analytics, passes the URL, local path, time and frame to the error callback, then
 * destroys this object. A seek requested through Seek is applied only when the delayed ready
 * handler runs, so it has to be set before that point.
 */
using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Video;

public class AVProController : MonoBehaviour
{
    [SerializeField] private MediaPlayer _mMediaPlayerVideo = null;


    /// <summary>
    /// Passed back through the error callback, together with urlPathLocal, so the receiver knows
    /// which source failed and where playback stopped.
    /// </summary>
    public string urlStreaming = string.Empty;
    public string urlPathLocal = string.Empty;

    public int frameSeek;
    /// <summary>
    /// Seek target in seconds, read once by the ready handler when isSeek is set.
    /// </summary>
    public double timeSeek;
    public int currentFrame;
    private bool isSeek;

    void Awake()
    {
        _mMediaPlayerVideo.Events.AddListener(HandleEvent);
    }

    private void OnDestroy()
    {
        _mMediaPlayerVideo.Events.RemoveAllListeners();
    }
    /// <summary>
    /// Error and Stalled are handled identically apart from the analytics event, and both destroy
    /// the player's game object.
    /// </summary>
    private void HandleEvent(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code)
    {
        if (eventType == MediaPlayerEvent.EventType.Error)
        {
            UsingFirebaseAnalytic.instance.TrackingAVProError(getFrameIsPlaying().ToString(), getTimeIsPlaying().ToString(), getOS(), getDeviceName());
            VideoBabiCall.callBackVideoError?.Invoke(true, urlStreaming, urlPathLocal, getTimeIsPlaying(),getFrameIsPlaying());
            Destroy(gameObject);
        }

        if (eventType == MediaPlayerEvent.EventType.ReadyToPlay)
        {
            // Play, the loaded callback and any pending seek all wait two seconds after the ready
            // event.
            TaskUtil.Delay(this, () =>
            {
                if (_mMediaPlayerVideo.Control.CanPlay())
                {
                    _mMediaPlayerVideo.Play();
                }
                VideoBabiCall.callBackVideoLoaded?.Invoke(true);
                if (isSeek)
                {
                    isSeek = false;
                    if (_mMediaPlayerVideo.Control != null)
                    {
                        // The seek lands two seconds past the stored time, for example a timeSeek
                        // of 10 seeks to 12.
                        _mMediaPlayerVideo.Control.SeekFast(timeSeek + 2);
                        UsingFirebaseAnalytic.instance.TrackingAVProReplay(getFrameIsPlaying().ToString(), getTimeIsPlaying().ToString(), getOS(), getDeviceName());
                        FindObjectOfType<VideoBabiCall>()?.ShowLoading(false);
                    }
                }
            }, 2f);
        }

        if (eventType == MediaPlayerEvent.EventType.FinishedPlaying)
        {
            VideoBabiCall.callBackVideoFinished?.Invoke(true);
        }
        
        if (eventType == MediaPlayerEvent.EventType.Stalled)
        {
            UsingFirebaseAnalytic.instance.TrackingAVProStalled(getFrameIsPlaying().ToString(), getTimeIsPlaying().ToString(), getOS(), getDeviceName());
            VideoBabiCall.callBackVideoError?.Invoke(true, urlStreaming, urlPathLocal, getTimeIsPlaying(), getFrameIsPlaying());
            Destroy(gameObject);
        }
    }

    public void SetUrlStreaming(string _urlStreaming, bool _isPrepared)
    {
        urlStreaming = _urlStreaming;
        if (_isPrepared)
        {
            PrepareVideoStreaming();
        }
    }
    public void Seek(double _time,int _frame)
    {
        frameSeek = _frame;
        timeSeek = _time;
        isSeek = true;
    }

    public void SetUrlPathLocal(string _urlPathLocal, bool _isPrepared)
    {
        urlPathLocal = _urlPathLocal;
        if (_isPrepared)
        {
            PrepareVideoLocalPath();
        }
    }

    public double getTimeIsPlaying()
    {
        return _mMediaPlayerVideo.Control.GetCurrentTime();
    }
    public int getFrameIsPlaying()
    {
        return _mMediaPlayerVideo.Control.GetCurrentTimeFrames(0f);
    }

    /// <summary>
    /// Plain assignment onto a static field, so each call replaces whatever callback was registered
    /// before, for every instance.
    /// </summary>
    public void RegisterCallBackVideoLoaded(Action<bool> callBack)
    {
        VideoBabiCall.callBackVideoLoaded = callBack;
    }
    public void RegisterCallBackVideoFinished(Action<bool> callBack)
    {
        VideoBabiCall.callBackVideoFinished = callBack;
    }
    public void RegisterCallBackVideoError(Action<bool, string,string, double,int> callBack)
    {
        VideoBabiCall.callBackVideoError = callBack;
    }

    private void PrepareVideoStreaming()
    {
        // Autoplay is off here, so playback starts from the ReadyToPlay handler instead.
        _mMediaPlayerVideo.OpenMedia(MediaPathType.AbsolutePathOrURL, urlStreaming, false);
    }
    private void PrepareVideoLocalPath()
    {
        _mMediaPlayerVideo.OpenMedia(MediaPathType.RelativeToPersistentDataFolder, urlPathLocal, false);
    }

    public void TestError()
    {
        Debug.LogError("test erorrr: " + getFrameIsPlaying());
        VideoBabiCall.callBackVideoError?.Invoke(true, urlStreaming, urlPathLocal,getTimeIsPlaying(),getFrameIsPlaying());
        Destroy(gameObject);
    }
    private string getOS()
    {
        return SystemInfo.operatingSystem;
    }
    private string getDeviceName()
    {
        return RegexInvalidCharacter(SystemInfo.deviceName);
    }
    private string RegexInvalidCharacter(string value)
    {
        // Removes every character that is not an ASCII letter or digit, so "My Phone-2" becomes
        // "MyPhone2".
        return System.Text.RegularExpressions.Regex.Replace(value, "[^0-9a-zA-Z]", "");
    }
}
