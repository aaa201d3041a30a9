using System;
using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Live
{
    public class VideoCallTests
    {
        static VideoBabiCall CallAfterLesson(World w, int vipClassDays)
        {
            var api = LiveScene.Managers(w);
            Lesson L(int id) => new Lesson { id = id, name = "L" + id };
            api.dataUnit = new DataUnit { data = new List<Unit>
            {
                new Unit { info = new InfoUnit { id = 11, name = "Unit 1" }, lessons = new List<Lesson> { L(101), L(102) } },
                new Unit { info = new InfoUnit { id = 12, name = "Unit 2" }, lessons = new List<Lesson> { L(201), L(202) } },
            } };
            api.profileUser = new ProfileUser();
            api.userInfo = new UserInfo { info = new MainInfo { days_vip_class = vipClassDays } };
            DataManager.Instance.ixtaNixConfig.currentLevel = 5;
            VideoBabiCall.idLevel = 5; VideoBabiCall.idUnit = 11; VideoBabiCall.idLesson = 101;
            LocalStickerProfile.Instance.ResetDataLocalStickerData(); // the profile outlives a scene
            var call = w.Add<VideoBabiCall>();
            call.enabled = false;
            return call;
        }

        [Fact]
        public void AFreeUsersCallLessonUnlocksTheNextPartFromToday()
        {
            using var w = new World(online: false);
            var call = CallAfterLesson(w, 0);
            World.Call(call, "CalculateUnlockLessons");
            Assert.Equal(1, PlayerPrefs.GetInt("IndexPartMax5", 0));
            Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart5", "")));
            Assert.True(StickerManager.Instance.mIsUnlockStickerFromBabiCall);
        }

        [Fact]
        public void AVipUsersCallLessonNeedsNoTimedUnlock()
        {
            using var w = new World(online: false);
            var call = CallAfterLesson(w, 30);
            World.Call(call, "CalculateUnlockLessons");
            Assert.Equal(0, PlayerPrefs.GetInt("IndexPartMax5", 0));
            Assert.Equal("", PlayerPrefs.GetString("TimeUnlockPart5", ""));
            Assert.True(StickerManager.Instance.mIsUnlockStickerFromBabiCall);
        }

        [Fact]
        public void TheLessonsPointsReachTheServerWhenTheCallEnds()
        {
            using var w = new World();
            var state = World.Server.State;
            var user = LiveScene.SignIn("caller");
            var call = CallAfterLesson(w, 30);
            var popup = World.Child<PopupBabiCallController>(call, "Popup");
            popup.popupQuit = new GameObject("Quit");
            popup.popupError = new GameObject("Error");
            call.popUpController = popup;
            World.Set(call, "loading", new GameObject("Loading"));
            var keys = DataManager.Instance.jalnenixKeyInt;
            keys.idLevel = 5; keys.idUnit = 11; keys.idLesson = 101; keys.idPart = 7;

            World.Call(call, "EndVideo", (UnityEngine.Video.VideoPlayer)null);
            Server.ServerRecord sent = null;
            World.RunUntil(() => { lock (state.Lock) sent = state.Points.Find(p => p.Kind == "class" && p["profileid"] == user.ProfileId.ToString()); return sent != null; }, 600, "the point upload");

            Assert.Equal("101", sent["lessonid"]);
            Assert.Equal("100", sent["point"]);
            Assert.True(StickerManager.Instance.mIsUnlockStickerFromBabiCall);
        }
    }
}
