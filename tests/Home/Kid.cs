using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;

namespace Tests.Home
{
    /// <summary>A child of the stand-in server, the home as the start opens it, and the steps a child takes there.</summary>
    internal static class Kid
    {
        /// <summary>The server's child of that name, who has chosen a gender already (so the home opens no gender intro).</summary>
        public static Server.ServerUser New(string name)
        {
            var u = World.User(name);
            u.UpdatedGender = true;
            return u;
        }

        /// <summary>The app started with u signed in, its home showing the week's lesson tiles.</summary>
        public static IxtaNix.HomeManager Home(World w, Server.ServerUser u)
        {
            // A fresh start of the app: the sticker profile is created once per process.
            LocalStickerProfile.Instance = (LocalStickerProfile)System.Activator.CreateInstance(typeof(LocalStickerProfile), true);
            w.Start("HomeIxtaNix", u);
            return Shown();
        }

        /// <summary>The home scene's manager once it holds the week's lessons (and shows their tiles, unless it opens a lesson).</summary>
        public static IxtaNix.HomeManager Shown()
        {
            World.Reach("HomeIxtaNix");
            var home = World.Find<IxtaNix.HomeManager>();
            World.RunUntil(() => home._lessonNormal.Count + home._lessonLearned.Count > 0, 600, "the home's lessons");
            // A second, as a child looks at the home before tapping (its delayed checks run).
            World.Frames(30);
            return home;
        }

        public static IEnumerable<IxtaNix.LessonClass> Tiles() =>
            Object.FindObjectsOfType<IxtaNix.LessonClass>(true).Where(t => t._lessonData?._id > 0);

        /// <summary>Taps the lesson's tile; its part tiles once the home shows them.</summary>
        public static List<IxtaNix.HomePart> Parts(IxtaNix.HomeManager home, int lesson)
        {
            Tiles().First(t => t._lessonData._id == lesson).OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 600, "the part list");
            return parts;
        }

        /// <summary>The lesson player's choose step once it shows; the child taps the wrong picture, then the right one (a score of 50).</summary>
        public static void PlayChooseStep()
        {
            EduMiniGame step = null;
            World.RunUntil(() => (step = Object.FindObjectsOfType<EduMiniGame>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null, 1200, "the choose step");
            foreach (var choice in new[] { "Wrong", "Right" }) step.GetComponentsInChildren<ActionSequence>().First(a => a.name == choice).OnPointerDown(null);
        }

        /// <summary>The points the server holds from u for that part.</summary>
        public static List<Server.ServerRecord> PointsFor(Server.ServerUser u, int part) =>
            World.Server.State.PointsOf(u.ProfileId).Where(p => p["partid"] == part.ToString()).ToList();
    }
}
