using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    /// <summary>
    /// The games' lesson of the stand-in server (content.games.json): lesson 401 of week 40, one part
    /// per game (4001...), each holding that game's step (the part's id times 10); the final test is
    /// lesson 411 of week 41, part 4111.
    /// </summary>
    internal static class GameLesson
    {
        /// <summary>
        /// The child of the lesson's week (week40kid, who has played every part of lesson 401 before;
        /// week41kid), from the start: home, the lesson's tile, the part's tile, then the lesson
        /// player until it shows the step's T.
        /// </summary>
        public static T Play<T>(World w, int part, out Server.ServerUser kid, int lesson = 401, int week = 40) where T : Component
        {
            kid = World.User("week" + week + "kid");
            w.Start("HomeIxtaNix", kid);
            IxtaNix.LessonClass tile = null;
            World.RunUntil(() => (tile = Object.FindObjectsOfType<IxtaNix.LessonClass>().FirstOrDefault(l => l._lessonData?._id == lesson)) != null, 600, "the lesson's tile");
            tile.OnClickLesson();
            IxtaNix.HomePart partTile = null;
            World.RunUntil(() => (partTile = Object.FindObjectsOfType<IxtaNix.HomePart>().FirstOrDefault(p => p._data?._idPart == part)) != null, 600, "the part's tile");
            partTile.OnClickPart();
            World.Reach("GameIxtaNix");
            T game = null;
            World.RunUntil(() => (game = Object.FindObjectsOfType<T>().FirstOrDefault(g => g.gameObject.activeInHierarchy)) != null, 1500, "the step's game");
            s_pointsBefore = World.Server.State.PointsOf(kid.ProfileId).Count;
            return game;
        }

        /// <summary>The lesson player's score of the step, once the part has ended and its average reached the server: (step score, part point sent).</summary>
        public static (float step, string part) Result(Server.ServerUser kid, int part)
        {
            Server.ServerRecord sent = null;
            World.RunUntil(() => (sent = Sent(kid).LastOrDefault(p => p.Kind == "class" && p["partid"] == part.ToString())) != null, 3000, "the part's point upload");
            return (APIRequest.instance.upPoint.steps[(part * 10).ToString()].point, sent["point"]);
        }

        /// <summary>The kid's records on the server when the step's game showed: the ones after them are this run's.</summary>
        static int s_pointsBefore;

        /// <summary>The kid's records that this run's play of the part has sent.</summary>
        public static System.Collections.Generic.List<Server.ServerRecord> Sent(Server.ServerUser kid) => World.Server.State.PointsOf(kid.ProfileId).Skip(s_pointsBefore).ToList();
    }
}
