/*
 * Enumerations that configure animation components: what kind of work each component does, what
 * starts it, what ends it, and the drag, speaking and direction options some of them take. The
 * types hold no behaviour, so code that reads them decides what each value means.
 */
using Newtonsoft.Json.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    public enum AnimComponentType
    {
        Anim_Transform_Type,
        Anim_Animator_Type,
        Anim_SpriteChange_Type,
        Anim_TextChange_Type,
        Anim_VFX_Type,
        Anim_SoundPlay_Type,
        Anim_Type_Visible,
        GameLogic_Type,
        Anim_DelayTime_type,
        Game_SpawnObj_Type,
        Anim_User_Drag,
        Process_Type,
        Look_At_Type,
        Move_To_Type,
        SFX,
        IMG,
        DRAG,
        DISABLE_INPUT,
        ISPEAK_TYPE,
        DRAW_LINE
    }

    /// <summary>
    /// Values are numbered in order from zero, so AUTO_RUN is 0 and USER_DRAG_ACTION is 9; any
    /// stored integers change meaning if members are reordered.
    /// </summary>
    public enum eComponentRunType
    {
        AUTO_RUN,
        USER_CLICK,
        RUN_FOLLOW_PREVIOUS,
        GAME_STATE_INTRO,
        GAME_STATE_GAMEPLAY,
        GAME_STATE_RESULT,
        GAMEPLAY_RECIEVE_ANSWER,
        GAMEPLAY_SHOW_QUESTION,
        GAME_TURN,
        USER_DRAG_ACTION
    }

    public enum eFinishCondition
    {
        CONDITION_AUTO_FINISH,
        CONDITION_USER_CLICK,
        CONDITION_GAME_STATE_RESULT,
    }

    public enum eDragAction
    {
        DRAG_BEGIN,
        DRAG_END
    }

    public enum eIsISpeakK
    {
        IS_SPEAK,
        NONE,
    }

    public enum eDirection
    {
        DIRECTION_NEXT,
        DIRECTION_PREVIOUS
    }
}
