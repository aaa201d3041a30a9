/*
 * Names how a mini game is scored; GAME_RULE_NONE is 3 here but 4 in eGameRuleType, so integer
 * casts between the two mismatch.
 */
using ZalleBex;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace MiniGameFrameWork
{
    public enum eGameScoreType
    {
        GAME_SCORE_FIND_OBJECT,
        GAME_SCORE_DRAG,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_RULE_NONE,
        GAME_SCORE_EXTRA_ISPEAK
    }
}
