using System.Linq;
using Newtonsoft.Json;
using Tests.Support;
using TMPro;
using Xunit;

namespace Tests.Home
{
    public class StarTests
    {
        /// <summary>The trial header adds up each trial part's stars from the profile's part points: up to 30 is one star, under 80 two, 80 and more three.</summary>
        [Fact]
        public void TrialHeader_StarsFollowTheScoreBands()
        {
            using var w = new World(online: false);
            var data = w.Add<DataManager>();
            data.ixtaNixConfig = new IxtaNixConfig { currentLevel = 1 };
            data.jalnenixState = new JalnenixState { JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH };
            var api = w.Add<APIRequest>();
            World.Frames();
            api.profileUser = JsonConvert.DeserializeObject<ProfileUser>("{\"data\":{\"levelInfos\":{\"1\":{\"partPoints\":{\"11\":30,\"12\":31,\"13\":79.5,\"14\":80,\"15\":100}}}}}");
            TrialPartID.ClearL1ListParts();
            foreach (var id in new[] { 11, 12, 13, 14, 16 }) TrialPartID.trialPartIDs.Add(new TrialPartData { partID = id });

            var panel = w.Add<PointToStarPanel>();
            var stars = World.Child<TextMeshProUGUI>(panel, "Stars");
            World.Set(panel, "starsNumber", stars);
            panel.InitPanel();

            // 1 + 2 + 2 + 3; part 15 is not a trial part and part 16 has no score yet.
            Assert.Equal("8", stars.text);
            TrialPartID.ClearL1ListParts();
        }

        /// <summary>The part's stars (rating scene) and a lesson's stars (home card, report) at the band edges; an unscored lesson has none.</summary>
        [Fact]
        public void PartAndLessonStars_FollowTheBandEdges()
        {
            using var w = new World(online: false);
            var data = w.Add<DataManager>();
            data.jalnenixKeyInt = new JalnenixKeyInt();
            int Part(float p) { data.ShowPartRatingScene(p); return data.jalnenixKeyInt.numberStar; }
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { 0f, 30f, 30.5f, 79.9f, 80f }.Select(Part));
            Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, new[] { 0, 1, 30, 31, 79, 80 }.Select(Define.getStarByPoint));
        }
    }
}
