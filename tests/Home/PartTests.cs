using System.Linq;
using Tests.Support;
using Xunit;

namespace Tests.Home
{
    public class PartTests
    {
        /// <summary>
        /// A new child taps lesson 111 and its first part: the lesson player plays the choose step and the video, the result
        /// scene sends the steps' average to the server, then opens the lesson's next part by itself.
        /// </summary>
        [Fact]
        public void Part_PlayedFromItsTile_ItsPointsReachTheServer_ThenTheNextPartOpens()
        {
            using var w = new World();
            var u = Kid.New("part-kid");
            var parts = Kid.Parts(Kid.Home(w, u), 111);

            parts[0].OnClickPart();
            World.Reach("GameIxtaNix");
            Kid.PlayChooseStep();
            World.Reach("PartRating");
            World.RunUntil(() => Kid.PointsFor(u, 1111).Any(), 600, "the point upload");
            var rec = Kid.PointsFor(u, 1111).Single();
            // The choose step scored 50 and the video 100.
            Assert.Equal(("111", "75"), (rec["lessonid"], rec["point"]));

            World.Reach("GameIxtaNix");
            Assert.Equal(1112, DataManager.Instance.jalnenixKeyInt.idPart);
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// The last part of a lesson: the result scene shows the average's stars and words and sends the lesson's sticker with
        /// the points, which the server unlocks; back on the home the lesson's report opens by itself.
        /// </summary>
        [Fact]
        public void LastPart_ResultShowsItsStars_TheStickerUnlocks_ThenTheReportOpens()
        {
            using var w = new World();
            var u = World.User("lastpartkid");
            var parts = Kid.Parts(Kid.Home(w, u), 111);
            Assert.True(parts[2]._data._isCurrentActive && parts[2]._data._isPartFinal);

            parts[2].OnClickPart();
            World.Reach("GameIxtaNix");
            Kid.PlayChooseStep();
            World.Reach("PartRating");
            var result = World.Find<IxtaNix.PartResultController>();
            World.RunUntil(() => Kid.PointsFor(u, 1113).Any(), 600, "the point upload");
            // 75 is two stars.
            Assert.Equal(2, ((UnityEngine.GameObject)World.Get(result, "AnimationStar")).GetComponent<starFxController>().ea);
            Assert.Equal("Perfect!", ((UnityEngine.UI.Text)World.Get(result, "textGoodJob")).text);
            Assert.Equal(("75", "111"), (Kid.PointsFor(u, 1113).Single()["point"], Kid.PointsFor(u, 1113).Single()["stickerid"]));
            Assert.Contains("111", u.UnlockedStickers);

            World.Reach("HomeIxtaNix");
            World.RunUntil(() => World.Find<IxtaNix.LesonReportController>()?.gameObject.scene.handle > 0, 600, "the lesson's report");
            Assert.Empty(w.Faults);
        }
    }
}
