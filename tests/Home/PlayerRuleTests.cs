/*
 * Drives the lesson player's pause panel through all three of its buttons in one session. A kid
 * starts part 1111 from the home; Continue must restore time and close the panel with the step
 * still showing; Restart must bring up a new player object; Quit from that reloaded part must
 * return home in the QUIT state with no points uploaded for 1111. TapPause leaves Time.timeScale
 * at 0, so the finally block resets it even when an assertion fails.
 */
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    /// <summary>The lesson player's pause panel (GameIxtaNix).</summary>
    public class PlayerRuleTests
    {
        [Fact]
        public void PausePanel_FreezesTheStep_ContinueResumes_RestartReloadsThePart_QuitGoesHomeWithNoPoints()
        {
            using var w = new World();
            var u = Kid.New("pause-kid");
            Kid.Parts(Kid.Home(w, u), 111)[0].OnClickPart();
            World.Reach("GameIxtaNix");
            var player = World.Find<StatusManagerWhilePlayingGame>();
            try
            {
                var step = FirstStep();
                TapPause(player).btnContinue.onClick.Invoke();
                World.Frames();
                Assert.Equal(1f, Time.timeScale);
                Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));
                Assert.True(step.gameObject.activeInHierarchy);

                TapPause(player).btnRestart.onClick.Invoke();
                // Restart is detected by identity: the reloaded part has a different
                // StatusManagerWhilePlayingGame, so it has to be fetched again before the next
                // pause.
                World.RunUntil(() => World.Find<StatusManagerWhilePlayingGame>() != player, 300, "the part again");
                player = World.Find<StatusManagerWhilePlayingGame>();
                // Waits for the reloaded part's first step so that the pause lands on a running
                // step; the returned step is not needed here.
                FirstStep();
                TapPause(player).btnQuit.onClick.Invoke();
                World.Reach("HomeIxtaNix");
                Assert.Equal(STATE_GAME.QUIT, DataManager.Instance.jalnenixState.stateGame);
                Assert.Empty(Kid.PointsFor(u, 1111));
                Assert.Empty(w.Faults);
            }
            finally { Time.timeScale = 1f; }
        }

        static EduMiniGame FirstStep()
        {
            EduMiniGame step = null;
            // The assignment inside the predicate keeps the active step that ended the wait, so
            // the caller gets that exact object.
            World.RunUntil(() => (step = Object.FindObjectsOfType<EduMiniGame>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null, 1200, "the first step");
            return step;
        }

        /// <summary>The pause button: the game freezes under the pause panel.</summary>
        static PanelQuit TapPause(StatusManagerWhilePlayingGame player)
        {
            player.buttonPause.GetComponent<Button>().onClick.Invoke();
            var panel = GameObject.FindGameObjectWithTag("PanelQuit")?.GetComponent<PanelQuit>();
            Assert.NotNull(panel);
            // Checked before World.Frames runs, so the zero time scale comes from the click
            // itself.
            Assert.Equal(0f, Time.timeScale);
            World.Frames();
            return panel;
        }
    }
}
