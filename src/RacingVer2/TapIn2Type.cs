/*
 * Chooses whether a tap-in round is played by listening or by reading.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using PathCreation;
using Spine.Unity;
using UnityEngine.EventSystems;
using ZalleBex;

namespace RacingVer2
{
    public enum TapIn2Type
    {
        Listen,
        Read
    }
}
