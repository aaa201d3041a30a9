/*
 * Plays a real part through GameLesson against the local server and leaves the turn unanswered,
 * checking that both the step score and the uploaded part point come back as 0.
 */
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    /// <summary>The games' time limits: a turn left unanswered is sent to the player as wrong.</summary>
    public class GameRuleTests
    {
        [Fact]
        public void DinoRun_RunningOutOfTimeReportsTheWordWrong()
        {
            using var w = new World();
            var gm = GameLesson.Play<DinosourRun.DinoRunManager>(w, 4004, out var kid);
            // The limits are shortened through World.Set so the turn runs out quickly.
            World.Set(gm, "timeLimit", 2f);
            World.Set(gm, "startShowCountdownTime", 1f);
            World.RunUntil(() => gm.mLeftCountdown.gameObject.activeSelf, 60, "the countdown bars");
            Assert.Equal((0f, "0"), GameLesson.Result(kid, 4004));
        }

        [Fact]
        public void ArrangeLetters_TheTurnsTimeLimitSendsItAsWrong()
        {
            using var w = new World();
            var m = GameLesson.Play<ArrangeLettersManager>(w, 4002, out var kid);
            World.RunUntil(() => m.turnTimeOut.gameObject.activeSelf, 900, "the countdown");
            Assert.False(m.sendFalse.activeSelf);
            // The wrong-answer mark is hidden during the countdown and appears when the limit
            // ends, with input blocked.
            World.RunUntil(() => m.sendFalse.activeSelf, 400, "the turn's time limit");
            Assert.True(m.blockInput.activeSelf && !m.sendTrue.activeSelf);
            Assert.Equal((0f, "0"), GameLesson.Result(kid, 4002));
        }
    }
}
