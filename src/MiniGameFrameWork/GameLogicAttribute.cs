/*
 * Serializable holder for a single flag marking a correct answer.
 */
using UnityEngine;


namespace MiniGameFrameWork
{
    [System.Serializable]
    public class GameLogicAttribute
    {
        public bool mIsCorrectAnswer;
    }
}
