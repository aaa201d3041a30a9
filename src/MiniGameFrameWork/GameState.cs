/*
 * Lists the stages a mini game moves through, plus State_None as a value outside them.
 */
using UnityEngine;

namespace MiniGameFrameWork
{
    public enum GameState
    {
        State_Init,
        State_Idle,
        State_Intro,
        State_GamePlay,
        State_Result,
        State_Quit,
        State_None
    }
}
