/*
 * Tells whether a video belongs to a popup or to MHBL, with NONE for neither.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DG.Tweening;
using Spin;
using Spine.Unity;
using UnityEngine.UI;
using ZalleBex;

namespace ZalleBex
{
    public enum TYPE_VIDEO
    {
        POPUP,
        MHBL,
        NONE
    }
}
