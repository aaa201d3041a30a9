using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using VoiceKids;
using Xunit;

namespace Tests.Live
{
    public class SpeakingTests
    {
        /// <summary>An iSpeak step as the lesson prefab holds it: panel, record button, star effect, prompt voices.</summary>
        static iSpeekAttribute Step(World w, string text)
        {
            LiveScene.Managers(w);
            w.Add<EventISpeekManager>();
            var canvas = w.Add<Canvas>("Game");
            var step = World.Child<iSpeekAttribute>(canvas, "ISpeak");
            step.gameObject.SetActive(false);
            step.mRecordBtn = LiveScene.RecordButton(step);
            step.mIspeakPanel = new GameObject("Panel");
            step.mStartPlaceHolder = new GameObject("Stars");
            step.ParticleStarPrefab = new GameObject("StarFx");
            step.ParticleStarPrefab.AddComponent<starFxController>();
            step.mISpeakVoice = AudioClip.Create("prompt", 16000, 1, 16000, false);
            step.mRepeatVoice = AudioClip.Create("repeat", 16000, 1, 16000, false);
            step.mIspeakText = text;
            return step;
        }

        static VoiceKidsAttribute Recorder(iSpeekAttribute step) => (VoiceKidsAttribute)World.Get(step, "voiceKids");

        static void Stop(iSpeekAttribute step) => step.mRecordBtn.GetComponentInChildren<Button>().onClick.Invoke();

        static int VoiceRequests() { lock (World.Server.State.Lock) return World.Server.State.Points.Count(p => p.Kind == "voice"); }

        [Fact]
        public void ARecordingIsSentAndItsScoreShownAsStars()
        {
            using var w = new World();
            var step = Step(w, "red apple");
            int stars = -1, before = VoiceRequests();
            step.gameObject.SetActive(true);
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);

            World.RunUntil(() => Recorder(step) != null && Recorder(step).IsRecording, 600, "the recording start");
            World.Set(Recorder(step), "mAudioClipRecord", LiveScene.Take());
            Stop(step);

            World.RunUntil(() => stars >= 0, 900, "the score");
            Assert.Equal(2, stars); // the stand-in scores 0.8: 80 points
            Assert.Equal(80, step.GetScore());
            Assert.Equal(before + 1, VoiceRequests());
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "sample1.wav")));
            Assert.False(step.gameObject.activeSelf);
        }

        [Fact]
        public void AnEmptyRecordingIsNotSentAndScoresZeroAfterOneRetry()
        {
            using var w = new World();
            var step = Step(w, "red apple");
            int stars = -1, repeats = 0, before = VoiceRequests();
            step.gameObject.SetActive(true);
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnSpeakRepeat, p => repeats++);

            for (int take = 0; take < 2; take++)
            {
                World.RunUntil(() => Recorder(step) != null && Recorder(step).IsRecording, 900, "recording " + take);
                Stop(step); // no microphone here: the take is empty
            }
            World.RunUntil(() => stars >= 0, 900, "the end of the step");

            Assert.Equal(0, stars);
            Assert.Equal(1, repeats);
            Assert.Equal(before, VoiceRequests());
        }
    }
}
