using System.Collections.Generic;
using System.Linq;
using DinosourRun;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class DinoRunTests
    {

        static AudioClip Clip(string name) => AudioClip.Create(name, 500, 1, 1000, false);

        /// <summary>The dino run as its scene holds it, under the lesson's "MiniGame", with the word "cat" to collect.</summary>
        static DinoRunManager Run(World w, float timeLimit, List<(string content, int score)> points)
        {
            w.Add<EventDispatcher>();
            var lesson = w.Add<MiniGameFrameWork.EduMiniGame>("MiniGame");
            lesson.mListTurnContents = new List<string> { "" };
            lesson.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => points.Add((content, score)));
            lesson.StartIntro();
            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var root = World.Under(lesson.transform, "DinoRun");
            root.SetActive(false);
            var gm = root.AddComponent<DinoRunManager>();
            var bg = World.Under(root.transform, "Background", typeof(BgManager)).GetComponent<BgManager>();
            bg.cloudMove = true;
            var player = World.Under(bg.transform, "Player", typeof(Rigidbody2D), typeof(Animator), typeof(DinoRunPlayer)).GetComponent<DinoRunPlayer>();
            World.Set(player, "myAnimator", player.GetComponent<Animator>());
            World.Set(player, "feetPos", World.Under(player.transform, "Feet").transform);
            player.coinParticle = World.Under(player.transform, "Coins", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var answer = World.Under(prefabs, "Answer", typeof(RectTransform), typeof(BoxCollider2D), typeof(DinoRunAnswear)).GetComponent<DinoRunAnswear>();
            answer.contentImg = World.Under(answer.transform, "Img", typeof(Image));
            World.Set(answer, "outActivePos", -5000f);
            var box = World.Under(root.transform, "CollectBox", typeof(RectTransform));
            var ending = World.Under(root.transform, "Leaderboard");
            ending.SetActive(false);
            var end = ending.AddComponent<EndingGame>();
            end.playerStart = Enumerable.Range(0, 3).Select(i =>
            {
                var row = World.Under(ending.transform, "Row" + i, typeof(RectTransform), typeof(EndingPlayerData)).GetComponent<EndingPlayerData>();
                row.coinText = World.Under(row.transform, "Coin", typeof(Text)).GetComponent<Text>();
                return row;
            }).ToArray();
            World.Set(end, "contentImage", World.Under(ending.transform, "Picture", typeof(Image)).GetComponent<Image>());
            World.Set(end, "contentBox", World.Under(ending.transform, "Words").transform);
            World.Set(end, "blackCoverPanel", World.Under(ending.transform, "Cover"));
            gm.endingLeaderboard = ending;
            gm.allContentData = new[] { new DinoRunManager.ContentInfo { content = "cat", audioContent = Clip("cat"), contentSprites = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) } };
            gm.listAudioLetter = Enumerable.Range(0, 26).Select(i => Clip(((char)('a' + i)).ToString())).ToArray();
            gm.answearSpawnPos = World.Under(root.transform, "Spawn").transform;
            gm.mLeftCountdown = World.Under(root.transform, "L", typeof(Slider)).GetComponent<Slider>();
            gm.mRightCountdown = World.Under(root.transform, "R", typeof(Slider)).GetComponent<Slider>();
            gm.mLeftCountdown.gameObject.SetActive(false); gm.mRightCountdown.gameObject.SetActive(false);
            gm.guildingHand = World.Under(root.transform, "Hand");
            gm.guildingHand.SetActive(false);
            gm.imgContenIntro = World.Under(root.transform, "IntroImg", typeof(Image)).GetComponent<Image>();
            gm.textContenIntro = World.Under(root.transform, "IntroText", typeof(Text)).GetComponent<Text>();
            gm.coinBox = World.Under(root.transform, "CoinBox", typeof(RectTransform));
            gm.poolerObj = World.Under(root.transform, "Pooler");
            gm.footStepAudioSource = World.Under(root.transform, "Steps", typeof(AudioSource)).GetComponent<AudioSource>();
            gm.effectAudioSource = World.Under(root.transform, "Effects", typeof(AudioSource)).GetComponent<AudioSource>();
            gm.timeBettwenPooling = 0.5f;
            World.Set(gm, "correctCoinGet", 2); World.Set(gm, "timeLimit", timeLimit); World.Set(gm, "startShowCountdownTime", timeLimit / 2);
            World.Set(gm, "timeShowGuilding", 99f); World.Set(gm, "timeDelayShowLeaderboard", 0.5f); World.Set(gm, "timeEndingMoveBack", 0.5f);
            World.Set(gm, "coinText", World.Under(root.transform, "CoinText", typeof(Text)).GetComponent<Text>());
            World.Set(gm, "boxCollectionRect", box.GetComponent<RectTransform>());
            World.Set(gm, "boxCollectionContent", World.Under(box.transform, "Slots").transform);
            World.Set(gm, "answearPrefab", answer.gameObject);
            World.Set(gm, "textCollectUiPrefab", World.Under(prefabs, "Slot", typeof(Text)));
            World.Set(gm, "answearContainer", World.Under(root.transform, "Answers").transform);
            World.Set(gm, "listAswear", new List<DinoRunAnswear>());
            World.Set(gm, "popupIntro", World.Under(root.transform, "Popup")); World.Set(gm, "popupImage", World.Under(root.transform, "PopupImage"));
            root.SetActive(true);
            World.Frames(1);
            return gm;
        }

        static void Touch(DinoRunManager gm, GameObject what) => World.Call(gm.GetPlayer(), "OnTriggerEnter2D", what.GetComponent<Collider2D>() ?? what.AddComponent<BoxCollider2D>());

        [Fact]
        public void DinoRun_TheLettersArePickedUpInOrderAndTheWordIsReportedRight()
        {
            using var w = new World(online: false);
            var points = new List<(string content, int score)>();
            var gm = Run(w, 0, points);
            Assert.Equal("cat", gm.textContenIntro.text);
            Touch(gm, new GameObject("End Intro"));
            World.RunUntil(() => gm.guildingHand.activeSelf, 300, "the hint after the intro popup");
            Input.SetMouse(true, Vector3.zero);
            World.Frames(1);
            Input.SetMouse(false, Vector3.zero);
            Assert.False(gm.guildingHand.activeSelf);

            var slots = (Text[])World.Get(gm, "collectText");
            Assert.Equal("c,a,t", string.Join(",", slots.Select(t => t.text)));
            for (int k = 0; k < 3; k++)
            {
                DinoRunAnswear shown = null;
                World.RunUntil(() => (shown = gm.GetComponentsInChildren<DinoRunAnswear>().FirstOrDefault()) != null, 120, "letter " + k);
                Touch(gm, shown.gameObject);
                World.RunUntil(() => slots[k].color == Color.red, 120, "slot " + k);
                Assert.True(k == 2 || slots[k + 1].color != Color.red);
                if (k < 2) World.Frames(45); // the box shows each letter before the next one comes
            }
            Assert.Empty(points);
            World.RunUntil(() => points.Count > 0, 200, "the result");
            Assert.Equal(("cat", 100), points[0]);
            Assert.Equal("6", ((Text)World.Get(gm, "coinText")).text);
            World.RunUntil(() => gm.endingLeaderboard.activeSelf, 200, "the leaderboard");
            World.Frames(5);
            Assert.Equal(new[] { "c", "a", "t" }, gm.endingLeaderboard.GetComponentsInChildren<Text>().Skip(3).Select(t => t.text));
        }

        [Fact]
        public void DinoRun_RunningOutOfTimeReportsTheWordWrong()
        {
            using var w = new World(online: false);
            var points = new List<(string content, int score)>();
            var gm = Run(w, 2, points);
            World.RunUntil(() => gm.mLeftCountdown.gameObject.activeSelf, 60, "the countdown bars");
            Assert.Empty(points);
            World.RunUntil(() => points.Count > 0, 60, "the timeout");
            Assert.Equal(("cat", 0), points[0]);
        }
    }
}
