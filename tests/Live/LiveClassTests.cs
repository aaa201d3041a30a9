using System;
using IxtaNix;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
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
    }
}
