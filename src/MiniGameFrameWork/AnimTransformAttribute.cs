/*
 * Serializable settings for one transform animation step: the transform kind, duration, a loop
 * count or endless looping, the loop style and a target vector.
 */
using MiniGameFrameWork;
using UnityEngine;
using System;

namespace MiniGameFrameWork
{
    [Serializable]
    public class AnimTransformAttribute
    {
        public eTrasformType mType;
        public float mDuration;
        public bool mIsInfinityLoop;
        public int mNumOfLoop;
        public eAnimTransformLoopType mLoopType;
        public Vector3 mTarget;

        ~AnimTransformAttribute()
        {
        }
    }
}
