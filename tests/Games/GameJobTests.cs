using System.Collections.Generic;
using System.IO;
using System.Linq;
using buyToy;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class GameJobTests
    {
        static Sprite Pic(string name) { var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }


        /// <summary>The toy shop's "IBabiGame" prefab as its bundle holds it: shelves of two rows, the note, the cart and the bar.</summary>
        static GameObject ToyShopPrefab(Transform prefabs)
        {
            var root = World.Under(prefabs, "IBabiGame", typeof(BuyToysGame));
            var game = root.GetComponent<BuyToysGame>();
            game.maxToyBuy = 2; game.maxToySellInRow = 2;
            World.Set(game, "toyConfigList", new List<BuyItemConfig> { new BuyItemConfig { itemName = "ball", sprite = Pic("ball") }, new BuyItemConfig { itemName = "doll", sprite = Pic("doll") } });
            var note = World.Under(World.Under(root.transform, "NoteBox").transform, "ToyBuy");
            var buy = World.Under(prefabs, "ToyBuyPrefab", typeof(ToyBuy), typeof(Image));
            World.Under(buy.transform, "txt_name", typeof(Text));
            var sell = World.Under(prefabs, "ToySellPrefab", typeof(ToySelling), typeof(Image), typeof(Canvas));
            var shelves = World.Under(root.transform, "Shelves", typeof(ToyController)).GetComponent<ToyController>();
            World.Set(shelves, "toyBuyPrefabs", buy);
            World.Set(shelves, "toySellPrefabs", sell);
            World.Set(shelves, "screenLeft", World.Under(root.transform, "Left"));
            World.Set(shelves, "screenRight", World.Under(root.transform, "Right"));
            ((GameObject)World.Get(shelves, "screenLeft")).transform.position = new Vector3(-10, 0);
            ((GameObject)World.Get(shelves, "screenRight")).transform.position = new Vector3(10, 0);
            World.Under(shelves.transform, "Row1").transform.position = new Vector3(-5, 1);
            World.Under(shelves.transform, "Row2").transform.position = new Vector3(5, -1);
            var cart = World.Under(root.transform, "Cart", typeof(ToyCart), typeof(Canvas));
            var bar = World.Under(root.transform, "Bar", typeof(ProgressBar));
            World.Set(bar.GetComponent<ProgressBar>(), "fill", bar.AddComponent<Image>());
            World.Under(bar.transform, "Effect", typeof(RectTransform), typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            World.Set(game, "toyController", shelves);
            World.Set(game, "toyCart", cart.GetComponent<ToyCart>());
            World.Set(game, "progressBar", bar.GetComponent<ProgressBar>());
            return root;
        }

        static ToySelling OnShelf(System.Func<string, bool> which)
            => Object.FindObjectsOfType<ToySelling>().FirstOrDefault(t => t.transform.parent.parent == ToyController.Instance.transform && which(t.name));

        [Fact]
        public void ToyShop_LoadedAsALessonStep_BuysTheListAndReportsTheEndAndPoints()
        {
            using var w = new World();
            var state = World.Server.State;
            var user = state.CreateUser("toys" + System.Guid.NewGuid().ToString("N").Substring(0, 6));
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, state.IssueToken(user));
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, user.ProfileId);
            w.Add<APIRequest>();
            var loader = w.Add<BabiGameLoader>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prefab = ToyShopPrefab(prefabs.transform);
            var bundle = Path.Combine(w.DataFolder, "toyshop");
            Directory.CreateDirectory(bundle);
            AssetBundle.AssetBuilder = (b, name, type) => name == "IBabiGame" ? prefab : null;
            IBabiGame game;
            try { game = loader.LoadGame(bundle, 77, (eGamePlatform)200, new GameObject("GameRoot").transform).GetAwaiter().GetResult(); }
            finally { AssetBundle.AssetBuilder = null; }

            // As the lesson player does: id, end callback, init, hidden until its step comes.
            int? ended = null;
            game._gameId = 77;
            game.BindEndGameCallback((id, playTime, isDone) => { if (isDone) ended = id; });
            game.InitGame(0).Forget();
            game.gameObject.SetActive(false);
            World.Frames();
            game.gameObject.SetActive(true);
            World.Frames();

            var goal = ToyController.Instance.GetListBuyToys().Last();
            ToySelling pick = null;
            World.RunUntil(() => (pick = OnShelf(n => n != goal.name)) != null, 900, "a wrong toy on the shelf");
            pick.OnButtonReleased();
            World.Frames(2);
            Assert.False(goal.GetComponent<ToyBuy>().IsBought());
            Assert.Empty(ToyController.Instance.GetListToySelected());

            for (int bought = 1; bought <= 2; bought++)
            {
                goal = ToyController.Instance.GetListBuyToys().Last();
                World.RunUntil(() => (pick = OnShelf(n => n == goal.name)) != null, 900, "the goal toy on the shelf");
                pick.OnButtonReleased();
                World.Frames(2);
                Assert.True(goal.GetComponent<ToyBuy>().IsBought());
                Assert.True(pick.isSold);
                Assert.Equal(bought / 2f, ((Image)World.Get(Object.FindObjectOfType<ProgressBar>(), "fill")).fillAmount);
            }
            World.RunUntil(() => ended != null, 60, "the end of the shop");
            Assert.Equal(77, ended);
            Server.ServerRecord sent = null;
            World.RunUntil(() => { lock (state.Lock) sent = state.PointsOf(user.ProfileId).LastOrDefault(p => p.Kind == "category"); return sent != null; }, 300, "the point upload");
            Assert.Equal("100", sent["point"]);
        }
    
        /// <summary>The arrange-letters turn as its scene holds it: one slot and one letter button per letter.</summary>
        static ArrangeLettersManager Arrange(World w, string answer, string letters)
        {
            EventDispatcher.Instance = null;
            var m = w.Add<ArrangeLettersManager>();
            m.correctString = answer;
            m.doesHavePlayQuestionButton = true;
            m.turnDuration = 3; m.timeCountDown = 1; m.repeatSoundTurnOnAfter = 5;
            m.submitButton = new GameObject("Submit"); m.blockInput = new GameObject("Block"); m.pressButtonGuilding = new GameObject("Finger");
            m.sendTrue = new GameObject("SendTrue"); m.sendFalse = new GameObject("SendFalse"); m.choicesBox = new GameObject("Choices");
            var flicker = World.Under(m.transform, "SlotsBox", typeof(AudioSource), typeof(FlickerOrScale)).GetComponent<FlickerOrScale>();
            flicker.text = new Text[0]; flicker.congratSound = new AudioClip[3];
            m.SlotsBox = flicker.gameObject;
            m.turnTimeOut = World.Under(m.transform, "TimeOut", typeof(GameTimeOut)).GetComponent<GameTimeOut>();
            m.countDownSlider = World.Under(m.transform, "CountDown", typeof(GameCountDown)).GetComponent<GameCountDown>();
            m.turnTimeOut.gameObject.SetActive(false); m.countDownSlider.gameObject.SetActive(false);
            m.isFull = new bool[answer.Length];
            m.slots = new Slot[answer.Length];
            for (int i = 0; i < answer.Length; i++)
            {
                var slot = m.slots[i] = World.Under(m.transform, "Slot" + i, typeof(Slot)).GetComponent<Slot>();
                slot.image = new GameObject("Dark"); slot.showText = new GameObject("Shown");
                slot.text = World.Under(slot.transform, "Text", typeof(Text)).GetComponent<Text>();
                slot.slotImage = World.Under(slot.transform, "Image", typeof(Image), typeof(SlotImage)).GetComponent<SlotImage>();
                slot.slotImage.targetImage = slot.slotImage.GetComponent<Image>();
            }
            m.optionButtons = new GameObject[letters.Length];
            for (int i = 0; i < letters.Length; i++)
            {
                var b = World.Under(m.transform, "Letter" + i, typeof(AudioSource), typeof(LetterButton)).GetComponent<LetterButton>();
                b.gameManager = m; b.buttonIndex = i;
                b.text = World.Under(b.transform, "Text", typeof(Text)).GetComponent<Text>();
                b.text.text = letters[i].ToString();
                m.optionButtons[i] = b.gameObject;
            }
            World.Frames(40);
            return m;
        }

        static void Tap(ArrangeLettersManager m, int letter) => m.optionButtons[letter].GetComponent<LetterButton>().OnClick();

        [Fact]
        public void ArrangeLetters_LettersPutBackAndPlacedInOrderAreSentAsRight()
        {
            using var w = new World(online: false);
            var m = Arrange(w, "at", "ta");
            var back = World.Under(m.transform, "SlotTap", typeof(AudioSource), typeof(SlotButton)).GetComponent<SlotButton>();
            back.gameManager = m; back.submitButton = m.submitButton;
            World.Frames();

            Tap(m, 0);
            Assert.Equal("t", m.slots[0].text.text);
            back.OnClick();
            Assert.Equal((0, "", false), (m.index, m.slots[0].text.text, m.isFull[0]));
            Tap(m, 1); Tap(m, 0);
            Assert.True(m.submitButton.activeSelf);
            m.CheckSubmit();
            Assert.Equal(STATE_CHOOSE.CORRECT, m.stateChoose);
            Assert.True(m.sendTrue.activeSelf && !m.sendFalse.activeSelf);
        }

        [Fact]
        public void ArrangeLetters_WrongOrderAndRunningOutOfTimeAreSentAsWrong()
        {
            using (var w = new World(online: false))
            {
                var m = Arrange(w, "at", "ta");
                Tap(m, 0); Tap(m, 1);
                m.CheckSubmit();
                Assert.Equal(STATE_CHOOSE.WRONG, m.stateChoose);
                Assert.True(m.sendFalse.activeSelf && !m.sendTrue.activeSelf);
            }
            using (var w = new World(online: false))
            {
                var m = Arrange(w, "at", "ta");
                World.RunUntil(() => m.turnTimeOut.gameObject.activeSelf, 90, "the countdown");
                Assert.False(m.sendFalse.activeSelf);
                World.RunUntil(() => m.sendFalse.activeSelf, 60, "the turn's time limit");
                Assert.True(m.blockInput.activeSelf);
                Assert.False(m.sendTrue.activeSelf);
            }
        }
    
        /// <summary>The fork question as the racing map's game manager spawns it: two Read rounds "question,correct,wrong".</summary>
        static RacingVer2.Tap1In2 ForkQuestionPrefab(Transform prefabs)
        {
            var q = World.Under(prefabs, "Tap1In2", typeof(RectTransform), typeof(AudioSource), typeof(RacingVer2.Tap1In2)).GetComponent<RacingVer2.Tap1In2>();
            q.gameType = RacingVer2.TapIn2Type.Read;
            World.Set(q, "UIGroup", World.Under(q.transform, "UI", typeof(RectTransform)));
            foreach (var f in new[] { "leftAnswerImage", "rightAnswerImage" }) World.Set(q, f, World.Under(q.transform, f, typeof(Image)));
            foreach (var f in new[] { "leftWhiteBox", "rightWhiteBox" })
            {
                var box = World.Under(q.transform, f, typeof(Image));
                World.Under(box.transform, "Stars", typeof(ParticleSystem));
                World.Set(q, f, box);
            }
            foreach (var f in new[] { "blockQuestionUIGroupInput", "replayQuestionHand", "leftGuildingHand", "rightGuildingHand" }) World.Set(q, f, World.Under(q.transform, f));
            var slider = World.Under(q.transform, "CountDown");
            World.Under(slider.transform, "L", typeof(Slider)); World.Under(slider.transform, "R", typeof(Slider));
            World.Set(q, "countDownSlider", slider);
            World.Set(q, "questionText", World.Under(q.transform, "Question", typeof(Text)).GetComponent<Text>());
            World.Set(q, "replayQuestionButton", World.Under(q.transform, "Replay", typeof(Button)).GetComponent<Button>());
            World.Set(q, "timeOut", 15); World.Set(q, "timeGuildingAnswer", 10); World.Set(q, "timeGuildingReplayQuestion", 5); World.Set(q, "timeStartCountDown", 10);
            World.Set(q, "questionTextList", new List<string> { "Which is a cat?,cat,dog", "Which is a dog?,dog,cat" });
            World.Set(q, "answerImageList", new List<Sprite> { Pic("cat"), Pic("dog") });
            World.Set(q, "answerVoiceList", new List<AudioClip> { AudioClip.Create("cat", 10, 1, 1000, false), AudioClip.Create("dog", 10, 1, 1000, false) });
            return q;
        }

        [Fact]
        public void RacingFork_TheChildsSideIsCheckedAndScoredAndTheLastRoundWaitsForTheFinish()
        {
            using var w = new World(online: false);
            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var lesson = w.Add<MiniGameFrameWork.EduMiniGame>("MiniGame");
            lesson.mListTurnContents = new List<string> { "cat", "dog" };
            var points = new List<(int turn, string content, int score)>();
            lesson.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => points.Add((turn, content, score)));
            lesson.StartIntro();

            var runner = World.Under(prefabs, "Runner", typeof(Animator), typeof(AudioSource), typeof(RacingVer2.Player));
            World.Set(runner.GetComponent<RacingVer2.Player>(), "runAudioSource", runner.GetComponent<AudioSource>());
            var map = World.Under(prefabs, "Map", typeof(AudioSource), typeof(RacingVer2.GameManager));
            var race = map.GetComponent<RacingVer2.GameManager>();
            World.Set(race, "canvas", World.Under(map.transform, "Canvas", typeof(Canvas)).GetComponent<Canvas>());
            World.Set(race, "BGMAudioSource", World.Under(map.transform, "Music", typeof(AudioSource)).GetComponent<AudioSource>());
            foreach (var f in new[] { "runAllTerrain", "blockDriveButton", "correctTerrain", "wrongTerrain", "endGameTerrain" }) World.Set(race, f, World.Under(map.transform, f));
            World.Set(race, "terrainList", new List<GameObject> { World.Under(prefabs, "Road"), World.Under(prefabs, "Fork") });
            var question = ForkQuestionPrefab(prefabs);
            race = Object.Instantiate(map).GetComponent<RacingVer2.GameManager>();
            race.SetEduMiniGame(lesson);
            race.SetGamePlayPrefab(question);
            race.SetPlayer(Object.Instantiate(runner));
            World.RunUntil(() => !((GameObject)World.Get(race, "blockDriveButton")).activeSelf, 120, "the start countdown");
            var fork = Object.FindObjectOfType<RacingVer2.Tap1In2>();
            var block = (GameObject)World.Get(fork, "blockQuestionUIGroupInput");

            race.QuestionTime();
            Assert.Equal("Which is a cat?", ((Text)World.Get(fork, "questionText")).text);
            World.RunUntil(() => !block.activeSelf, 150, "the question");
            bool right = (bool)World.Get(fork, "rightButtonIsCorrectAnswer");
            var correctSide = (GameObject)World.Get(fork, right ? "rightAnswerImage" : "leftAnswerImage");
            Assert.Equal("cat", correctSide.GetComponent<Image>().sprite.name);
            fork.ClickAnswerButton(!right);
            World.Frames();
            Assert.True(block.activeSelf);
            Assert.Equal(new[] { (0, "cat", 0) }, points);
            Assert.Same(World.Get(race, "wrongTerrain"), ((List<GameObject>)World.Get(race, "terrainList"))[1]);

            World.Frames(150);
            race.QuestionTime();
            World.RunUntil(() => !block.activeSelf, 150, "the second question");
            fork.ClickAnswerButton((bool)World.Get(fork, "rightButtonIsCorrectAnswer"));
            World.Frames();
            Assert.Single(points);
            Assert.True((bool)World.Get(race, "answerLastRound"));
            Assert.Same(World.Get(race, "endGameTerrain"), ((List<GameObject>)World.Get(race, "terrainList")).Last());
        }
    }
}
