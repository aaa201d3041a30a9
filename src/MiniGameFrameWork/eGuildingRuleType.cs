/*
 * Names the guiding behaviour shown to the player; members run 0 to 6 and GAME_RULE_NONE is pinned
 * to 10, so 7 to 9 name no member.
 */
using ZalleBex;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace MiniGameFrameWork
{
    public enum eGuildingRuleType
    {
        GULDING_TRUEFAIL_DRAG,
        GULDING_TRUEFAIL_TAP,
        GULDING_OTHER_DRAG,
        GULDING_OTHER_TAP,
        GULDING_PAIRING_TAG,
        GULDING_MULTIPLEDRAG,
        GUIDING_DRAG_DRAWING,
        GAME_RULE_NONE = 10
    };
}
