/*
 * Which face of a page is showing and which way a page turn goes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace StoryGame
{
    public enum ePageStage
    {
        ePage_front,
        ePage_back,
    }

    public enum ePageTransition
    {
        ePage_Next,
        ePage_Previous,
    }
}
