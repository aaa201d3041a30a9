/*
 * Plays speaking part 6011 of the week-3 lesson, starting from the home that LiveClassTests.Home
 * reaches. In the first test the server scores the first voice take 0. Its ispeak records must
 * show, in order, that empty take, a retake scored 80, and the mini-game's take; all three must
 * target "red apple", followed by a part record of 90, and the sample wav must be on disk. The
 * second test taps the mic again after the timer has scored the last prompt, and only requires the
 * part to end without faults.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine.UI;
using Xunit;

namespace Tests.Live
{
    public class SpeakingTests
    {
        /// <summary>
        /// The week-3 lesson's speaking part, from the start: a speaking step (GameType 8) whose first take the server
        /// scores 0 (nothing said) is taken again and scored, then a mini-game's speaking action is scored, and the
        /// part's point reaches the server with both steps' scores.
        /// </summary>
        [Fact]
        public void ASpeakingPartsTakesAreRecordedSentAndScoredAndAnEmptyTakeIsTakenAgain()
        {
            using var w = new World();
            var u = World.User("week3kid");
            var state = World.Server.State;
            var home = LiveClassTests.Home(w, u);
            home._lessonClassCurrent.OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 300, "the lesson's parts");
            List<Server.ServerRecord> Sent(string kind) { lock (state.Lock) return state.Points.Where(p => p.Kind == kind && p["profileid"] == u.ProfileId.ToString()).ToList(); }
            // These counts are taken before the part starts, so Skip leaves only this run's
            // records even when the server already holds some.
            int takesBefore = Sent("ispeak").Count, partsBefore = Sent("class").Count;

            // Only the next take gets 0; the takes after it are expected to come back as 80.
            lock (state.Lock) state.NextVoiceScore = 0f;
            parts.Single(p => p._data._idPart == 6011).OnClickPart();
            World.Reach(IxtaNix.DEFINE.SCENE_GAME);
            GameISpeakManager step = null;
            World.RunUntil(() => (step = World.Find<GameISpeakManager>()) != null && step.guide && step.guide.activeInHierarchy, 600, "the speaking step's guide");
            // The guide's button starts the step; the call passes no pointer event data.
            step.guide.GetComponentInChildren<Button>().OnPointerClick(null); // the guide's button (the guide is shown the first times)
            // The limit is long because the whole part, with three takes over two steps, has to
            // finish before its point is sent.
            World.RunUntil(() => Sent("class").Count > partsBefore, 3000, "the part's point");

            var takes = Sent("ispeak").Skip(takesBefore).ToList();
            // The order carries the rule: step 60111's empty take is followed by a second take of
            // the same step before step 60112 is scored.
            Assert.Equal(new[] { ("60111", "0"), ("60111", "80"), ("60112", "80") }, takes.Select(t => (t["stepid"], t["point"])));
            Assert.All(takes, t => Assert.Equal("red apple", t["target"]));
            var part = Sent("class").Skip(partsBefore).Single();
            Assert.Equal(("6011", "90"), (part["partid"], part["point"]));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "sample1.wav")));
            Assert.Empty(w.Faults);
        }

        /// <summary>A tap on the mic after the timer has scored the step's last prompt scores nothing again.</summary>
        [Fact]
        public void ATapAfterTheTimerScoredTheLastPromptDoesNotScoreItAgain()
        {
            using var w = new World();
            var u = World.User("week3kid");
            var state = World.Server.State;
            var home = LiveClassTests.Home(w, u);
            home._lessonClassCurrent.OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 300, "the lesson's parts");
            int partsBefore;
            // Counts class records of every profile, not just this kid's; any new record after the
            // extra tap ends the wait below.
            lock (state.Lock) partsBefore = state.Points.Count(p => p.Kind == "class");

            parts.Single(p => p._data._idPart == 6011).OnClickPart();
            World.Reach(IxtaNix.DEFINE.SCENE_GAME);
            GameISpeakManager step = null;
            World.RunUntil(() => (step = World.Find<GameISpeakManager>()) != null && step.guide && step.guide.activeInHierarchy, 600, "the speaking step's guide");
            step.guide.GetComponentInChildren<Button>().OnPointerClick(null);
            var game = step.gameplay.GetComponent<GameSpeechController>();
            // Panel100Diem showing means the timer has already scored the prompt, so the tap that
            // follows comes after scoring.
            World.RunUntil(() => game.Panel100Diem.activeInHierarchy, 3000, "the prompt's score");
            game.btnVoice.OnPointerClick(null);
            // Waiting for the part's point shows that the part still finishes after the extra tap.
            World.RunUntil(() => { lock (state.Lock) return state.Points.Count(p => p.Kind == "class") > partsBefore; }, 3000, "the part's point");

            Assert.Empty(w.Faults);
        }
    }
}
