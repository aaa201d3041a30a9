/*
 * Drives EduMiniGame with no server. Each game has one content string per turn, tap choices are
 * built as ActionSequence objects whose single action sends a right or wrong answer, and a
 * LessonPlayer records the callbacks the game raises. The tests pump frames with World.Frames and
 * RunUntil to move the game from intro to play to result, and they check turn points, the final
 * score, a turn running out of time and the shuffling of choices.
 */
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class EduMiniGameTests
    {
        /// <summary>
        /// LessonPlayer records what the game reports: each turn's points, the final result and the
        /// id passed at the end. Final and Ended stay null until the game raises them.
        /// </summary>
        sealed class LessonPlayer
        {
            public readonly List<(int game, int turn, string content, int score)> Points = new List<(int, int, string, int)>();
            public (int game, int score, string rateTimeOut)? Final;
            public int? Ended;

            public void Register(EduMiniGame game)
            {
                game.RegisterEndgame(id => Ended = id);
                game.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => Points.Add((id, turn, content, score)));
                game.RegisterUpFinalPointHandler((id, score, time, type, rate) => Final = (id, score, rate));
            }
        }

        static EduMiniGame MiniGame(World w, params string[] turns)
        {
            var game = w.Add<EduMiniGame>("MiniGame");
            // The game gets one turn per content string, in order.
            game.mListTurnContents = new List<string>(turns);
            return game;
        }

        /// <summary>A picture the child taps: its tap action sends the answer it stands for.</summary>
        static ActionSequence Choice(EduMiniGame game, string name, bool isRight)
        {
            // The choice is a child object with a RectTransform, holding an ActionSequence whose
            // single action runs on USER_CLICK and sends isRight as the answer.
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(game.transform);
            var seq = go.AddComponent<ActionSequence>();
            seq.mListAction.Add(new GameAction
            {
                mComponentType = AnimComponentType.Anim_Type_Visible,
                mRunCondition = eComponentRunType.USER_CLICK,
                mVisibleAttribute = new VisibleAttribute { mIsVisible = true },
                mIsSendPlayerAnswer = true,
                mPlayerAnswer = isRight,
            });
            return seq;
        }

        [Fact]
        public void ChooseGame_IntroThenTapsScoreEachTurnAndEndTheStep()
        {
            using var w = new World(online: false);
            var game = MiniGame(w, "cat", "dog");
            var intro = World.Child<ActionSequence>(game, "Intro");
            // The intro waits a delay of 1 while in the intro state, then switches the game to
            // GamePlay.
            intro.mListAction.Add(new GameAction
            {
                mComponentType = AnimComponentType.Anim_DelayTime_type,
                mRunCondition = eComponentRunType.GAME_STATE_INTRO,
                mDelayAttribute = new DelayActionAttribute { mDelayTime = 1f },
                mIsChangeGameState = true,
                mStateChangeTo = GameState.State_GamePlay,
            });
            var right = Choice(game, "Right", true);
            var wrong = Choice(game, "Wrong", false);
            var player = new LessonPlayer();
            // The id is set before the handlers are registered and before the first frame, and
            // every report carries 42.
            game.SetGameId(42);
            player.Register(game);
            World.Frames();

            game.StartIntro();
            // A tap during the intro scores nothing.
            wrong.OnPointerDown(null);
            Assert.Empty(player.Points);
            World.RunUntil(() => game.GetGameState() == GameState.State_GamePlay, 60, "the intro");

            wrong.OnPointerDown(null);
            right.OnPointerDown(null);
            // Each turn reports its index, its content and a score of 0 or 100. The final score,
            // 50, is the average of the two turns, reported with the rate "0/2".
            Assert.Equal(new[] { (42, 0, "cat", 0), (42, 1, "dog", 100) }, player.Points);
            Assert.Equal((42, 50, "0/2"), player.Final);
            Assert.Equal(GameState.State_Result, game.GetGameState());
            // The result state comes straight after the last answer, while the end callback
            // arrives only after more frames.
            Assert.Null(player.Ended);
            World.RunUntil(() => player.Ended == 42, 120, "the end of the step");

            // Once the step has ended, taps are ignored and the count stays at 2.
            right.OnPointerDown(null);
            Assert.Equal(2, player.Points.Count);
        }

        [Fact]
        public void TurnLimit_RunsOutAsAWrongAnswer()
        {
            using var w = new World(online: false);
            var game = MiniGame(w, "sun");
            game.mLimitTime = 2f;
            var player = new LessonPlayer();
            player.Register(game);
            // With no intro sequence, StartIntro puts the game straight into GamePlay.
            game.StartIntro();
            Assert.Equal(GameState.State_GamePlay, game.GetGameState());

            // Thirty frames are not enough for the limit of 2 to run out. The final report comes
            // later with a score of 0, the rate "1/1" and one wrong answer counted.
            World.Frames(30);
            Assert.Null(player.Final);
            World.RunUntil(() => player.Final != null, 60, "the turn limit");
            Assert.Equal((0, 0, "1/1"), player.Final);
            Assert.Equal(1, game.GetNumOfWrong());
        }

        [Fact]
        public void UpdateChoices_MovesChoicesAroundAndKeepsEveryPlace()
        {
            using var w = new World(online: false);
            var game = MiniGame(w);
            var places = new List<Vector3>();
            for (int i = 0; i < 4; i++)
            {
                var t = new GameObject("Choice" + i).transform;
                t.localPosition = new Vector3(i * 100, 0);
                places.Add(t.localPosition);
                game.mListChoices.Add(t);
            }
            bool moved = false;
            for (int n = 0; n < 20; n++)
            {
                game.UpdateChoices();
                var now = game.mListChoices.ConvertAll(t => t.localPosition);
                // Every call keeps the same set of positions, and across the 20 calls at least one
                // order differs from the start.
                Assert.Equal(new HashSet<Vector3>(places), new HashSet<Vector3>(now));
                moved |= !now.SequenceEqual(places);
            }
            Assert.True(moved);
        }
    }
}
