/*
 * Runs the week's live class from the home against the server, with the server's clock shifted so
 * that the class's first session is a chosen offset away. Home reaches the home scene and waits
 * for the week's cards. OpenTheClassFromItsCard builds on Home to reach the class screen.
 * AtClassTime wraps each scenario: it sets the clock offset before the app starts and always
 * restores it afterwards. The three tests cover these paths: countdown, join, score, ranking and
 * cup; a stalled video that is reloaded and then switched to its backup; and the older list's
 * countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLiveClass;
using MiniGameFrameWork;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Live
{
    public class LiveClassTests
    {
        /// <summary>The start to the home of u (a kid of week 3: week3kid), its cards shown and its tutorial check (0.5 s after them) done.</summary>
        internal static IxtaNix.HomeManager Home(World w, Server.ServerUser u)
        {
            w.Start("HomeIxtaNix", u);
            var home = World.Find<IxtaNix.HomeManager>();
            // Lesson 601 becoming current shows that the week's data has arrived. The 20 frames
            // after it give the tutorial check, which runs 0.5 s after the cards, time to finish.
            World.RunUntil(() => home._lessonClassCurrent._lessonData._id == 601, 600, "the week's lessons");
            World.Frames(20);
            return home;
        }

        /// <summary>Sets the server's clock to `fromStart` from the class's first session (tomorrow at 19:00) while run() runs.</summary>
        static void AtClassTime(TimeSpan fromStart, Action run)
        {
            var state = World.Server.State;
            // The offset is tomorrow 19:00 plus fromStart minus now, so local now plus the offset
            // lands on the session start shifted by fromStart. For example, −5 s puts the server
            // five seconds before the class. The write takes state.Lock, the same lock under which
            // the server state is read.
            lock (state.Lock) state.ClockOffset = DateTime.Now.Date.AddDays(1).AddHours(19) + fromStart - DateTime.Now;
            // The finally clears the offset even when run() throws, so a failed scenario does not
            // leave a shifted clock behind.
            try { run(); }
            finally { lock (state.Lock) state.ClockOffset = TimeSpan.Zero; }
        }

        /// <summary>From the start to the week's class screen (unit 60's class, its game 60001), opened from its card on the home.</summary>
        static void OpenTheClassFromItsCard(World w, Server.ServerUser u)
        {
            var home = Home(w, u);
            // Unit 60 is the class whose game 60001 and score the tests below expect.
            Assert.Equal(60, home._liveClassCurrent._liveClassInfo._id);
            home._liveClassCurrent.OnClickLiveClass();
            World.Reach("LiveClassIxtaNix");
        }

        [Fact]
        public void TheClassCountsDownJoinsWhenItStartsItsGameScoreReachesTheServerAndTheRankingAndItEndsWithItsCupAndTheCardsScore()
        {
            using var w = new World();
            var u = World.User("week3kid");
            // Re-reads this profile's live-class records under the lock on each call. The count
            // taken before lets the test pick out the record that this run sends.
            List<Server.ServerRecord> Sent() { lock (World.Server.State.Lock) return World.Server.State.Points.Where(p => p.Kind == "liveclass" && p["profileid"] == u.ProfileId.ToString()).ToList(); }
            int before = Sent().Count;
            AtClassTime(TimeSpan.FromSeconds(-5), () =>
            {
                OpenTheClassFromItsCard(w, u);
                var time = (TMP_Text)World.Get(World.Find<IxtaNix.LiveClassCounDown>(), "_txt");
                // With the clock five seconds before the start, the countdown must show no more
                // than 00:05 once its text appears.
                World.RunUntil(() => time.text.StartsWith("Tham gia sau"), 300, "the countdown");
                Assert.Matches(@"^Tham gia sau 00:0[0-5]$", time.text);

                // Nothing is tapped: the class screen moves on to the game scene when the
                // countdown reaches the start.
                World.Reach(IxtaNix.DEFINE.SCENE_GAME, 600);
                Assert.Equal(IxtaNix.SOURCE_FROM.LIVECLASS, DataManager.Instance.ixtaNixConfig.sourceFrom);
                EduMiniGame game = null;
                World.RunUntil(() => (game = UnityEngine.Object.FindObjectsOfType<EduMiniGame>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null
                    && game.GetGameState() == GameState.State_GamePlay, 600, "the class's game at 2 s");
                // The press on the action named "Right" is what the record below expects to be
                // worth 100.
                game.GetComponentsInChildren<ActionSequence>().First(a => a.name == "Right").OnPointerDown(null);

                World.RunUntil(() => Sent().Count > before, 600, "the score at 6 s");
                // Indexing at before takes the first record sent during this test.
                var sent = Sent()[before];
                Assert.Equal(("60", "60001", "100"), (sent["liveid"], sent["gameid"], sent["point"]));

                PanelXepHangLiveClass ranking = null;
                World.RunUntil(() => (ranking = UnityEngine.Object.FindObjectOfType<PanelXepHangLiveClass>()) != null && ranking.step2.activeSelf, 600, "the ranking");
                // A score of 100 is expected to show every ranking star with its first child
                // active, a praise sprite whose texture is named excellent, and the kid's name
                // first in listTextName.
                Assert.All(ranking.ListSao, star => Assert.True(star.transform.GetChild(0).gameObject.activeSelf));
                Assert.Equal("excellent", ranking.ImgKhen.sprite.texture.name);
                Assert.Equal(u.ProfileName, ranking.listTextName[0].text);

                // The class's video ends (20 s): the cup of its score, then the home, whose live card shows the class's score.
                PanelFinalLiveClass final = null;
                World.RunUntil(() => (final = UnityEngine.Object.FindObjectOfType<PanelFinalLiveClass>()) != null, 900, "the class's end");
                // For this score only the third of the three cups is active.
                Assert.Equal(new[] { false, false, true }, final.listCupFinal.Select(c => c.activeSelf));
                World.Reach(IxtaNix.DEFINE.SCENE_HOME, 600);
                var home = World.Find<IxtaNix.HomeManager>();
                World.RunUntil(() => home._liveClassCurrent._liveClassInfo._id == 60, 600, "the home's live card");
                Assert.Equal(100, home._liveClassCurrent._liveClassInfo._score);
                // The live card on the home carries the class's score back: 100, with every star
                // sprite named StarOn.
                Assert.All((List<Image>)World.Get(home._liveClassCurrent, "_star"), star => Assert.Equal("StarOn", star.sprite.name));
            });
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void AStalledClassVideoIsReloadedThenSwitchedToTheBackup()
        {
            using var w = new World();
            // One minute after the start the class is already live, so the screen offers the join
            // button instead of a countdown.
            AtClassTime(TimeSpan.FromMinutes(1), () =>
            {
                // The class is live: its screen offers the join button.
                OpenTheClassFromItsCard(w, World.User("week3kid"));
                World.RunUntil(() => ((GameObject)World.Get(World.Find<IxtaNix.HomeLiveClassController>(), "BtnThamGiaLiveClass")).activeSelf, 300, "the join button");
                World.Find<IxtaNix.HomeLiveClassController>().OnClickThamGiaLiveClass();
                World.Reach(IxtaNix.DEFINE.SCENE_GAME, 600);
                var player = World.Find<LiveClassControler>();
                UnityEngine.Video.VideoPlayer Vp() => (UnityEngine.Video.VideoPlayer)World.Get(player, "vp");
                World.RunUntil(() => Vp() != null && Vp().isPlaying, 600, "the class video");

                // The primary stream is gone (its reload fails too); the class's backup plays.
                var info = APIRequest.instance.dataGameLiveClass.data.info;
                // Points the primary path at a file that does not exist, so the reload that
                // follows the stall fails as well.
                info.videoPath = System.IO.Path.Combine(Application.persistentDataPath, "gone.mp4");
                var first = Vp();
                // Triggers the player's stall handling by its member name.
                World.Call(player, "FakeVideoStuck");
                World.RunUntil(() => player.mLoadingTxt.activeSelf, 200, "the stall notice");
                // The reload creates a new VideoPlayer, so a changed vp reference signals it. Its
                // url must be the missing primary path.
                World.RunUntil(() => Vp() != first, 300, "the reload of the primary");
                Assert.Equal(info.videoPath, Vp().url);
                // Once the primary fails, only videoPath2 remains, and it has to be playing within
                // the limit.
                World.RunUntil(() => Vp().url == info.videoPath2 && Vp().isPlaying, 900, "the switch to the backup 15 s later");
                World.Frames(3);
                // After the switch, both the loading notice and the fake server error popup must
                // be hidden.
                Assert.False(player.mLoadingTxt.activeSelf);
                Assert.False(player.mPopupFakeServerError.activeSelf);
            });
        }

        [Fact]
        public void TheOlderListCountsDownToTheNextClassFromTheServersTime()
        {
            using var w = new World();
            // Five minutes before the class, so the list's live badge counts down from about five
            // minutes.
            AtClassTime(TimeSpan.FromMinutes(-5), () =>
            {
                Home(w, World.User("week3kid"));
                SceneManager.LoadScene(Define.SCENE_HOME_LIVE_CLASS);
                World.Reach(Define.SCENE_HOME_LIVE_CLASS);
                ItemTopicLiveClassUser cell = null;
                // Keeps only a cell that belongs to a valid scene.
                World.RunUntil(() => (cell = UnityEngine.Object.FindObjectsOfType<ItemTopicLiveClassUser>().FirstOrDefault(c => c.gameObject.scene.IsValid())) != null, 300, "the list");
                World.Frames(2);

                var badge = (GameObject)World.Get(cell, "IconLive");
                Assert.True(badge.activeSelf);
                // Either 04 or 05 minutes is accepted, because frames pass between setting the
                // clock and reading the badge.
                Assert.Matches(@"^0[45]:\d\d$", badge.GetComponentInChildren<Text>().text);
                // The third child of groupTime holds the session's start time.
                Assert.Equal("19:00", ((GameObject)World.Get(cell, "groupTime")).transform.GetChild(2).GetComponent<Text>().text);
            });
            Assert.Empty(w.Faults);
        }
    }
}
