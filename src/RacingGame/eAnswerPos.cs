/*
 * Marks whether an answer sits on the left or the right side.
 */
using UnityEngine;
using DG.Tweening;
using PathCreation;
using Spine.Unity;
using Spin;

namespace RacingGame{
    public enum eAnswerPos
    {
        E_ANSWER_LEFT,
        E_ANSWER_RIGHT
    }
}
