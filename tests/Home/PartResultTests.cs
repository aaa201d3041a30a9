using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class PartResultTests
    {
        /// <summary>The step games' scores as the lesson player holds them when the last step ends.</summary>
        static void StepsScored(HomeScene s, int lesson, int part, params float[] points)
        {
            var k = s.Dm.jalnenixKeyInt;
            (k.idUnit, k.idLesson, k.idPart) = (lesson / 10, lesson, part);
            s.Dm.jalnenixKeyString.part_Code = "P" + part;
            s.Api.upPoint = new UpPoint { steps = points.Select((p, i) => (p, i)).ToDictionary(x => (part * 10 + x.i + 1).ToString(), x => new StepInfo { point = x.p, typeGame = "choose", rateTimeOut = "0", result = new Dictionary<string, InfoPerRound>() }) };
            // StatusManagerWhilePlayingGame.GoToPartRatingScene, before the rating scene loads.
            s.Dm.ShowPartRatingScene(s.Dm.CalAvgPoint());
        }

        internal static IxtaNix.PartResultController RatingScene()
        {
            var c = World.Fill(new GameObject("PartResult", typeof(RectTransform)).AddComponent<IxtaNix.PartResultController>());
            ((GameObject)World.Get(c, "AnimationStar")).AddComponent<starFxController>();
            return c;
        }

        /// <summary>The last part of a lesson ends: the rating scene sends the steps' average to the server with the lesson's sticker, which the server unlocks, and shows the band's words.</summary>
        [Fact]
        public void FinalPart_AverageReachesTheServerAndUnlocksTheSticker()
        {
            using var s = new HomeScene("result-kid");
            s.LoadProfile();
            s.Dm.ixtaNixConfig.mStickerId = 111;
            s.Dm.jalnenixKeyBool.isPartFinal = true;
            StepsScored(s, 111, 1113, 100, 50);

            var c = RatingScene();
            World.RunUntil(() => World.Server.State.PointsOf(s.User.ProfileId).Any(), 300, "the point upload");

            var rec = World.Server.State.PointsOf(s.User.ProfileId).Single();
            Assert.Equal(("111", "1113", "75"), (rec["lessonid"], rec["partid"], rec["point"]));
            Assert.Equal("111", rec["stickerid"]);
            Assert.Contains("111", s.User.UnlockedStickers);
            Assert.Equal(2, s.Dm.jalnenixKeyInt.numberStar);
            Assert.Equal("Perfect!", ((UnityEngine.UI.Text)World.Get(c, "textGoodJob")).text);
            Assert.Equal(75f, s.Dm.jalnenixDictionary.dicTotalPart["P1113"]);
            Assert.Empty(s.Faults);
        }
    }
}
