using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class MathPartTests
    {
        /// <summary>
        /// A Math VIP child's lesson 111 on the Math map: its parts come from the server as tiles, the first tile opens the game
        /// scene, and the lesson player there finds the part registered with its steps fetched.
        /// </summary>
        [Fact]
        public void MathPart_OpensFromTheLessonAndTheGameSceneFindsItsSteps()
        {
            using var s = new HomeScene("math-part-kid");
            World.Server.State.SetVipDays(s.User.Id, 30, "math");
            // The theme singleton outlives an engine reset; a new run's APIRequest has fetched no theme yet.
            World.Set(ThemeController.Instance, "receivedThemeAPI", false);
            Assert.True(World.Await(s.Api.RequestConfig(), "the splash's config"));
            s.LoadProfile();
            bool? ok = null;
            s.Api.StartCoroutine(s.Api.ApiUserInfo(s.User.Id.ToString(), r => ok = r));
            World.RunUntil(() => ok != null, 300, "the user info");
            LessonAndPartIdentity.partIdentity.Clear();
            s.Dm.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
            s.Dm.jalnenixMathConfig.levelMath = 1;
            UnityEngine.SceneManagement.SceneManager.LoadScene(Define.SCENE_MATH_1);
            World.RunUntil(() => Define.getNameScene() == Define.SCENE_MATH_1, what: "the Math scene");
            foreach (var t in new[] { typeof(EventDispatcher), typeof(IxtaNix.EventDispatcher), typeof(MATH_JALNENIX.EventDispatcher) }) new GameObject(t.FullName).AddComponent(t);
            var full = new GameObject("Main Camera", typeof(Camera)).AddComponent<FullScreen>();
            full.scalers = new[] { World.Child<UnityEngine.UI.CanvasScaler>(full) };
            var math = new GameObject("MathManager", typeof(RectTransform)).AddComponent<MathManager>();
            World.Set(math, "objMap", World.Prefab<MathLevelMap>());
            World.Fill(math.gameObject.AddComponent<MathUIManager>());
            // The loading circle: the Resources prefab CircleLoading, spawned under the scene's PopupRoot canvas, hidden by destroying itself.
            WaitingCycle.isShuttingDown = false;
            new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "PopupRoot" };
            Engine.PrefabBuilder = (name, go) => { if (name == "CircleLoading") go.AddComponent<WaitingCycle>().load = go; };
            World.Fill(math);
            math.partPrefab = World.Prefab<MathPart>();
            math.partReportPrefab = World.Prefab<MathPartReport>();

            math.CallApiListPart(111, math.CallbackListPart);
            var tiles = (List<MathPart>)World.Get(math, "mathParts");
            World.RunUntil(() => tiles.Count > 0, 600, "the part tiles");
            var scenes = new List<string>();
            StatusManagerWhilePlayingGame player = null;
            Engine.SceneBuilder = name =>
            {
                scenes.Add(name);
                foreach (var t in new[] { typeof(EventDispatcher), typeof(IxtaNix.EventDispatcher), typeof(MATH_JALNENIX.EventDispatcher) }) new GameObject(t.FullName).AddComponent(t);
                if (name == IxtaNix.DEFINE.SCENE_GAME) player = PlayerTests.PlayerScene();
            };
            try { tiles[0].OnClickPart(); } finally { Engine.PrefabBuilder = null; }

            World.RunUntil(() => player != null && World.Get(player, "mCurrentPartResources") != null, 600, "the game scene");
            Assert.Equal(new[] { IxtaNix.DEFINE.SCENE_GAME }, scenes);
            Assert.Equal(1111, s.Dm.getIdPart());
            Assert.Equal(new[] { 11111, 11112 }, ((PartResourcesStatus)World.Get(player, "mCurrentPartResources")).listStepsId);
            // MathManager.ConfigMath and LoadingPanelController.Start maximize the window through user32.dll, which only a Windows player has.
            Assert.Empty(s.Faults.Where(f => !f.StartsWith("DllNotFoundException")));
        }
    }
}
