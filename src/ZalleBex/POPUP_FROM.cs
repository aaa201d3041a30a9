/*
 * Where a popup was triggered from: POPUP_FROM separates normal opening from a line alert, and
 * POPUP_SOURCE names the exact spot, split by home, video, setting and slide entries and by an Eng
 * or Math suffix.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json.Linq;
using Spin;
using GameEssence;
using AVProWindowsMediaDemo;
using Pancake.UI;
using static TigerForge.GameEvents;
using static TigerForge.EventName;
using MovementEffects;
using ZalleBex;

namespace ZalleBex
{
     public enum POPUP_FROM
        {
            NORMAL,
            LINE_ALERT
        }

        /// <summary>
        /// Setting_CTA alone has no Eng or Math suffix; counting from zero, None is ordinal 9.
        /// </summary>
        public enum POPUP_SOURCE
        {
            PopUpHome_Eng,
            PopUpVideo_Eng,
            PopUpHome_Math,
            PopUpVideo_Math,
            Setting_CTA,
            LineAlert_Slide_Eng,
            LineAlert_Video_Eng,
            LineAlert_Slide_Math,
            LineAlert_Video_Math,
            None
        }
}
