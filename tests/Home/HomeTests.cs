using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using TMPro;
using Xunit;

namespace Tests.Home
{
    public class HomeTests
    {
        /// <summary>
        /// The home shows the child's level, week and unit with the week's lessons; All lessons lists every week with its lessons,
        /// a lesson chosen there opens its parts on the home, and back from them goes to All lessons again, where the next choice
        /// opens too.
        /// </summary>
        [Fact]
        public void Home_LevelWeekAndLessons_AllLessonsAndBack()
        {
            using var w = new World();
            var home = Kid.Home(w, Kid.New("home-kid"));
            var ui = World.Find<IxtaNix.HomeUIManager>();
            Assert.Equal("Level 1", ((TMP_Text)World.Get(ui, "_txtLevel")).text);
            Assert.Equal("WEEK 1 - Unit 1", ((TMP_Text)World.Get(ui, "_txtTitle")).text);
            Assert.Equal(new[] { 111, 112 }, home._lessonNormal.Select(l => l._id));

            home.OnClickTopicList();
            var topic = AllLessons();
            Assert.Equal(new[] { "Trial week: 12084", "Unit 1: 111 112", "Unit 2: 121 122" },
                topic._topicUnitControllers.Take(3).Select(u => u._topicUnitInfo._unit + ": " + string.Join(" ", u._items.Select(i => i._topicInfo._id))));
            // Week 2 is past the child's week.
            Assert.Equal(new[] { false, false, true }, topic._topicUnitControllers.Take(3).Select(u => u._topicUnitInfo._isLockByWeek));
            topic._topicUnitControllers[1]._items[1].OnClickTopic();
            home = Kid.Shown();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 600, "lesson 112's parts");
            Assert.Equal(new[] { 1121, 1122 }, parts.Select(p => p._data._idPart));

            home.OnClickBackPart();
            AllLessons()._topicUnitControllers[1]._items[0].OnClickTopic();
            World.RunUntil(() => ((List<IxtaNix.HomePart>)World.Get(Kid.Shown(), "_partList")).Count > 0, 600, "lesson 111's parts");
            Assert.Equal(111, DataManager.Instance.jalnenixKeyInt.idLesson);
            Assert.Empty(w.Faults);
        }

        /// <summary>Offline, a lesson chosen in All lessons opens the home again, and its requests that fail throw nothing.</summary>
        [Fact]
        public void Home_OpenedOfflineFromAllLessons_NothingThrows()
        {
            using var w = new World();
            Kid.Home(w, Kid.New("offline-home-kid")).OnClickTopicList();
            var topic = AllLessons();
            UnityEngine.Networking.UnityWebRequest.ServerOverride = null;
            topic._topicUnitControllers[1]._items[1].OnClickTopic();
            World.Reach("HomeIxtaNix");
            World.Frames(300);
            Assert.Equal(112, DataManager.Instance.jalnenixKeyInt.idLesson);
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// The level list shows the server's levels (the child's own open, the next locked); the locked level shows its offer, whose
        /// register opens the sales page.
        /// </summary>
        [Fact]
        public void LevelList_ALockedLevelShowsItsOffer_WhoseRegisterOpensTheSalesPage()
        {
            using var w = new World();
            Kid.Home(w, Kid.New("level-kid")).OnClickListLevel();
            World.Reach("LevelIxtaNix");
            var levels = World.Find<IxtaNix.HomeLevelController>()._level;
            World.RunUntil(() => levels.All(l => l._levelInfo?._levelId > 0), 300, "the level list");
            Assert.Equal(new[] { (1, 124, false), (2, 125, true) }, levels.Select(l => (l._levelInfo._id, l._levelInfo._levelId, l._levelInfo._isLock)));

            levels[1].OnClickLevel();
            World.Frames(2);
            var offer = World.Find<IxtaNix.PopupLevelMHBL>();
            Assert.True(offer.gameObject.scene.IsValid() && offer.gameObject.activeInHierarchy);
            offer.OnClickRegister();
            World.Reach(IxtaNix.DEFINE.SCENE_MHBL);
            Assert.Empty(w.Faults);
        }

        static IxtaNix.HomeTopicController AllLessons()
        {
            World.Reach("TopicIxtaNix");
            var topic = World.Find<IxtaNix.HomeTopicController>();
            World.RunUntil(() => topic._topicUnitControllers.Count > 0, 300, "all lessons");
            return topic;
        }
    }
}
