using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Tests.Support;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Tests.Support.World;
using DEFINE = IxtaNix.DEFINE;

namespace Tests.Data
{
    /// <summary>The shared rules of Define (src/Utils.cs) and IxtaNix.DEFINE that the screens' jobs rest on.</summary>
    public class DefineTests
    {
        [Fact]
        public void ServerClock_DecidesTodayTheDaysLearnedAndTheNewDayReset()
        {
            using var w = new World();
            var u = User("clock-kid");
            u.CreatedAt = new DateTime(2030, 1, 7, 12, 0, 0);
            var (api, _) = w.Splash();
            Assert.True((DEFINE.GetTimeCurrent() - DateTime.Now).Duration() < TimeSpan.FromMinutes(1));

            Assert.True(Await(api.RequestConfig(), "the config request"));
            SignIn(api, u);
            api.dataConfig.data.current_time = "2030-01-10 08:00:00";
            Assert.Equal(new DateTime(2030, 1, 10, 8, 0, 0), DEFINE.GetTimeCurrent());
            Assert.Equal(2, DEFINE.getDayLearn());

            void Check(string stored, string reset, string expectPopup, string expectStored)
            {
                if (stored == null) PlayerPrefs.DeleteKey(DEFINE.KEY_TIME_LOGIN); else PlayerPrefs.SetString(DEFINE.KEY_TIME_LOGIN, stored);
                PlayerPrefs.SetString(DEFINE.KEY_RESET_LOGIN, reset);
                PlayerPrefs.SetString(DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.YES);
                DEFINE.checkNewDay();
                Assert.Equal(expectPopup, PlayerPrefs.GetString(DEFINE.KEY_SHOW_POPUP_FULL));
                Assert.Equal(expectStored, PlayerPrefs.GetString(DEFINE.KEY_TIME_LOGIN));
            }
            // The server's day, not the device's, is the one compared with the last login.
            Check("01/09/2030", DataInfo.YES, DataInfo.NO, "01/10/2030");
            Check("01/10/2030", DataInfo.YES, DataInfo.YES, "01/10/2030");
            Check("01/08/2030", DataInfo.NO, DataInfo.YES, "01/08/2030");
            Check("not a date", DataInfo.YES, DataInfo.NO, "01/10/2030");
            Check(null, DataInfo.NO, DataInfo.NO, "01/10/2030");
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DEFINE.KEY_RESET_LOGIN));
        }

        [Fact]
        public void Stars_ComeFromTheScoreBands()
        {
            using var w = new World(online: false);
            var (_, dm) = w.Splash();
            var bands = new[] { (-5, 0), (0, 0), (1, 1), (30, 1), (31, 2), (79, 2), (80, 3), (100, 3) };
            foreach (var (point, stars) in bands) Assert.Equal(stars, Define.getStarByPoint(point));

            // A rated part always has at least one star.
            dm.ShowPartRatingScene(0);
            Assert.Equal(1, dm.jalnenixKeyInt.numberStar);
            dm.ShowPartRatingScene(79.5f);
            Assert.Equal(2, dm.jalnenixKeyInt.numberStar);
        }

        [Fact]
        public void LevelIds_MapBothWays_UnknownsFallBack_TheServersLevelListWins()
        {
            int[] english = { 124, 125, 130, 153, 157 }, math = { 31, 34, 60, 61, 62, 63, 64 };
            for (int i = 0; i < english.Length; i++)
            {
                Assert.Equal(i + 1, Define.getLevelByLevelId(english[i]));
                Assert.Equal(english[i], Define.GetLevelIdByLevel(i + 1));
                Assert.Equal(i + 1, Define.GetLevelByLevelId_Babi(english[i] - 100));
                Assert.Equal(english[i] - 100, Define.GetLevelIdByLevel_Babi(i + 1));
            }
            for (int i = 0; i < math.Length; i++)
            {
                Assert.Equal(i + 1, Define.getLevelByLevelIdMath(math[i]));
                Assert.Equal(math[i], Define.getLevelIdByLevelMath(i + 1));
            }
            Assert.Equal(0, Define.getLevelByLevelId(24));
            Assert.Equal(0, Define.GetLevelIdByLevel(6));
            Assert.Equal(0, Define.GetLevelByLevelId_Babi(124));
            Assert.Equal(0, Define.GetLevelIdByLevel_Babi(0));
            Assert.Equal(1, Define.getLevelByLevelIdMath(999));
            Assert.Equal(31, Define.getLevelIdByLevelMath(8));

            using var w = new World();
            var (api, _) = w.Splash();
            bool? ok = null;
            api.StartCoroutine(api.ApiGetListLevel(r => ok = r));
            World.RunUntil(() => ok != null, 3000, "the level list");
            var first = api.dataHome.data.First();
            Assert.Equal(first.id, Define.GetLevelIdByLevel(first.levelId));
            Assert.Equal(130, Define.GetLevelIdByLevel(3));
        }

        static ProfileUser Profile(bool newVersion, string[] finishedL1, string[] trialFinished, string partsDone = "{}") =>
            JsonConvert.DeserializeObject<ProfileUser>($@"{{""resultCode"":1,""is_new_class_version_over_2025"":{newVersion.ToString().ToLower()},""data"":{{
                ""levelInfos"":{{""24"":{{""lessonFinished"":{JsonConvert.SerializeObject(trialFinished)}}}}},
                ""levelInfosClass"":{{""124"":{{""lessonFinished"":{JsonConvert.SerializeObject(finishedL1)},""partPoints"":{partsDone}}}}}}}}}");

        [Fact]
        public void L1AndTrialCompletion_FollowTheProfilesFinishedLessonsAndParts()
        {
            using var w = new World(online: false);
            var (api, dm) = w.Splash();
            api.profileUser = null;
            Assert.False(DEFINE.isCompleteL1());
            Assert.False(Define.isCompleteFreeTrialLesson());

            api.profileUser = Profile(false, new string[0], new[] { "243" }, "{\"9001\":80}");
            Assert.False(DEFINE.isCompleteL1());
            dm.ixtaNixConfig.partFinishL1MKT = "";
            Assert.False(DEFINE.isCompleteL1ByMKT());
            dm.ixtaNixConfig.partFinishL1MKT = "9001";
            Assert.True(DEFINE.isCompleteL1ByMKT());
            dm.ixtaNixConfig.partFinishL1MKT = "9002";
            Assert.False(DEFINE.isCompleteL1ByMKT());
            Assert.True(Define.isCompleteFreeTrialLesson());

            api.profileUser = Profile(true, new[] { "12084" }, new[] { "243" });
            Assert.True(DEFINE.isCompleteL1());
            Assert.True(DEFINE.isCompleteL1ByMKT());
            // Newer class versions take the trial lesson from the L1 config list.
            dm.jalnenixConfigL1.listLessonIDForL1New = new List<string> { "245" };
            Assert.False(Define.isCompleteFreeTrialLesson());
            dm.jalnenixConfigL1.listLessonIDForL1New = new List<string> { "243" };
            Assert.True(Define.isCompleteFreeTrialLesson());

            dm.ixtaNixConfig.currentLevel = 124;
            dm.ixtaNixConfig.weekIndex = 0;
            Assert.True(DEFINE.isL1(12084) && DEFINE.isWeek0Level1());
            Assert.False(DEFINE.isL1(12085));
            dm.ixtaNixConfig.weekIndex = 1;
            Assert.False(DEFINE.isWeek0Level1());
            dm.ixtaNixConfig.currentLevel = 125;
            Assert.False(DEFINE.isL1(12084));
        }
    }
}
