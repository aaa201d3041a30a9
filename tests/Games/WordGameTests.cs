using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    /// <summary>The word games of level 5 and the final test, each through its own controller as its scene holds it.</summary>
    public class WordGameTests
    {

        /// <summary>As the scene loader does: every unset GameObject field of c gets a blank child.</summary>
        static T Blank<T>(T c) where T : Component
        {
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(GameObject) && f.GetValue(c) as GameObject == null) { var go = World.Under(c.transform, f.Name); go.SetActive(false); f.SetValue(c, go); }
            return c;
        }

        static GameObject Ball(Transform group, string letter)
        {
            var ball = World.Under(group, "Ball" + letter, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(Lvl5_MayGapThu.Maygapthu_Ball));
            ball.tag = "ball";
            World.Set(ball.GetComponent<Lvl5_MayGapThu.Maygapthu_Ball>(), "audioSource", ball.GetComponent<AudioSource>());
            World.Under(ball.transform, "Text", typeof(Text)).GetComponent<Text>().text = letter;
            return ball;
        }

        [Fact]
        public void ClawMachine_ABallFillsAnEmptySlotOfItsLetterAndTheFullWordEndsTheRound()
        {
            using var w = new World(online: false);
            var gm = w.Add<Lvl5_MayGapThu.Maygapthu_GameManager>("Maygapthu");
            var balls = World.Under(gm.transform, "Balls").transform;
            var word = World.Under(gm.transform, "Word");
            foreach (var c in "at") World.Under(word.transform, c.ToString(), typeof(Text));
            var robotGo = World.Under(gm.transform, "Robot", typeof(RectTransform), typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D), typeof(Lvl5_MayGapThu.Maygapthu_Robot));
            var robot = robotGo.GetComponent<Lvl5_MayGapThu.Maygapthu_Robot>();
            World.Set(robot, "animator", robotGo.GetComponent<Animator>());
            World.Set(robot, "centerOfRobot", World.Under(robotGo.transform, "Center").transform);
            World.Set(robot, "gameManager", gm);
            World.Set(robot, "audioSource", robotGo.GetComponent<AudioSource>());
            World.Set(gm, "ballGroup", balls);
            World.Set(gm, "charResultGroup", word);
            World.Set(gm, "robot", robotGo);
            World.Set(gm, "audioSource", gm.gameObject.AddComponent<AudioSource>());
            World.Set(gm, "starExplosion", World.Under(gm.transform, "Stars", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Blank(gm);
            var wrong = Ball(balls, "x"); var t = Ball(balls, "t"); var a = Ball(balls, "a");
            World.Frames();

            void Grab(GameObject ball)
            {
                gm.OnCollectClick();
                Assert.True(gm.GetBlockInput().activeSelf);
                World.Call(robot, "OnTriggerEnter2D", ball.GetComponent<Collider2D>());
                Assert.False(robotGo.GetComponent<Collider2D>().enabled);
            }

            Grab(wrong);
            World.RunUntil(() => robotGo.GetComponent<Collider2D>().enabled, 300, "the wrong ball's return");
            Assert.Same(balls, wrong.transform.parent);
            Assert.True(wrong.GetComponent<Rigidbody2D>().simulated && wrong.activeSelf);
            Assert.False(gm.GetBlockInput().activeSelf);

            Grab(t);
            World.RunUntil(() => robotGo.GetComponent<Collider2D>().enabled, 300, "the right ball");
            Assert.False(t.activeSelf);
            Assert.Equal(new[] { "a", "." }, Enumerable.Range(0, 2).Select(i => word.transform.GetChild(i).name));
            Assert.Equal("t", word.transform.GetChild(1).GetComponent<Text>().text);
            var end = (GameObject)World.Get(gm, "OnRoundEnding");
            Assert.False(end.activeSelf);

            Grab(a);
            World.RunUntil(() => end.activeSelf, 300, "the end of the round");
            Assert.Equal("a", word.transform.GetChild(0).GetComponent<Text>().text);
        }
            [Fact]
        public void CarHitLetter_OnlyTheNextLetterOfTheWordCountsAndTheLastOneEndsTheTurn()
        {
            using var w = new World(online: false);
            var master = w.Add<CarHitLetter.CarHitLetterMaster>("CarHitLetter");
            master.turnContent = new[] { "c", "a" };
            master.timeReadQuestion = 0.2f; master.timeDelayStart = 0.2f;
            World.Set(master, "speedFade", 0.2f);
            master.listAudioTurn = new CarHitLetter.CarHitLetterAudioHelper { timeDelayAfterWordAudio = 0.1f, listAudioLetter = new AudioClip[0] };
            master.boxTextUi = World.Under(master.transform, "Box");
            foreach (var c in "ca") World.Under(master.boxTextUi.transform, c.ToString(), typeof(Text));
            master.textUiCorrectParticle = World.Under(master.transform, "Stars", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            master.gameAudioSource = master.gameObject.AddComponent<AudioSource>();
            World.Set(master, "fadeImage", World.Under(master.transform, "Fade", typeof(Image)).GetComponent<Image>());
            master.myCar = World.Under(master.transform, "Car", typeof(CarHitLetter.CarHitLetterPlayer)).GetComponent<CarHitLetter.CarHitLetterPlayer>();
            var road = new Dictionary<string, CarHitLetter.CarHitLetterObj>();
            foreach (var c in "ac")
            {
                var obj = road[c.ToString()] = World.Under(master.transform, "Road" + c, typeof(CarHitLetter.CarHitLetterObj)).GetComponent<CarHitLetter.CarHitLetterObj>();
                obj.letter = c.ToString();
                World.Under(obj.transform, "Letter", typeof(Text), typeof(AudioSource), typeof(CarHitLetter.CarHitLetterLetter)).GetComponent<CarHitLetter.CarHitLetterLetter>().tagetStart = master.boxTextUi;
            }
            World.Set(master, "listHitObj", road.Values.ToArray());
            Blank(master);
            World.Frames();

            master.myCar.HitLetter(road["c"]);
            Assert.Equal(0, master.myCar.nowIdCorrect());
            World.RunUntil(() => master.myCar.canMove, 300, "the intro");
            master.myCar.HitLetter(road["a"]);
            Assert.Equal(0, master.myCar.nowIdCorrect());
            master.myCar.HitLetter(road["c"]);
            Assert.Equal(1, master.myCar.nowIdCorrect());
            var texts = master.boxTextUi.GetComponentsInChildren<Text>();
            World.RunUntil(() => !road["c"].letterText, 90, "the letter's flight to the box");
            Assert.Equal(master.textCorrectColor, texts[0].color);
            Assert.NotEqual(master.textCorrectColor, texts[1].color);
            Assert.False(master.objNextTurn.activeSelf);
            master.myCar.HitLetter(road["a"]);
            World.RunUntil(() => master.objNextTurn.activeSelf, 90, "the end of the turn");
            Assert.Equal(master.textCorrectColor, texts[1].color);
        }
            [Fact]
        public void FinalFillIn_SubmitMarksEachAnswerSendsTheTurnsAndFinishSendsTheLast()
        {
            using var w = new World(online: false);
            var lesson = w.Add<MiniGameFrameWork.EduMiniGame>("MiniGame");
            lesson.mListTurnContents = new List<string> { "cat", "dog" };
            lesson.mDelayEndGame = 0.1f;
            var points = new List<(int turn, int score)>();
            int? final = null, ended = null;
            lesson.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => points.Add((turn, score)));
            lesson.RegisterUpFinalPointHandler((id, score, time, type, rate) => final = score);
            lesson.RegisterEndgame(id => ended = id);
            lesson.StartIntro();

            var gm = World.Under(lesson.transform, "Scenes", typeof(RectTransform), typeof(AudioSource), typeof(FinalTest_DienTu.GameManager)).GetComponent<FinalTest_DienTu.GameManager>();
            World.Set(gm, "eduMiniGame", lesson);
            World.Set(gm, "audioSource", gm.GetComponent<AudioSource>());
            World.Set(gm, "delayPerSendAnswer", 0.1f);
            var results = World.Under(gm.transform, "Results");
            World.Set(gm, "resultOnboardingGroup", results);
            var rounds = World.Under(gm.transform, "Rounds");
            World.Set(gm, "roundGroup", rounds);
            var choices = new List<FinalTest_DienTu.Choice>();
            foreach (var correct in lesson.mListTurnContents)
            {
                var result = World.Under(results.transform, "Result", typeof(FinalTest_DienTu.ResultOnboarding)).GetComponent<FinalTest_DienTu.ResultOnboarding>();
                var correctText = World.Under(result.transform, "Correct", typeof(Text)).GetComponent<Text>();
                correctText.text = correct;
                World.Set(result, "correctText", correctText);
                World.Set(result, "answerText", World.Under(result.transform, "Answer", typeof(Text)).GetComponent<Text>());
                Blank(result);
                var round = World.Under(rounds.transform, "Round", typeof(RectTransform), typeof(AudioSource), typeof(FinalTest_DienTu.RoundManager)).GetComponent<FinalTest_DienTu.RoundManager>();
                World.Set(round, "gameManager", gm); World.Set(round, "audioSource", round.GetComponent<AudioSource>());
                World.Set(round, "resultText", World.Under(round.transform, "ResultText", typeof(Text)));
                var answers = World.Under(round.transform, "Answers");
                World.Set(round, "answerGroup", answers);
                var choice = World.Under(answers.transform, "cat", typeof(FinalTest_DienTu.Choice)).GetComponent<FinalTest_DienTu.Choice>();
                World.Set(choice, "roundManager", round);
                choices.Add(Blank(choice));
                Blank(round);
            }
            Blank(gm);
            var submit = (GameObject)World.Get(gm, "submitButton");
            World.Frames();

            choices[0].OnClick();
            Assert.False(submit.activeSelf);
            choices[1].OnClick();
            Assert.True(submit.activeSelf);
            gm.SubmitButton();
            var marks = results.GetComponentsInChildren<FinalTest_DienTu.ResultOnboarding>(true);
            Assert.Equal(new[] { true, false }, marks.Select(m => m.GetIsCorrect()));
            Assert.True(((GameObject)World.Get(marks[1], "wrongBox")).activeSelf);
            Assert.All(rounds.GetComponentsInChildren<FinalTest_DienTu.RoundManager>(), r => Assert.True(((GameObject)World.Get(r, "blockInput")).activeSelf));
            World.Frames(30);
            Assert.Equal(new[] { (0, 100) }, points);

            gm.TurnOnReviewButton();
            Assert.True(((Text)World.Get(marks[1], "correctText")).gameObject.activeSelf && ((GameObject)World.Get(marks[1], "correctBox")).activeSelf);
            Assert.True(((GameObject)World.Get(gm, "finishButton")).activeSelf);
            Assert.Null(final);
            gm.FinishButton();
            Assert.Equal(new[] { (0, 100), (1, 0) }, points);
            Assert.Equal(50, final);
            World.RunUntil(() => ended != null, 30, "the end of the test");
        }
    }
}
