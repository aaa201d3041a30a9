/*
 * Plays lesson 4005's move-and-find game up to the speak turn it shows, then drives that speak
 * turn with recorded takes. Found walks the maze and returns the speak controller. Take feeds the
 * recorder a generated clip, sets the score the test server will return next, and presses the
 * record button. The tests listen on EventISpeekManager for the finish and repeat events and check
 * stars, score, voice requests and the lesson result.
 */
using System.Linq;
using Dichuyentimdo;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using VoiceKids;
using Xunit;

namespace Tests.Games
{
    /// <summary>
    /// The move-and-find game of the games' lesson (part 4005), from the start: the child walks round
    /// the wall to the answer, whose speak turn the bundle's maze then shows.
    /// </summary>
    public class MazeSpeakTests
    {
        /// <summary>
        /// Reads a non-public field by name through World.Get and casts it to T.
        /// </summary>
        static T Get<T>(object o, string field) => (T)World.Get(o, field);

        /// <summary>The maze from the lesson, walked to its answer: a wall stops the first move, the way round reaches it.</summary>
        static IspeakController Found(World w, out Server.ServerUser kid)
        {
            var gm = GameLesson.Play<GameManager>(w, 4005, out kid);
            var block = Get<GameObject>(gm, "blockInput");
            var arrows = Get<GameObject>(gm, "arrowGroup");
            // No move is made until the hint arrows have been spawned.
            World.RunUntil(() => arrows.transform.childCount > 0, 120, "the hint");
            void Move(string way)
            {
                gm.Move(way);
                // Each move waits until blockInput is inactive again, so the next move is never
                // issued while input is still blocked.
                World.RunUntil(() => !block.activeSelf, 60, "the move " + way);
            }
            Move("Right");
            // The wall stops the first move right, so the position stays at the origin.
            Assert.Equal(Vector2.zero, Get<Vector2>(gm, "currentPosition"));
            foreach (var way in new[] { "Up", "Right", "Right" }) Move(way);
            // The last move is not waited on, because reaching the answer brings up the speak turn
            // instead.
            gm.Move("Down");
            IspeakController speak = null;
            // The assignment inside the condition keeps the controller that was found for the
            // return.
            World.RunUntil(() => (speak = Object.FindObjectOfType<IspeakController>()) != null, 300, "the speak turn");
            return speak;
        }

        static VoiceKidsAttribute Recorder(IspeakController s) => (VoiceKidsAttribute)World.Get(s, "voiceKids");

        /// <summary>
        /// Counts voice points under the state's lock, the same lock Take uses to set the next
        /// score.
        /// </summary>
        static int VoiceRequests() { lock (World.Server.State.Lock) return World.Server.State.Points.Count(p => p.Kind == "voice"); }

        /// <summary>One take: waits for the recording, gives it sound, sets the stand-in's score and presses stop.</summary>
        static void Take(IspeakController s, float score)
        {
            // The recorder is looked up again on each poll, because the field may still be null
            // before recording starts.
            World.RunUntil(() => Recorder(s) != null && Recorder(s).IsRecording, 1500, "the recording");
            var clip = AudioClip.Create("take", 16000, 1, 16000, false);
            // A 0.05-step sine at half amplitude fills one second of 16000 mono samples, so the
            // take is not silent.
            clip.SetData(Enumerable.Range(0, 16000).Select(i => Mathf.Sin(i * 0.05f) * 0.5f).ToArray(), 0);
            World.Set(Recorder(s), "mAudioClipRecord", clip);
            // The score is set before stop is pressed, so the upload for this take gets it.
            lock (World.Server.State.Lock) World.Server.State.NextVoiceScore = score;
            s.mRecordBtn.GetComponentInChildren<Button>().onClick.Invoke();
        }

        [Fact]
        public void Maze_TheWayRoundReachesTheAnswerAndAGoodTakeOfItsSpeakTurnGetsThreeStarsAndEndsTheStep()
        {
            using var w = new World();
            var speak = Found(w, out var kid);
            Assert.Equal("Cat", speak.mIspeakText);
            int stars = -1, before = VoiceRequests();
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);

            Take(speak, 0.9f);
            World.RunUntil(() => stars >= 0, 1500, "the stars");
            // A take scored 0.9 gives 3 stars and a score of 90.
            Assert.Equal((3, 90), (stars, speak.GetScore()));
            // A single take makes exactly one voice request.
            Assert.Equal(before + 1, VoiceRequests());
            Assert.False(speak.gameObject.activeSelf);
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4005));
            Assert.Empty(w.Faults);
        }

        [Theory]
        [InlineData(0.5f, 1)]
        [InlineData(0.1f, 0)]
        public void SpeakTurn_AWeakTakeIsRetriedOnceAndTheSecondDecides(float second, int expected)
        {
            using var w = new World();
            var speak = Found(w, out _);
            int stars = -1, repeats = 0;
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnSpeakRepeat, p => repeats++);

            // A 0.29 take brings exactly one repeat event and no stars.
            Take(speak, 0.29f);
            World.RunUntil(() => repeats == 1, 1500, "the retry");
            Assert.Equal(-1, stars);
            Take(speak, second);
            World.RunUntil(() => stars >= 0, 1500, "the stars");
            // The second take decides alone: 0.5 gives one star, 0.1 gives none, and no further
            // retry follows.
            Assert.Equal((expected, 1), (stars, repeats));
        }
    }
}
