using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class HomeTests
    {
        /// <summary>HomeIxtaNix's HomeManager, once the profile has loaded, lists the current week's lessons that the server holds: finished ones as learned with their score.</summary>
        [Fact]
        public void Home_ListsTheWeeksLessonsFromTheServer()
        {
            using var s = new HomeScene("home-kid");
            s.Scored(112, 1121, 70); s.Scored(112, 1122, 90);
            var home = World.Fill(new GameObject("HomeManager", typeof(RectTransform)).AddComponent<IxtaNix.HomeManager>());
            var lesson = World.Prefab<IxtaNix.LessonClass>();
            for (int i = 0; i < 3; i++) lesson.GetComponent<IxtaNix.LessonClass>()._star.Add(World.Child<UnityEngine.UI.Image>(lesson.transform, "Star"));
            World.Set(home, "_lessonPrefab", lesson);
            home.gameObject.AddComponent<IxtaNix.ProfileRequestController>();

            World.RunUntil(() => home._lessonLearned.Count > 0 && ((Transform)World.Get(home, "_parentHome")).childCount >= 2, 600, "the home list");

            Assert.Equal(new[] { 111 }, home._lessonNormal.Select(l => l._id));
            Assert.Equal(new[] { 112 }, home._lessonLearned.Select(l => l._id));
            Assert.Equal(80, home._lessonLearned[0]._score);
            Assert.Equal(IxtaNix.LessonType.LEARN_NOW, home._lessonNormal[0].typeLesson);
            Assert.Empty(s.Faults);
        }
    }
}
