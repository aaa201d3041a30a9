/*
 * Serializable list of animator trigger names handed out round-robin: each GetTriggerName call
 * returns the current name, then advances the index and wraps it to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace MiniGameFrameWork
{
    [Serializable]
    public class AnimtorAttribute
    {
        public List<string> mListTrigger;

        private int mTriggerIndex = 0;

        public string GetTriggerName()
        {
            // Clamping pulls the index back into range if the list shrank.
            mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListTrigger.Count - 1);
            string name = mListTrigger[mTriggerIndex];

            mTriggerIndex++;

            if (mTriggerIndex >= mListTrigger.Count)
            {
                mTriggerIndex = 0;
            }

            return name;
        }
    }
}
