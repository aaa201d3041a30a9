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
        /// A girl in the trial week: the home opens the trial lesson (12084, level 124) and its first part by itself; the pause
        /// offers the step's swap, showing her character, and the swap saves the other flow on the server and replays the part;
        /// then the part is skipped, which scores every step 10.
        /// </summary>
        [Fact]
        public void TrialLesson_OpensByItself_OffersTheSwap_ThenSkipsThePart()
        {
            using var w = new World();
            var u = Kid.New("trial-kid");
            (u.WeekIndex, u.Gender, u.Flow) = (0, 0, "BE_VIDEO");
            Assert.Equal(new[] { 12084 }, Kid.Home(w, u)._lessonNormal.Select(l => l._id));

            World.Reach("GameIxtaNix");
            Assert.Equal(3001, DataManager.Instance.jalnenixKeyInt.idPart);
            var player = World.Find<StatusManagerWhilePlayingGame>();
            var popup = Pause();
            popup.btnQuit.onClick.Invoke();
            Assert.True(((GameObject)World.Get(popup, "mSwap")).activeSelf);
            Assert.Equal(new[] { true, false }, ((List<GameObject>)World.Get(popup, "genderList")).Select(g => g.activeSelf));
            ((Button)World.Get(popup, "actionMainBtn")).onClick.Invoke();
            World.RunUntil(() => u.Flow == "BE_GAME", 300, "the swap");
            World.RunUntil(() => World.Find<StatusManagerWhilePlayingGame>() != player, 300, "the part again");

            ((Button)World.Get(Pause(), "btnSkip")).onClick.Invoke();
            World.Reach("PartRating");
            World.RunUntil(() => Kid.PointsFor(u, 3001).Any(), 600, "the point upload");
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
