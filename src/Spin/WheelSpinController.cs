using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using Com.Spin.Global.Core;
using Debug = UnityEngine.Debug;
using static Sound;
using DG.Tweening;
using AVProWindowsMediaDemo;

namespace Spin
{
    /// <summary>
    /// NONE is last in each of these enums, so a zero-initialised field reads the first member, not
    /// NONE.
    /// </summary>
    public enum STATE_DOWNLOAD
    {
        DOWNLOADING,
        SUCCESS,
        NONE
    }

    public enum STATE_VIDEO
    {
        SUCCESS,
        FAILED,
        NONE
    }

    /// <summary>
    /// The click and close buckets follow the same order, so VIDEO_CLICK and VIDEO_CLOSE share
    /// integer values; Click_6s and Close_6s are both 2.
    /// </summary>
    public enum VIDEO_CLICK
    {
        Click_Default,
        Click_3s,
        Click_6s,
        Click_15s,
        Click_From15s,
        None
    }

    public enum VIDEO_CLOSE
    {
        Close_Default,
        Close_3s,
        Close_6s,
        Close_15s,
        Close_From15s,
        None
    }

    public enum WHEEL_STATE
    {
        START,
        END,
        NONE
    }
}
