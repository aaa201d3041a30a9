using System.Linq;
using Tests.Support;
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
            var u = Kid.New("math-kid");
            Kid.Scored(u, 311, 3111, 90, "math"); Kid.Scored(u, 311, 3112, 90, "math");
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

        static MathManager Map()
        {
            World.Reach("Math_1");
            var math = World.Find<MathManager>();
            World.RunUntil(() => math.mathLessons.Count > 0, 600, "the Math map");
            return math;
        }
    }
}
