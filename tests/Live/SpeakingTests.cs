using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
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
            var rec = World.Child<RecordButtonCtrl>(step, "Record");
            var voice = World.Child<ProceduralImage>(rec, "Voice");
            for (int i = 0; i < 4; i++) World.Child<ProceduralImage>(voice, "Ring" + i);
            rec.Voice = voice.gameObject;
            rec.mImageProcess = World.Child<ProceduralImage>(rec, "Fill").gameObject;
            rec.mBtn = World.Child<Image>(rec, "Btn").gameObject;
            World.Child<Button>(rec.mBtn.GetComponent<Image>(), "Press");
            step.mRecordBtn = rec;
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
            var clip = AudioClip.Create("take", 16000, 1, 16000, false);
            clip.SetData(Enumerable.Range(0, 16000).Select(i => Mathf.Sin(i * 0.05f) * 0.5f).ToArray(), 0);
            World.Set(Recorder(step), "mAudioClipRecord", clip);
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
