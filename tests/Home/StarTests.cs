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
    }
}
