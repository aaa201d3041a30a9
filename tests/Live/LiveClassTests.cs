using System;
using GameLiveClass;
using IxtaNix;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace Tests.Live
{
    public class LiveClassTests
    {
        [Fact]
        public void TheCountdownFollowsTheServersTimeAndJoinsTheClassWhenItStarts()
        {
            using var w = new World();
            var state = World.Server.State;
            LiveScene.Managers(w);
            LiveScene.Spinner();
            lock (state.Lock) state.ClockOffset = TimeSpan.FromHours(2); // the device's clock is two hours behind the server's
            try
            {
                var start = DateTime.Now.AddHours(2).AddSeconds(4).ToString("yyyy-MM-dd HH:mm:ss");
                DataManager.Instance._liveClassInfo = new IxtaNix.LiveClassInfo { _id = 7, _status = 0, _liveIndex = 1, _nameEn = "Animals", _urlImg = "/img/7.png",
                    _timeStart1 = start, _timeEnd1 = DateTime.Now.AddHours(2.5).ToString("yyyy-MM-dd HH:mm:ss"), _timeStart2 = start, _timeEnd2 = start };
                DataManager.Instance.ixtaNixConfig.sourceFrom = SOURCE_FROM.LIVECLASS;
                TMP_Text time = null;
                var home = LiveScene.Screen<HomeLiveClassController>("LiveClass", c =>
                {
                    c.anouncementVoice = new[] { AudioClip.Create("soon", 10, 1, 16000, false), AudioClip.Create("later", 10, 1, 16000, false) };
                    var btnTime = (GameObject)World.Get(c, "BtnTime");
                    btnTime.SetActive(false);
                    time = World.Child<TextMeshProUGUI>(btnTime.transform, "Time");
                    World.Set(btnTime.AddComponent<LiveClassCounDown>(), "_txt", time);
                    ((GameObject)World.Get(c, "BtnThamGiaLiveClass")).SetActive(false);
                    foreach (var line in new[] { "TextTimeLine1", "TextTimeline2" }) ((GameObject)World.Get(c, line)).AddComponent<TextMeshProUGUI>();
                });

                World.RunUntil(() => time.text.StartsWith("Tham gia sau"), 300, "the countdown");
                Assert.Matches(@"^Tham gia sau 00:0[0-4]$", time.text);
                Assert.Equal("Sắp diễn ra", ((GameObject)World.Get(home, "TextTimeLine1")).GetComponent<TMP_Text>().text);

                World.RunUntil(() => SceneManager.GetActiveScene().name == DEFINE.SCENE_GAME, 600, "joining the class");
                Assert.Equal(SOURCE_FROM.LIVECLASS, DataManager.Instance.ixtaNixConfig.sourceFrom);
                Assert.False(DataManager.Instance.ixtaNixConfig.mIsReplay);
                Assert.Equal(1, DataManager.Instance._liveClassInfo._status);
                Assert.NotNull(APIRequest.instance.dataGameLiveClass?.data);
            }
            finally { lock (state.Lock) state.ClockOffset = TimeSpan.Zero; }
        }
    
        /// <summary>The list's topic cell prefab: background, image, live badge with its text, the two start times.</summary>
        static ItemTopicLiveClassUser CellPrefab()
        {
            var cell = new GameObject("ItemLiveClass", typeof(RectTransform)).AddComponent<ItemTopicLiveClassUser>();
            cell.gameObject.SetActive(false);
            LiveScene.Fill(cell);
            foreach (var img in new[] { "Bg", "ImgTitle" }) ((GameObject)World.Get(cell, img)).AddComponent<ProceduralImage>();
            World.Child<Text>(((GameObject)World.Get(cell, "IconLive")).transform, "Time");
            var times = (GameObject)World.Get(cell, "groupTime");
            for (int i = 0; i < 4; i++) World.Child<Text>(times.transform, "T" + i);
            return cell;
        }

        [Fact]
        public void TheListCountsDownToTheNextClassFromTheServersTime()
        {
            using var w = new World();
            var state = World.Server.State;
            var api = LiveScene.Managers(w);
            LiveScene.Screen<SoundManager>();
            LiveScene.Spinner();
            api.userInfo = new UserInfo { info = new MainInfo(), users = new System.Collections.Generic.List<ProfileInfo> { new ProfileInfo { id = 5 } } };
            // The stand-in's next class starts tomorrow at 19:00; the server's clock says it is five minutes before.
            lock (state.Lock) state.ClockOffset = DateTime.Now.Date.AddDays(1).AddHours(19).AddMinutes(-5) - DateTime.Now;
            try
            {
                var list = LiveScene.Screen<LiveClassController>("LiveClass", c =>
                {
                    var scroller = c.GetComponentInChildren<EnhancedScrollerLiveClassController>(true);
                    scroller.scroller = World.Child<EnhancedUI.EnhancedScroller.EnhancedScroller>(scroller, "Scroller");
                    scroller.cellViewPrefab = CellPrefab();
                });
                ItemTopicLiveClassUser cell = null;
                World.RunUntil(() => (cell = list.GetComponentInChildren<ItemTopicLiveClassUser>()) != null, 300, "the list");
                World.Frames(2);

                var badge = (GameObject)World.Get(cell, "IconLive");
                Assert.True(badge.activeSelf);
                Assert.Matches(@"^0[45]:\d\d$", badge.GetComponentInChildren<Text>().text);
                Assert.Equal("19:00", ((GameObject)World.Get(cell, "groupTime")).transform.GetChild(2).GetComponent<Text>().text);
            }
            finally { lock (state.Lock) state.ClockOffset = TimeSpan.Zero; }
        }
    }
}
