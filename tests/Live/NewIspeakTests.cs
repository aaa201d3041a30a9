using System.Collections.Generic;
using MiniGameFrameWork;
using NewIspeakGame;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Live
{
    public class NewIspeakTests
    {
        static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(16000 * seconds), 1, 16000, false);

        [Fact]
        public void TheChildsAnswerIsScoredByTheServerAsStarsAndEndsTheGame()
        {
            using var w = new World();
            LiveScene.Managers(w);
            w.Add<EventISpeekManager>();
            LiveScene.SignIn("ispeak");
            var state = World.Server.State;
            lock (state.Lock) state.NextVoiceScore = 0.9f;

            // The game prefab: the mini-game root holding the game manager, the speaking panel under its canvas.
            int stars = -1, answered = -1;
            IspeakController ispeak = null;
            var game = LiveScene.Screen<GameManager>("MiniGame", g =>
            {
                g.gameObject.AddComponent<AudioSource>();
                var mini = g.gameObject.AddComponent<EduMiniGame>();
                World.Set(g, "eduMiniGame", mini);
                mini.RegisterUpFinalPointHandler((id, score, time, type, rate) => answered = score);
                var highlights = new List<Image>();
                for (int i = 0; i < 3; i++) highlights.Add(World.Child<Image>(g, "Highlight" + i));
                World.Set(g, "highlightList", highlights);
                World.Set(g, "talkBoxXTarget", new List<float> { 0, 200, 400 });
                World.Set(g, "textResult", "I like red apples");
                World.Set(g, "voiceResult", Clip("answer"));

                ispeak = (IspeakController)World.Get(g, "ispeakController");
                ispeak.transform.SetParent(World.Child<Canvas>(g, "Canvas").transform);
                LiveScene.Fill(ispeak);
                World.Set(ispeak, "gameManager", g);
                ispeak.audioSource = ispeak.gameObject.AddComponent<AudioSource>();
                ispeak.mISpeakVoice = Clip("prompt"); ispeak.mRepeatVoice = Clip("repeat");
                ispeak.mRecordBtn = LiveScene.RecordButton(ispeak);
                World.Child<Image>(ispeak.procedualImage.transform, "Picture");
                ispeak.ParticleStarPrefab.AddComponent<starFxController>();
                ispeak.MrPink.anim = ispeak.MrPink.gameObject.AddComponent<Animator>();
                ispeak.MrPink.gameObject.AddComponent<AudioSource>();
                ispeak.MrPink.InstructionVoice = Clip("instruction"); ispeak.MrPink.GuildingVoice = Clip("guiding");
                mini.StartIntro();
            });
            EventISpeekManager.instance.RegisterListener(EventISpeakID.OnFinishSuccess, p => stars = (int)p);

            var recorder = (VoiceKids.VoiceKidsAttribute)null;
            World.RunUntil(() => (recorder = (VoiceKids.VoiceKidsAttribute)World.Get(ispeak, "voiceKids")) != null && recorder.IsRecording, 1200, "the recording");
            World.Set(recorder, "mAudioClipRecord", LiveScene.Take());
            ispeak.mRecordBtn.GetComponentInChildren<Button>().onClick.Invoke();

            World.RunUntil(() => stars >= 0, 600, "the score");
            Assert.Equal(3, stars);
            Assert.Equal(90, ispeak.GetScore());
            Assert.Equal(3, ispeak.ParticleStarPrefab.GetComponent<starFxController>().ea);
            World.RunUntil(() => answered >= 0, 300, "the end of the game");
            Assert.Equal(100, answered);
            Assert.False(ispeak.gameObject.activeSelf);
        }
    }
}
