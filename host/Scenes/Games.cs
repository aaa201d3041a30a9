using System.Collections.Generic;
using MiniGameFrameWork;
using UnityEngine;

namespace Host
{
    /// <summary>The mini-games' files: the step bundles' game prefabs, the player's game steps and the games' own scenes.</summary>
    public static partial class SceneBuilder
    {
        static void GameFiles()
        {
            // minigame.bundle: the framework's two-turn choose game, whose pictures send a right or a wrong answer.
            Bundle("assets/minigame.prefab", () =>
            {
                var game = Prefab<EduMiniGame>("MiniGame");
                game.mListTurnContents = new List<string> { "hat", "cat" };
                foreach (var (name, right) in new[] { ("Right", true), ("Wrong", false) })
                    Object(name, game.transform, typeof(ActionSequence)).GetComponent<ActionSequence>().mListAction.Add(new GameAction
                    {
                        mComponentType = AnimComponentType.Anim_Type_Visible,
                        mRunCondition = eComponentRunType.USER_CLICK,
                        mVisibleAttribute = new VisibleAttribute { mIsVisible = true },
                        mIsSendPlayerAnswer = true,
                        mPlayerAnswer = right,
                    });
                return game.gameObject;
            });
        }
    }
}
