/*
 * Names the rule a mini game plays by; GAME_RULE_NONE sits at ordinal 4, between GAME_RULE_PAIRING
 * and GAME_RULE_EXTRA_ISPEAK.
 */
using ZalleBex;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace MiniGameFrameWork
{
    public enum eGameRuleType
    {
        GAME_RULE_FIND_OBJECT,
        GAME_RULE_DRAG,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_RULE_PAIRING,
        GAME_RULE_NONE,
        GAME_RULE_EXTRA_ISPEAK
    };
}
