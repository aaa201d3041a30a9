using System;
using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Live
{
    public class VideoCallTests
    {
        /// <summary>
        /// Lesson 601 from the start, its speaking part already scored: the child plays its last part, the lesson's report
        /// opens, then its call part plays as a video call whose points reach the server, and the home's next lesson is 602.
        /// </summary>
        [Fact]
        public void TheCallPartPlaysAfterTheLessonsPartsAndItsPointsFinishTheLessonAndUnlockTheNext()
        {
            using var w = new World();
            var u = World.User("callkid");
            var state = World.Server.State;
            List<Server.ServerRecord> Calls() { lock (state.Lock) return state.Points.Where(p => p["profileid"] == u.ProfileId.ToString() && p["partid"] == "6013").ToList(); }
            int callsBefore = Calls().Count;
            var home = LiveClassTests.Home(w, u);
            home._lessonClassCurrent.OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 300, "the lesson's parts");
            parts.Single(p => p._data._idPart == 6012).OnClickPart();
            World.Reach(IxtaNix.DEFINE.SCENE_GAME);
            World.Reach(IxtaNix.DEFINE.SCENE_HOME);
            World.RunUntil(() => DataManager.Instance.jalnenixKeyBool.isLessonComplete, 600, "the lesson's report");

            World.Find<IxtaNix.HomeManager>()._partJalnenixCall.OnClickPart();
            World.Reach(IxtaNix.DEFINE.SCENE_VIDEO_CALL);
            // The call's intro plays while the lesson's video is fetched.
            var intro = World.Find<VideoBabiCall>().vpWait;
            World.RunUntil(() => intro.isPlaying, 30, "the call's intro");
            Assert.Equal("NormalIntro", intro.clip.name);
            World.Reach(IxtaNix.DEFINE.SCENE_HOME, 1200);

            var call = Calls().Skip(callsBefore).Single();
            Assert.Equal(("601", "60", "100"), (call["lessonid"], call["unitid"], call["point"]));
            home = World.Find<IxtaNix.HomeManager>();
            World.RunUntil(() => home._lessonNormal.Count > 0, 600, "the home's lessons");
            Assert.Equal(601, home._lessonLearned.Single()._id);
            Assert.Equal(602, home._lessonNormal[0]._id);
            // A free child's next part unlocks from today (level 124's keys).
            Assert.Equal(1, PlayerPrefs.GetInt("IndexPartMax124", 0));
            Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart124", "")));
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// On the weekly home the unit list holds only the week's unit; a VIP child's call finds the next unit in the
        /// level's units, unlocks the sticker and needs no timed unlock.
        /// </summary>
        [Fact]
        public void AVipChildsCallFindsTheNextUnitInTheLevelsUnitsAndNeedsNoTimedUnlock()
        {
            using var w = new World(online: false);
            var (api, dm) = w.Splash();
            Lesson L(int id) => new Lesson { id = id, name = "L" + id };
            Unit U(int id, params int[] lessons) => new Unit { info = new InfoUnit { id = id, name = "Unit " + id }, lessons = lessons.Select(L).ToList() };
            api.allUnit = new DataUnit { data = new List<Unit> { U(11, 101, 102), U(12, 201, 202) } };
            api.dataUnit = new DataUnit { data = new List<Unit> { U(11, 101, 102) } };
            api.profileUser = new ProfileUser();
            api.userInfo = new UserInfo { info = new MainInfo { days_vip_class = 30 } };
            dm.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
            dm.ixtaNixConfig.currentLevel = 5;
            VideoBabiCall.idLevel = 5; VideoBabiCall.idUnit = 11; VideoBabiCall.idLesson = 101;
            LocalStickerProfile.Instance.ResetDataLocalStickerData(); // the profile outlives a scene
            var call = w.Add<VideoBabiCall>();
            call.enabled = false;

            World.Call(call, "CalculateUnlockLessons");

            Assert.True(StickerManager.Instance.mIsUnlockStickerFromBabiCall);
            Assert.Equal(0, PlayerPrefs.GetInt("IndexPartMax5", 0));
            Assert.Equal("", PlayerPrefs.GetString("TimeUnlockPart5", ""));
        }
    }
}
