/*
 * Plays the speak-along game of part 6111 from the app's start, with the server set to score the
 * next voice take 0.9. The test listens for the game's finish event to capture its star count,
 * waits until the controller's recorder is recording, and then taps the record button to end the
 * take. A 0.9 score must become 3 stars and a score of 90. The kid's part point must reach the
 * server, step 61110 must be stored with 100 points, and the game must hide itself.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine.UI;
using Xunit;

namespace Tests.Live
{
    public class NewIspeakTests
    {
        /// <summary>
        /// The week-4 lesson's first step, from the start: the speak-along game (ispeak.bundle) plays the teacher's turn and the
        /// model answer, records the child's take, and the server's score becomes its stars and the step's point.
        /// </summary>
        [Fact]
        public void TheSpeakAlongGamesTakeIsScoredByTheServerAsStarsAndEndsTheStep()
        {
            using var w = new World();
            var u = World.User("week4kid");
            var state = World.Server.State;
            // Set before the start, so the first take sent is the one scored 0.9.
            lock (state.Lock) state.NextVoiceScore = 0.9f;
            w.Start("HomeIxtaNix", u);
            var home = World.Find<IxtaNix.HomeManager>();
            World.RunUntil(() => home._lessonClassCurrent?._lessonData?._id == 611, 600, "the week's lessons");
            World.Frames(20);
            home._lessonClassCurrent.OnClickLesson();
            var parts = (List<IxtaNix.HomePart>)World.Get(home, "_partList");
            World.RunUntil(() => parts.Count > 0, 300, "the lesson's parts");
            // −1 means no finish event has arrived yet; a real star count is 0 or more, which ends
            // the wait below.
            int stars = -1;
            parts.Single(p => p._data._idPart == 6111).OnClickPart();
            World.Reach(IxtaNix.DEFINE.SCENE_GAME);
            // Registered once the game scene is reached and before the take is made, so the finish
            // event is caught.
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);

            NewIspeakGame.IspeakController ispeak = null;
            VoiceKids.VoiceKidsAttribute recorder = null;
            // The conditions are chained: the controller must exist and its voiceKids field must
            // be set before IsRecording is read. The assignments keep both objects for the tap and
            // the checks that follow.
            World.RunUntil(() => (ispeak = World.Find<NewIspeakGame.IspeakController>()) != null
                && (recorder = (VoiceKids.VoiceKidsAttribute)World.Get(ispeak, "voiceKids")) != null && recorder.IsRecording, 1500, "the child's take");
            ispeak.mRecordBtn.GetComponentInChildren<Button>().onClick.Invoke();

            World.RunUntil(() => stars >= 0, 600, "the score");
            Assert.Equal((3, 90), (stars, ispeak.GetScore()));
            World.RunUntil(() => { lock (state.Lock) return state.Points.Any(p => p.Kind == "class" && p["profileid"] == u.ProfileId.ToString()); }, 1500, "the part's point");
            Assert.Equal(100f, APIRequest.instance.upPoint.steps["61110"].point);
            Assert.False(ispeak.gameObject.activeSelf);
            Assert.Empty(w.Faults);
        }
    }
}
