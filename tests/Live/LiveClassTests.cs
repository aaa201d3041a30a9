using System;
using System.Linq;
using GameLiveClass;
using MiniGameFrameWork;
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
                    scroller.gameObject.SetActive(true);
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
    
        /// <summary>A video file of the given length (an MP4 header, which is all the player reads).</summary>
        static string Video(int seconds)
        {
            var path = System.IO.Path.Combine(Application.persistentDataPath, "live.mp4");
            byte[] B(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            var mvhd = new System.Collections.Generic.List<byte>();
            mvhd.AddRange(B(28)); mvhd.AddRange(System.Text.Encoding.ASCII.GetBytes("mvhd")); mvhd.AddRange(new byte[12]); mvhd.AddRange(B(1000)); mvhd.AddRange(B((uint)seconds * 1000));
            var file = new System.Collections.Generic.List<byte>(B(36)); file.AddRange(System.Text.Encoding.ASCII.GetBytes("moov")); file.AddRange(mvhd);
            System.IO.File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        static GameObject Prefab(string name, params string[] children)
        {
            var go = new GameObject(name, typeof(RectTransform));
            foreach (var c in children) new GameObject(c, typeof(RectTransform)).transform.SetParent(go.transform);
            return go;
        }

        /// <summary>The game scene's live-class player for a class (its video, its games under listGameObject), the user signed in.</summary>
        static LiveClassControler Player(World w, InfolLiveClass info, GameObject games, params global::Data[] steps)
        {
            var api = LiveScene.Managers(w);
            var user = LiveScene.SignIn("live");
            var profile = DataManager.Instance.jalnenixKeyProfile;
            profile.profileid = user.ProfileId.ToString(); profile.userId = user.Id.ToString(); profile.token = World.Server.State.TokenOf(user);
            DataManager.Instance.ixtaNixConfig.mIdTopicLiveClass = info.id.ToString();
            LiveScene.Screen<SoundManager>();
            api.userInfo = new UserInfo { info = new MainInfo(), users = new System.Collections.Generic.List<ProfileInfo> { new ProfileInfo { id = user.ProfileId, avatar = "" } } };
            api.dataGameLiveClass = new DataGameLiveClass { data = new DataLiveClass { info = info, games = steps.ToList() } };

            var video = Prefab("Video", "Player", "Tap", "Cover");
            video.transform.GetChild(0).gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
            video.transform.GetChild(0).gameObject.AddComponent<RawImage>();
            video.transform.GetChild(1).gameObject.AddComponent<Button>();
            video.transform.GetChild(2).gameObject.AddComponent<Image>();
            var ranking = Prefab("PanelXepHang").AddComponent<PanelXepHangLiveClass>();
            LiveScene.Fill(ranking);
            ranking.ImgKhen = ranking.gameObject.AddComponent<Image>();
            ranking.ListSpriteKhen = new[] { "good", "perfect", "excellent" }.Select(n => Sprite.Create(new Texture2D(1, 1) { name = n }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
            ranking.ListSao = new[] { Prefab("Star0", "On"), Prefab("Star1", "On"), Prefab("Star2", "On") };
            foreach (var star in ranking.ListSao) { star.transform.SetParent(ranking.transform); star.transform.GetChild(0).gameObject.SetActive(false); }
            var final = Prefab("PanelFinal", "Cup1", "Cup2", "Cup3").AddComponent<PanelFinalLiveClass>();
            final.listCupFinal = new[] { 0, 1, 2 }.Select(i => final.transform.GetChild(i).gameObject).ToArray();
            foreach (var cup in final.listCupFinal) cup.SetActive(false);

            return LiveScene.Screen<LiveClassControler>("PanelLiveClass", c =>
            {
                c.Video = video; c.PanelXepHangPrefab = ranking.gameObject; c.PanelFinalLiveClass = final.gameObject; c.listGameObject = games;
                c.mLoadingTxt.AddComponent<TextMeshProUGUI>();
                c.mLoadingTxt.SetActive(false); c.mPopupFakeServerError.SetActive(false); c.popupErrorInternet.SetActive(false);
                for (int i = 0; i < 2; i++) World.Child<Slider>(c.Progress.transform, "Bar" + i);
            });
        }

        [Fact]
        public void TheClassVideoOpensItsGameOnTimeAndSendsItsScoreAsStarsThenTheCup()
        {
            using var w = new World();
            // The game scene puts the class's games under the player and hands their final score to its status manager.
            var games = Prefab("Games", "MiniGame");
            Prefab("Content").transform.SetParent(games.transform.GetChild(0));
            var game = games.transform.GetChild(0).gameObject.AddComponent<EduMiniGame>();
            game.gameObject.SetActive(false);
            game.SetGameId(901);
            var status = new GameObject("Status"); status.SetActive(false);
            var manager = status.AddComponent<StatusManagerWhilePlayingGame>();
            manager._isLiveClass = true;
            game.RegisterUpFinalPointHandler(manager.SetFinalGameScore);
            var player = Player(w, new InfolLiveClass { id = 7, name = "Animals", imagePath = "/img/7.png", videoPath = Video(8), videoPath2 = "", playingTime = "0" },
                games, new global::Data { appearanceTime = 1, rankingTime = 3 });
            var profile = DataManager.Instance.jalnenixKeyProfile;

            World.RunUntil(() => game.gameObject.activeSelf && game.GetGameState() == GameState.State_GamePlay, 300, "the game at 1 s");
            game.OnRecievePlayerAnswer(true, Vector3.zero);
            Server.ServerRecord sent = null;
            World.RunUntil(() => { lock (World.Server.State.Lock) sent = World.Server.State.Points.Find(p => p.Kind == "liveclass" && p["profileid"] == profile.profileid); return sent != null; }, 300, "the score upload at 3 s");
            Assert.Equal("901", sent["gameid"]);
            Assert.Equal("100", sent["point"]);
            Assert.Equal("7", sent["liveid"]);

            var shown = player.ParentUI.GetComponentInChildren<PanelXepHangLiveClass>(true);
            World.RunUntil(() => shown.ListSao[2].transform.GetChild(0).gameObject.activeSelf, 150, "three stars");
            Assert.Equal("excellent", shown.ImgKhen.sprite.texture.name);

            PanelFinalLiveClass cupPanel = null;
            World.RunUntil(() => (cupPanel = player.ParentUI.GetComponentInChildren<PanelFinalLiveClass>(true)) != null, 300, "the final screen");
            Assert.Equal(new[] { false, false, true }, cupPanel.listCupFinal.Select(c => c.activeSelf).ToArray());
        }

        [Fact]
        public void AStalledClassVideoIsReloadedThenSwitchedToTheBackup()
        {
            using var w = new World();
            string primary = Video(600);
            var player = Player(w, new InfolLiveClass { id = 8, name = "Colours", imagePath = "", videoPath = primary, videoPath2 = "https://cdn.learnapp.example/live/8-backup.mp4", playingTime = "5" }, Prefab("Games"));
            UnityEngine.Video.VideoPlayer Vp() => (UnityEngine.Video.VideoPlayer)World.Get(player, "vp");
            World.RunUntil(() => Vp() != null && Vp().isPlaying, 120, "the class video");
            Assert.True(Vp().time >= 5);

            System.IO.File.Delete(primary); // the primary stream is gone: the first reload fails too
            var first = Vp();
            World.Call(player, "FakeVideoStuck");
            World.RunUntil(() => player.mLoadingTxt.activeSelf, 200, "the stall notice");
            World.RunUntil(() => Vp() != first, 300, "the reload of the primary");
            Assert.Equal(primary, Vp().url);
            World.RunUntil(() => Vp().url.StartsWith("https://") && Vp().isPlaying, 600, "the switch to the backup 15 s later");
            World.Frames(3);
            Assert.False(player.mLoadingTxt.activeSelf);
            Assert.False(player.mPopupFakeServerError.activeSelf);
            Assert.True(Vp().time >= 5);
        }
    }
}
