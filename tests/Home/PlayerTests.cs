using System;
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests.Home
{
    public class PlayerTests
    {
        /// <summary>The GameIxtaNix scene: the lesson player with its loading panel, a video step prefab in its GameType list (index 7).</summary>
        internal static StatusManagerWhilePlayingGame PlayerScene()
        {
            World.Fill(new GameObject("PopupManager").AddComponent<PopupManager>());
            var go = new GameObject("GameManager", typeof(RectTransform));
            var player = go.AddComponent<StatusManagerWhilePlayingGame>();
            var loading = World.Child<LoadingPanelController>(player, "LoadingPanel");
            loading.gameplayController = player;
            player.loadingPanelController = World.Fill(loading);
            World.Fill(loading.panelLoading).FillFake.AddComponent<Image>();
            player.videoTexture = new RenderTexture(16, 16, 0);
            World.Fill(player);
            player.buttonPause.AddComponent<Image>();
            player.buttonPause.AddComponent<Button>();
            new GameObject("Icon").transform.SetParent(player.btnBack.transform);

            var video = World.Prefab<VideoGame>();
            video.SetActive(false);
            var vg = video.GetComponent<VideoGame>();
            vg.playerPrefab = new GameObject("VideoPlane", typeof(RectTransform), typeof(VideoPlayer), typeof(RawImage));
            vg.playerPrefab.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(16, 16, 0);
            World.Child<Text>(vg.playerPrefab.transform, "Length");
            vg.playerPrefab.transform.SetParent(video.transform);
            player.GameType = new List<GameObject>(new GameObject[7]) { video };
            return player;
        }

        /// <summary>The step bundle's "MiniGame" prefab: a two-turn choose game whose pictures send right or wrong answers.</summary>
        internal static GameObject MiniGamePrefab()
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var game = World.Child<EduMiniGame>(holder.transform, "MiniGame");
            game.gameObject.AddComponent<RectTransform>();
            game.mListTurnContents = new List<string> { "hat", "cat" };
            foreach (var (name, right) in new[] { ("Right", true), ("Wrong", false) })
                World.Child<RectTransform>(game, name).gameObject.AddComponent<ActionSequence>().mListAction.Add(new GameAction
                {
                    mComponentType = AnimComponentType.Anim_Type_Visible,
                    mRunCondition = eComponentRunType.USER_CLICK,
                    mVisibleAttribute = new VisibleAttribute { mIsVisible = true },
                    mIsSendPlayerAnswer = true,
                    mPlayerAnswer = right,
                });
            return game.gameObject;
        }

        internal static void Tap(EduMiniGame game, string choice) => game.GetComponentsInChildren<ActionSequence>().First(a => a.name == choice).OnPointerDown(null);

        /// <summary>
        /// The child taps lesson 111 on the home, then its first part: the part's steps come from the server, the step bundle and
        /// the video download, the game scene plays the choose game and then the video, and the part's average reaches the server.
        /// </summary>
        [Fact]
        public void Part_DownloadsPlaysItsStepsInTurnAndTheAverageReachesTheServer()
        {
            using var s = new HomeScene("player-kid");
            s.LoadProfile();
            var home = World.Fill(new GameObject("HomeManager", typeof(RectTransform)).AddComponent<IxtaNix.HomeManager>());
            var lesson = World.Prefab<IxtaNix.LessonClass>();
            for (int i = 0; i < 3; i++) lesson.GetComponent<IxtaNix.LessonClass>()._star.Add(World.Child<Image>(lesson.transform, "Star"));
            World.Set(home, "_lessonPrefab", lesson);
            World.Set(home, "_partPrefabs", World.Prefab<IxtaNix.HomePart>());
            World.Set(home, "homePartConfigs", new List<IxtaNix.HomePartConfig> { new IxtaNix.HomePartConfig { _partType = IxtaNix.PART_TYPE.Default } });
            home.gameObject.AddComponent<IxtaNix.ProfileRequestController>();
            World.RunUntil(() => home._lessonNormal.Count > 0 && ((Transform)World.Get(home, "_parentHome")).childCount >= 2, 600, "the home list");
            var tile = ((Transform)World.Get(home, "_parentHome")).GetComponentsInChildren<IxtaNix.LessonClass>(true).First(l => l._lessonData?._id == 111);

            tile.OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 600, "the part list");
            var scenes = new List<string>();
            StatusManagerWhilePlayingGame player = null;
            Engine.SceneBuilder = name =>
            {
                scenes.Add(name);
                foreach (var t in new[] { typeof(EventDispatcher), typeof(IxtaNix.EventDispatcher), typeof(MATH_JALNENIX.EventDispatcher) }) new GameObject(t.FullName).AddComponent(t);
                if (name == IxtaNix.DEFINE.SCENE_GAME) player = PlayerScene();
                if (name == Define.SCENE_PART_RATING) PartResultTests.RatingScene();
            };
            AssetBundle.AssetBuilder = (b, name, type) => name == "MiniGame" ? MiniGamePrefab() : null;
            try
            {
                parts[0].OnClickPart();

                EduMiniGame step1 = null;
                World.RunUntil(() => (step1 = UnityEngine.Object.FindObjectsOfType<EduMiniGame>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null, 1200, "the first step");
                Assert.Equal(new[] { IxtaNix.DEFINE.SCENE_GAME }, scenes);
                Assert.Equal(new[] { 11111, 11112 }, LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == 1111).listStepsId);
                var video = player.gameRoot.GetComponentsInChildren<VideoGame>(true).Single();
                Assert.False(video.gameObject.activeSelf);
                Tap(step1, "Wrong");
                Tap(step1, "Right");

                World.RunUntil(() => video.gameObject.activeInHierarchy, 300, "the video step");
                Assert.False(step1.gameObject.activeSelf);
                World.RunUntil(() => World.Server.State.PointsOf(s.User.ProfileId).Any(), 900, "the point upload");
            }
            finally { AssetBundle.AssetBuilder = null; }

            Assert.Equal(new[] { IxtaNix.DEFINE.SCENE_GAME, Define.SCENE_PART_RATING }, scenes);
            var rec = World.Server.State.PointsOf(s.User.ProfileId).Single();
            Assert.Equal(("111", "1111", "75"), (rec["lessonid"], rec["partid"], rec["point"]));
            Assert.Equal(50f, s.Api.upPoint.steps["11111"].point);
            Assert.Equal(100f, s.Api.upPoint.steps["11112"].point);
            // LoadingPanelController.Start maximizes the window through user32.dll, which only a Windows player has.
            Assert.Empty(s.Faults.Where(f => !f.StartsWith("DllNotFoundException")));
        }
    }
}
