using System.Collections.Generic;
using System.Linq;
using Dichuyentimdo;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using VoiceKids;
using Xunit;

namespace Tests.Games
{
    public class MazeSpeakTests
    {
        static AudioClip Clip(string name) => AudioClip.Create(name, 100, 1, 1000, false);

        /// <summary>
        /// The move-and-find game with its last answer found, and its speak panel as the scene holds it
        /// (record button, Mr Pink, star effect), turned on as the game does when the answer is reached.
        /// </summary>
        static IspeakController Speak(World w, List<(string content, int score)> points)
        {
            w.Splash();
            w.Add<EventISpeekManager>();
            var lesson = w.Add<MiniGameFrameWork.EduMiniGame>("MiniGame");
            lesson.mListTurnContents = new List<string> { "cat" };
            lesson.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => points.Add((content, score)));
            lesson.StartIntro();
            var maze = new GameObject("Maze");
            maze.SetActive(false);
            maze.transform.SetParent(lesson.transform);
            var gm = maze.AddComponent<GameManager>();
            var results = new GameObject("Results");
            new GameObject("Answered*").transform.SetParent(results.transform);
            World.Set(gm, "resultBox", results); World.Set(gm, "currentAnswerNumber", 1);
            World.Set(gm, "eduMiniGame", lesson); World.Set(gm, "blockInput2", new GameObject("Block2"));
            World.Set(gm, "player", new GameObject("Player", typeof(Animator)));

            var canvas = World.Child<Canvas>(lesson, "Canvas");
            var panel = new GameObject("Ispeak");
            panel.SetActive(false);
            panel.transform.SetParent(canvas.transform);
            var speak = panel.AddComponent<IspeakController>();
            World.Set(speak, "gameManager", gm);
            speak.audioSource = panel.AddComponent<AudioSource>();
            var pink = new GameObject("MrPink", typeof(RectTransform), typeof(Animator), typeof(AudioSource));
            pink.SetActive(false);
            pink.transform.SetParent(panel.transform);
            speak.MrPink = pink.AddComponent<MrPinkIspeak>();
            speak.MrPink.anim = pink.GetComponent<Animator>();
            speak.MrPink.InstructionVoice = Clip("instruction"); speak.MrPink.GuildingVoice = Clip("guiding");
            speak.mISpeakVoice = Clip("prompt"); speak.mRepeatVoice = Clip("repeat");
            speak.mGoodJobAudio = Clip("good"); speak.mExcellentAudio = Clip("excellent");
            speak.imageIspeak = World.Child<Image>(speak, "Picture");
            speak.ispeakBackGround = World.Child<Image>(canvas, "Background");
            var rec = World.Child<RecordButtonCtrl>(canvas, "Record");
            var voice = World.Child<ProceduralImage>(rec, "Voice");
            for (int i = 0; i < 4; i++) World.Child<ProceduralImage>(voice, "Ring" + i);
            rec.Voice = voice.gameObject;
            rec.mImageProcess = World.Child<ProceduralImage>(rec, "Fill").gameObject;
            rec.mBtn = World.Child<ProceduralImage>(rec, "Btn").gameObject;
            World.Child<Button>(rec.mBtn.GetComponent<Image>(), "Press");
            speak.mRecordBtn = rec;
            speak.procedualImage = new GameObject("Frame", typeof(RectTransform), typeof(Image));
            speak.ParticleStarPrefab = new GameObject("StarFx", typeof(starFxController));
            speak.ParticleStarPrefab.SetActive(false);
            speak.mStarPlaceHolder = new GameObject("Stars");
            speak.TurnOnIspeak("cat", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Clip("cat"));
            return speak;
        }

        static VoiceKidsAttribute Recorder(IspeakController s) => (VoiceKidsAttribute)World.Get(s, "voiceKids");

        static int VoiceRequests() { lock (World.Server.State.Lock) return World.Server.State.Points.Count(p => p.Kind == "voice"); }

        /// <summary>One take: waits for the recording, gives it sound, sets the stand-in's score and presses stop.</summary>
        static void Take(IspeakController s, float score)
        {
            World.RunUntil(() => Recorder(s) != null && Recorder(s).IsRecording, 1500, "the recording");
            var clip = AudioClip.Create("take", 16000, 1, 16000, false);
            clip.SetData(Enumerable.Range(0, 16000).Select(i => Mathf.Sin(i * 0.05f) * 0.5f).ToArray(), 0);
            World.Set(Recorder(s), "mAudioClipRecord", clip);
            lock (World.Server.State.Lock) World.Server.State.NextVoiceScore = score;
            s.mRecordBtn.GetComponentInChildren<Button>().onClick.Invoke();
        }

        [Fact]
        public void SpeakTurn_AGoodTakeGetsThreeStarsAndTheGameGoesOn()
        {
            using var w = new World();
            var points = new List<(string content, int score)>();
            var speak = Speak(w, points);
            int stars = -1, before = VoiceRequests();
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);

            Take(speak, 0.9f);
            World.RunUntil(() => stars >= 0, 1500, "the stars");
            Assert.Equal(3, stars);
            Assert.Equal(90, speak.GetScore());
            Assert.Equal(before + 1, VoiceRequests());
            Assert.False(speak.gameObject.activeSelf);
            Assert.Equal(("cat", 100), Assert.Single(points));
        }

        [Theory]
        [InlineData(0.5f, 1)]
        [InlineData(0.1f, 0)]
        public void SpeakTurn_AWeakTakeIsRetriedOnceAndTheSecondDecides(float second, int expected)
        {
            using var w = new World();
            var points = new List<(string content, int score)>();
            var speak = Speak(w, points);
            int stars = -1, repeats = 0;
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnSpeakRepeat, p => repeats++);

            Take(speak, 0.29f);
            World.RunUntil(() => repeats == 1, 1500, "the retry");
            Assert.Equal(-1, stars);
            Take(speak, second);
            World.RunUntil(() => stars >= 0, 1500, "the stars");
            Assert.Equal(expected, stars);
            Assert.Equal(1, repeats);
            Assert.Single(points);
        }
    }
}
