using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    public class NextPartTests
    {
        /// <summary>Back on the home from a completed part 1111, the home opens the lesson's next part (1112) by itself after its wait, with that part's steps fetched.</summary>
        [Fact]
        public void Home_AfterACompletedPart_OpensTheNextPartByItself()
        {
            using var s = new HomeScene("auto-next-kid");
            s.Scored(111, 1111, 80);
            s.LoadProfile();
            LessonAndPartIdentity.partIdentity.Clear();
            var home = World.Fill(new GameObject("HomeManager", typeof(RectTransform)).AddComponent<IxtaNix.HomeManager>());
            var lesson = World.Prefab<IxtaNix.LessonClass>();
            for (int i = 0; i < 3; i++) lesson.GetComponent<IxtaNix.LessonClass>()._star.Add(World.Child<Image>(lesson.transform, "Star"));
            World.Set(home, "_lessonPrefab", lesson);
            World.Set(home, "_partPrefabs", World.Prefab<IxtaNix.HomePart>());
            World.Set(home, "homePartConfigs", new List<IxtaNix.HomePartConfig> { new IxtaNix.HomePartConfig { _partType = IxtaNix.PART_TYPE.Default } });
            World.Set(home, "timeAutoNextPart", 1);
            home.gameObject.AddComponent<IxtaNix.ProfileRequestController>();
            World.RunUntil(() => home._lessonNormal.Count > 0 && ((Transform)World.Get(home, "_parentHome")).childCount >= 2, 600, "the home list");
            var scenes = new List<string>();
            Engine.SceneBuilder = name => scenes.Add(name);
            s.Dm.jalnenixState.stateGame = STATE_GAME.COMPLETED;

            ((Transform)World.Get(home, "_parentHome")).GetComponentsInChildren<IxtaNix.LessonClass>(true).First(l => l._lessonData?._id == 111).OnClickLesson();

            World.RunUntil(() => scenes.Count > 0, 600, "the next part");
            Assert.Equal(new[] { IxtaNix.DEFINE.SCENE_GAME }, scenes);
            Assert.Equal(1112, s.Dm.jalnenixKeyInt.idPart);
            Assert.Equal(new[] { 11121, 11122 }, LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == 1112).listStepsId);
            Assert.Empty(s.Faults);
        }
    }
}
