using System;
using System.Linq;

namespace Host
{
    /// <summary>The home's files: the weekly home, the level list, all lessons, Math and the older lesson screens.</summary>
    public static partial class SceneBuilder
    {
        static void HomeFiles()
        {
            Scene("HomeIxtaNix", canvas =>
            {
                Add(canvas, "Home", typeof(IxtaNix.HomeManager), typeof(IxtaNix.HomeUIManager), typeof(IxtaNix.ProfileRequestController));
                Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
            });
            Hold<IxtaNix.HomeManager>(c =>
            {
                Set(c, "_lessonPrefab", Prefab<IxtaNix.LessonClass>().gameObject);
                Set(c, "_liveClassPrefab", Prefab<IxtaNix.LiveClassWeekly>().gameObject);
                Set(c, "_partPrefabs", Prefab<IxtaNix.HomePart>().gameObject);
                // One part look for each kind of part.
                Set(c, "homePartConfigs", Enum.GetValues(typeof(IxtaNix.PART_TYPE)).Cast<IxtaNix.PART_TYPE>().Select(t => new IxtaNix.HomePartConfig { _partType = t }).ToList());
            });
            Scene("LevelIxtaNix", canvas => Add<IxtaNix.HomeLevelController>(canvas));
            Scene("TopicIxtaNix", canvas => Add<IxtaNix.HomeTopicController>(canvas));
        }
    }
}
