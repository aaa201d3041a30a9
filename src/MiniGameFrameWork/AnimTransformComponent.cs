/*
 * Selects which transform property an animation step changes, and how a looping transform tween
 * repeats.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGameFrameWork
{
    public enum eTrasformType
    {
        eTRANS_TRANSLATION,
        eTRANS_ROTATION,
        eTRANS_SCALE,
        eTRANS_JUMMP_TO
    };

    public enum eAnimTransformLoopType
    {
        eLOOP_RESTART = 0,
        eLOOP_YOLO = 1
    };
}
