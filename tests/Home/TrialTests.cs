using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    public class TrialTests
    {
        /// <summary>
        /// A new child in the trial week (week0kid): the home offers the character, she picks the girl, and the home opens the
        /// trial lesson (12084, level 124) and its first part; the pause offers the step's swap, showing her character, and the
        /// swap saves the other flow that the server gave her and replays the part with that flow's steps; then the part is
        /// skipped, which scores every step 10.
        /// </summary>
        [Fact]
        public void TrialLesson_OpensAfterTheCharacter_SwapsToTheOtherFlow_ThenSkipsThePart()
        {
            using var w = new World();
            var u = World.User("week0kid");
            Assert.Equal(new[] { 12084 }, Kid.Home(w, u)._lessonNormal.Select(l => l._id));
            World.RunUntil(() => World.Find<IxtaNix.L1NewClass_IntroPanel>() != null, 300, "the character intro");
            World.Find<IxtaNix.L1NewClass_IntroPanel>().ChooseGender(false);

            World.Reach("GameIxtaNix");
            Assert.Equal(3001, DataManager.Instance.jalnenixKeyInt.idPart);
            // The flow the server gave her, and its second step: a video (BE_VIDEO) or a game (BE_GAME).
            var steps = new Dictionary<string, string> { ["BE_VIDEO"] = "30012", ["BE_GAME"] = "30013" };
            var (given, other) = u.Flow == "BE_VIDEO" ? ("BE_VIDEO", "BE_GAME") : ("BE_GAME", "BE_VIDEO");
            var player = World.Find<StatusManagerWhilePlayingGame>();
            var popup = Pause();
            Assert.Equal(new[] { "30011", steps[given] }, APIRequest.instance.upPoint.steps.Keys);
            popup.btnQuit.onClick.Invoke();
            Assert.True(((GameObject)World.Get(popup, "mSwap")).activeSelf);
            Assert.Equal(new[] { true, false }, ((List<GameObject>)World.Get(popup, "genderList")).Select(g => g.activeSelf));
            ((Button)World.Get(popup, "actionMainBtn")).onClick.Invoke();
            World.RunUntil(() => u.Flow == other, 300, "the swap");
            World.RunUntil(() => World.Find<StatusManagerWhilePlayingGame>() != player, 300, "the part again");

            ((Button)World.Get(Pause(), "btnSkip")).onClick.Invoke();
            World.Reach("PartRating");
            World.RunUntil(() => Kid.PointsFor(u, 3001).Any(), 600, "the point upload");
            Assert.Equal(new[] { "30011", steps[other] }, APIRequest.instance.upPoint.steps.Keys);
            Assert.Equal("10", Kid.PointsFor(u, 3001).Single()["point"]);
            Assert.Empty(w.Faults);
        }

        /// <summary>The pause button once the part's first step shows: the trial lesson's pause panel.</summary>
        static IxtaNix.L1New_QuitGamePopup Pause()
        {
            World.RunUntil(() => Object.FindObjectsOfType<MiniGameFrameWork.EduMiniGame>().Any(g => g.gameObject.activeInHierarchy), 1200, "the first step");
            World.Find<StatusManagerWhilePlayingGame>().buttonPause.GetComponent<Button>().onClick.Invoke();
            World.Frames(2);
            return World.Find<IxtaNix.L1New_QuitGamePopup>();
        }
    }
}
