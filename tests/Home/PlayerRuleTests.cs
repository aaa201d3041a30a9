using System;
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    /// <summary>The lesson player's rules in the GameIxtaNix scene: the pause panel, skips and a failed download.</summary>
    public class PlayerRuleTests
    {
        /// <summary>Lesson 111's parts registered as the home's part list does, part 1111's steps fetched, and the game scene's loader ready.</summary>
        sealed class Session : IDisposable
        {
            public readonly HomeScene S;
            public readonly List<string> Scenes = new List<string>();
            public StatusManagerWhilePlayingGame Player;

            public Session(string kid, Action<APIRequest> beforeStart = null)
            {
                S = new HomeScene(kid);
                S.LoadProfile();
                LessonAndPartIdentity.partIdentity.Clear();
                bool? ok = null;
                S.Api.StartCoroutine(S.Api.ApiGetListPart(111, r => ok = r));
                World.RunUntil(() => ok != null, 300, "the part list");
                Assert.True(World.Await(S.Api.DoRequestDataListGame(1111), "the step list"));
                S.Dm.jalnenixKeyInt.idLesson = 111;
                S.Dm.jalnenixKeyInt.idPart = 1111;
                S.Dm.ixtaNixConfig.sourceFrom = IxtaNix.SOURCE_FROM.COURSE;
                beforeStart?.Invoke(S.Api);
                AssetBundle.AssetBuilder = (b, name, type) => name == "MiniGame" ? PlayerTests.MiniGamePrefab() : null;
                Engine.SceneBuilder = name =>
                {
                    Scenes.Add(name);
                    foreach (var t in new[] { typeof(EventDispatcher), typeof(IxtaNix.EventDispatcher), typeof(MATH_JALNENIX.EventDispatcher) }) new GameObject(t.FullName).AddComponent(t);
                    if (name == IxtaNix.DEFINE.SCENE_GAME) Player = Build();
                    if (name == Define.SCENE_PART_RATING) PartResultTests.RatingScene();
                };
                IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_GAME);
                World.Frames();
                Scenes.Clear();
            }

            /// <summary>The scene's player with its screen fitter and its pause panel prefab (a canvas tagged PanelQuit with its three buttons).</summary>
            static StatusManagerWhilePlayingGame Build()
            {
                var player = PlayerTests.PlayerScene();
                World.Fill(new GameObject("Main Camera", typeof(Camera)).AddComponent<FullScreen>());
                var holder = new GameObject("Prefabs");
                holder.SetActive(false);
                var panel = World.Fill(World.Child<PanelQuit>(holder.transform, "PanelQuit"));
                panel.gameObject.AddComponent<Canvas>();
                panel.gameObject.tag = "PanelQuit";
                player.panelQuitPrefab = panel.gameObject;
                return player;
            }

            public EduMiniGame FirstStep()
            {
                EduMiniGame step = null;
                World.RunUntil(() => (step = Player.gameRoot.GetComponentsInChildren<EduMiniGame>().FirstOrDefault()) != null, 1200, "the first step");
                return step;
            }

            public VideoGame Video => Player.gameRoot.GetComponentsInChildren<VideoGame>(true).Single();

            public void Dispose()
            {
                AssetBundle.AssetBuilder = null;
                Time.timeScale = 1f;
                S.Dispose();
            }
        }

        static PanelQuit TapPause(StatusManagerWhilePlayingGame player)
        {
            player.buttonPause.GetComponent<Button>().onClick.Invoke();
            var panel = GameObject.FindGameObjectWithTag("PanelQuit")?.GetComponent<PanelQuit>();
            Assert.NotNull(panel);
            World.Frames();
            return panel;
        }

        [Fact]
        public void PausePanel_FreezesTheStep_ContinueResumes_RestartReloadsThePart_FadedButtonFirstLightsUp_QuitGoesHome()
        {
            using var p = new Session("pause-kid");
            var step = p.FirstStep();

            var panel = TapPause(p.Player);
            Assert.Equal(0f, Time.timeScale);
            panel.btnContinue.onClick.Invoke();
            World.Frames();
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));
            Assert.True(step.gameObject.activeInHierarchy);

            TapPause(p.Player).btnRestart.onClick.Invoke();
            World.Frames();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new[] { IxtaNix.DEFINE.SCENE_GAME }, p.Scenes);
            // The reloaded part is already on disk: its loading panel's Start goes straight to the build after maximizing the
            // window through user32.dll, which only a Windows player has, so here the part stays on its loading panel.
            Assert.True(LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == 1111).statusDoneResources);
            // Until the steps are built the pause button is faded: a first tap only makes it opaque.
            p.Player.buttonPause.GetComponent<Button>().onClick.Invoke();
            Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));
            Assert.Equal(StatusManagerWhilePlayingGame.PAUSE_BTN_TRANSPARENCY.OPAQUE, p.Player.PauseBtnStatus);

            TapPause(p.Player).btnQuit.onClick.Invoke();
            World.RunUntil(() => p.Scenes.Count == 2, 120, "the way home");
            Assert.Equal(IxtaNix.DEFINE.SCENE_HOME, p.Scenes[1]);
            Assert.Equal(STATE_GAME.QUIT, p.S.Dm.jalnenixState.stateGame);
            Assert.Empty(World.Server.State.PointsOf(p.S.User.ProfileId));
            Assert.Empty(p.S.Faults.Where(f => !f.StartsWith("DllNotFoundException")));
        }

        /// <summary>A skipped step scores 10 and the next step shows; a skipped part scores every step 10 and goes to the rating, whose upload carries 10.</summary>
        [Fact]
        public void Skip_StepScoresTenAndMovesOn_PartScoresTenAndEnds()
        {
            using var p = new Session("skip-kid");
            var step = p.FirstStep();

            p.Player.SetGameFlow("SKIP", "");
            World.RunUntil(() => p.Video.gameObject.activeInHierarchy, 120, "the next step");
            Assert.False(step.gameObject.activeSelf);
            Assert.Equal(10f, p.S.Api.upPoint.steps["11111"].point);
            Assert.Equal("SKIP", PlayerPrefs.GetString(L1New.KEY_SWAP_TYPE_L1NEW, ""));
            Assert.False(p.Player.IsFirstTimeSwap());

            p.Player.OnSkipPartL1NewAction();
            World.Frames();
            Assert.Equal(new[] { Define.SCENE_PART_RATING }, p.Scenes);
            World.RunUntil(() => World.Server.State.PointsOf(p.S.User.ProfileId).Any(), 900, "the point upload");
            Assert.Equal("10", World.Server.State.PointsOf(p.S.User.ProfileId).Single()["point"]);
            Assert.Empty(p.S.Faults.Where(f => !f.StartsWith("DllNotFoundException")));
        }

        /// <summary>A step video the server does not hold (404): the error is logged to the server and the part stays on its loading panel.</summary>
        [Fact]
        public void FailedDownload_IsLoggedAndThePartNeverStarts()
        {
            using var p = new Session("missing-kid", api => api.dicData["11112"].video = "/video/missing.mp4");

            World.RunUntil(() => World.Server.State.Logs.Any(l => l["file_path"]?.EndsWith("/video/missing.mp4") == true), 1200, "the error log");
            World.Frames(600);
            Assert.Empty(p.Player.gameRoot.GetComponentsInChildren<EduMiniGame>());
            Assert.False(p.Player.buttonPause.activeSelf);
            Assert.NotNull(p.Player.loadingPanelController);
            Assert.False(LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == 1111).statusDoneResources);
            Assert.Equal("16", World.Server.State.Logs.First(l => l["file_path"]?.EndsWith("/video/missing.mp4") == true)["action"]);
        }
    }
}
