using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    public class MathTests
    {
        /// <summary>
        /// A free child who finished Math lesson 311: the Math icon opens the level's map with the server's seven Math levels
        /// and the next lesson current; its parts are played from their tiles, each sending its points, until the day's two free
        /// parts are used up and the third part opens the register-for-Math popup instead.
        /// </summary>
        [Fact]
        public void Math_FromItsIcon_LevelsALessonItsParts_UntilTheFreeDailyLimit()
        {
            using var w = new World();
            var u = World.User("mathkid");
            Kid.Home(w, u).OnClickMath();

            var math = Map();
            Assert.Equal(new[] { 31, 34, 60, 61, 62, 63, 64 }, math.mathLevels.Select(l => l.idLevel));
            Assert.Equal(new[] { (311, true), (312, false) }, math.mathLessons.Select(l => (l.idLesson, l.isComplete)));
            Assert.Equal(312, math.mathLessonCurrent.idLesson);
            math.mathLessonCurrent.OnClickLesson();
            foreach (var part in new[] { 3121, 3122 })
            {
                World.RunUntil(() => math.mathParts.Count == 3, 600, "the lesson's parts");
                math.mathParts.Single(p => p.isCurrentActive && !p.isComplete).OnClickPart();
                World.Reach("GameIxtaNix");
                Assert.Equal(part, DataManager.Instance.getIdPart());
                Kid.PlayChooseStep();
                World.Reach("PartRating");
                World.RunUntil(() => Kid.PointsFor(u, part).Any(), 600, "the point upload");
                // Back on the map, the lesson opens again.
                math = Map();
            }

            World.RunUntil(() => math.mathParts.Count == 3, 600, "the lesson's parts");
            Assert.Equal(0, DataManager.Instance.jalnenixMathConfig.maxPartOnDayFreeUserMath);
            math.mathParts.Single(p => p.isCurrentActive && !p.isComplete).OnClickPart();
            World.Frames(30);
            Assert.NotNull(World.Find<MathPopupRequireVip>());
            Assert.Equal("Math_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// A Math subscriber who finished lesson 311 (mathreportkid): the report tile of the lesson she is on (312) is locked and
        /// shows the lock notice; lesson 311's report tile opens its report, a row per part with its point.
        /// </summary>
        [Fact]
        public void MathReport_LockedUntilTheLessonIsDone_ThenShowsTheLessonsParts()
        {
            using var w = new World();
            var u = World.User("mathreportkid");
            World.Server.State.SetVipDays(u.Id, 30, "math");
            Kid.Home(w, u).OnClickMath();
            var math = Map();
            math.mathLessonCurrent.OnClickLesson();
            World.RunUntil(() => math.mathPartReports.Count == 1, 600, "lesson 312's parts");
            math.mathPartReports[0].OnClickPartReport();
            World.Frames(5);
            var notice = World.Find<MathPopup>();
            Assert.Equal(STATE_POPUP_MATH.LIMIT_PART_COMPLETE_PREVIOUS, notice.statePopup);
            notice.OnClose();

            math.OnClickBackToLesson(true);
            World.Frames(60);
            math.mathLessons.Single(l => l.idLesson == 311).OnClickLesson();
            World.RunUntil(() => math.mathParts.Count == 2 && math.mathPartReports.Count == 1, 600, "lesson 311's parts");
            math.mathPartReports[0].OnClickPartReport();
            MathLessonReport report = null;
            World.RunUntil(() => (report = World.Find<MathLessonReport>()) != null, 600, "the report");
            World.RunUntil(() => !((GameObject)World.Get(report, "Loading")).activeSelf, 600, "the report's sections");
            Assert.Equal(new[] { ("Part 1", "90"), ("Part 2", "60") }, ((Transform)World.Get(report, "partInfoParent")).GetComponentsInChildren<MartPartInfoReport>().Select(p => (((Text)World.Get(p, "txtName")).text, ((Text)World.Get(p, "txtScore")).text)));
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// A free child one part from the end of Math level 1 (mathlevelkid): the level is not finished until she plays lesson 312's
        /// last part; then, leaving the lesson, its congratulation shows with the level's number, and its button opens level 2's map.
        /// </summary>
        [Fact]
        public void MathLevel_LastPartPlayed_CongratulatesAndOpensTheNextLevel()
        {
            using var w = new World();
            var u = World.User("mathlevelkid");
            Kid.Home(w, u).OnClickMath();
            var math = Map();
            Assert.False(DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath);
            math.mathLessonCurrent.OnClickLesson();
            World.RunUntil(() => math.mathParts.Count == 3, 600, "the lesson's parts");
            math.mathParts.Single(p => p.isCurrentActive && !p.isComplete).OnClickPart();
            World.Reach("GameIxtaNix");
            Assert.Equal(3123, DataManager.Instance.getIdPart());
            Kid.PlayChooseStep();
            World.Reach("PartRating");

            // Back on the map, the lesson's report opens; she closes it and goes back from the lesson to the map.
            math = Map();
            MathLessonReport report = null;
            World.RunUntil(() => (report = World.Find<MathLessonReport>()) != null, 600, "the report");
            report.OnClose();
            World.Frames(60);
            math.OnClickBackToLesson(true);
            MathPopup popup = null;
            World.RunUntil(() => (popup = World.Find<MathPopup>()) != null && popup.statePopup == STATE_POPUP_MATH.CONGRATULATION_COMPLETE_LEVEL, 1200, "the congratulation");
            Assert.EndsWith(" 1", ((Text)World.Get(popup, "txtContent")).text);
            popup.OnAction();
            math = Map("Math_2");
            Assert.Equal(341, math.mathLessonCurrent.idLesson);
            Assert.Empty(w.Faults);
        }

        static MathManager Map(string scene = "Math_1")
        {
            World.Reach(scene);
            var math = World.Find<MathManager>();
            World.RunUntil(() => math.mathLessons.Count > 0, 600, "the Math map");
            return math;
        }
    }
}
