/*
 * Plays each lesson mini-game through GameLesson.Play, which returns the game's main component for
 * a step id and gives back the kid whose result is read at the end. The tests act as a child
 * would, by calling the games' own click, pointer and trigger handlers or by pressing the mouse
 * through Input.SetMouse. Between actions they step frames with World.Frames or wait in RunUntil
 * for intros, animations and sounds. GameLesson.Result(kid, id) gives the step's score both as a
 * number and as the text sent on. Each test ends by checking that w.Faults is empty.
 */
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    /// <summary>
    /// Each game of the games' lesson, from the start: the lesson player builds it from the part's
    /// step and the host's tables, the child makes a wrong and a right move, and the step's score
    /// reaches the player and, in the part's point, the server.
    /// </summary>
    public class LessonGameTests
    {
        /// <summary>
        /// Finds the ActionSequence child with the given name and fires its pointer-down with a
        /// null event, as a tap would; First throws if no child has that name.
        /// </summary>
        static void Tap(Component game, string name) => game.GetComponentsInChildren<ActionSequence>().First(a => a.name == name).OnPointerDown(null);

        /// <summary>
        /// Reads a field by name through World.Get, for fields the tests cannot reach directly, and
        /// casts it to T.
        /// </summary>
        static T Get<T>(object o, string field) => (T)World.Get(o, field);

        [Fact]
        public void ChooseGame_AWrongThenARightPictureScoreHalf()
        {
            using var w = new World();
            var game = GameLesson.Play<EduMiniGame>(w, 4001, out var kid);
            // The wrong tap comes first, so the right one ends the step with half marks, 50 sent
            // as "50".
            Tap(game, "Wrong");
            Tap(game, "Right");
            Assert.Equal((50f, "50"), GameLesson.Result(kid, 4001));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void ArrangeLetters_ALetterTakenBackThenTheWordInOrderIsRight()
        {
            using var w = new World();
            var m = GameLesson.Play<ArrangeLettersManager>(w, 4002, out var kid);
            // Forty frames let the game set up before the option buttons and slots are read.
            World.Frames(40);
            LetterButton Letter(int i) => m.optionButtons[i].GetComponent<LetterButton>();
            Letter(0).OnClick();
            // Option 0 puts t into the first slot; tapping that slot takes the letter back, so
            // index drops to 0 and the slot is empty again.
            Assert.Equal("t", m.slots[0].text.text);
            m.GetComponentInChildren<SlotButton>().OnClick();
            Assert.Equal((0, ""), (m.index, m.slots[0].text.text));
            // Option 1 and then option 0 spell the word in order, which brings up the submit
            // button; the letter taken back costs nothing, because the score is 100.
            Letter(1).OnClick();
            Letter(0).OnClick();
            Assert.True(m.submitButton.activeSelf);
            m.CheckSubmit();
            Assert.True(m.sendTrue.activeSelf);
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4002));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void RacingFork_AWrongSideThenTheRightOneAtTheFinishScoreHalf()
        {
            using var w = new World();
            GameLesson.Play<RacingVer2.CreatePrefabManager>(w, 4003, out var kid);
            RacingVer2.SelectPrefab bear = null;
            // The lambda assigns bear while it searches, so the found object is ready to use as
            // soon as RunUntil returns; the map and the runner are looked up the same way once the
            // character is chosen.
            World.RunUntil(() => (bear = Object.FindObjectsOfType<RacingVer2.SelectPrefab>().FirstOrDefault(p => p.name == "Bear")) != null, 300, "the intro");
            bear.SelectCharacter();
            RacingVer2.GameManager race = null;
            World.RunUntil(() => (race = Object.FindObjectOfType<RacingVer2.GameManager>()) != null, 600, "the map");
            var runner = Object.FindObjectOfType<RacingVer2.Player>();
            Assert.StartsWith("Bear", runner.name);
            // Driving starts only when blockDriveButton has gone inactive at the end of the
            // countdown.
            World.RunUntil(() => !Get<GameObject>(race, "blockDriveButton").activeSelf, 300, "the start countdown");
            // Meet calls the runner's OnTriggerEnter directly with the named collider, instead of
            // driving the car into it.
            void Meet(string point) => World.Call(runner, "OnTriggerEnter", Object.FindObjectsOfType<BoxCollider>().First(c => c.name == point));
            var fork = Object.FindObjectOfType<RacingVer2.Tap1In2>();
            var block = Get<GameObject>(fork, "blockQuestionUIGroupInput");

            Meet("Question Time");
            World.RunUntil(() => !block.activeSelf, 300, "the first question");
            // Negating rightButtonIsCorrectAnswer picks the wrong side; 150 frames then pass
            // before the runner meets the question point again.
            fork.ClickAnswerButton(!Get<bool>(fork, "rightButtonIsCorrectAnswer"));
            World.Frames(150);
            Meet("Question Time");
            World.RunUntil(() => !block.activeSelf, 300, "the second question");
            fork.ClickAnswerButton(Get<bool>(fork, "rightButtonIsCorrectAnswer"));
            World.Frames(60);
            // Reaching the end point ends the race and sends the step's score.
            Meet("End Game Point");
            Assert.Equal((50f, "50"), GameLesson.Result(kid, 4003));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void DinoRun_AnObstacleThenTheLettersInOrderCollectTheWord()
        {
            using var w = new World();
            var gm = GameLesson.Play<DinosourRun.DinoRunManager>(w, 4004, out var kid);
            World.Frames(2);
            Assert.Equal("cat", gm.textContenIntro.text);
            var player = gm.GetPlayer();
            void Touch(GameObject what) => World.Call(player, "OnTriggerEnter2D", what.GetComponent<Collider2D>());
            // Touching End Intro ends the intro, and the hint hand shows once the intro popup is
            // done.
            Touch(gm.transform.Find("Background/End Intro").gameObject);
            World.RunUntil(() => gm.guildingHand.activeSelf, 300, "the hint after the intro popup");
            // The mouse is pressed and released one frame apart, a single tap, before the runner
            // meets the enemy.
            Input.SetMouse(true, Vector3.zero);
            World.Frames(1);
            Input.SetMouse(false, Vector3.zero);
            Touch(gm.transform.Find("Background/Enemy").gameObject);
            var slots = Get<Text[]>(gm, "collectText");
            // Each of the three letters of cat is waited for, touched, and seen to turn its slot
            // red; 45 frames then pass before the next letter is looked for.
            for (int k = 0; k < 3; k++)
            {
                DinosourRun.DinoRunAnswear shown = null;
                World.RunUntil(() => (shown = gm.GetComponentsInChildren<DinosourRun.DinoRunAnswear>().FirstOrDefault()) != null, 300, "letter " + k);
                Touch(shown.gameObject);
                World.RunUntil(() => slots[k].color == Color.red, 120, "slot " + k);
                World.Frames(45);
            }
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4004));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void TracingLetters_ASkippedNodeIsRefusedAndTheStrokeInOrderFinishesTheLetter()
        {
            using var w = new World();
            var gm = GameLesson.Play<NewTracingGame.GameManager>(w, 4006, out var kid);
            World.RunUntil(() => Get<bool>(gm, "allowDraw"), 300, "the stroke");
            var letter = Get<GameObject>(gm, "letterContainer").transform.GetChild(0);
            Transform Node(int n) => letter.GetChild(1).GetChild(n);
            Vector3 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
            // The mouse is pressed straight onto node 3, skipping nodes 1 and 2, and node 3 stays
            // active, so the skip was not taken.
            Input.SetMouse(true, Screen(Node(3)));
            World.Frames(10);
            Assert.True(Node(3).gameObject.activeSelf);
            // With the mouse held down, it moves over nodes 1, 2 and 3 in order, with 15 frames on
            // each node.
            foreach (var n in new[] { 1, 2, 3 }) { Input.SetMouse(true, Screen(Node(n))); World.Frames(15); }
            Input.SetMouse(false, Vector3.zero);
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4006));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Painting_TheColourAndToolButtonsSetThePaintAndDoneEndsTheStep()
        {
            using var w = new World();
            var gm = GameLesson.Play<PaintingGame.GameManager>(w, 4007, out var kid);
            World.Frames(2);
            var paint = gm.GetComponent<unitycoder_MobilePaint.MobilePaint>();
            // The paint colour is red before any button is pressed, and colour button 1 switches
            // it to blue.
            Assert.Equal(Color.red, paint.paintColor);
            gm.SelectColorButton(1);
            Assert.Equal(Color.blue, paint.paintColor);
            // Tool button 1 is clicked and SetDrawModeFill is then called directly, which leaves
            // the paint in FloodFill mode.
            gm.GetComponentsInChildren<PaintingGame.ToolButton>()[1].OnClick();
            gm.SetDrawModeFill();
            Assert.Equal(unitycoder_MobilePaint.DrawMode.FloodFill, paint.drawMode);
            // Done is an ActionSequence under the enclosing EduMiniGame, so Tap is given that
            // parent rather than the painting manager.
            Tap(gm.GetComponentInParent<EduMiniGame>(), "Done");
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4007));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void CarHitLetters_OnlyTheNextLetterCountsAndTheLastEndsTheTurn()
        {
            using var w = new World();
            var master = GameLesson.Play<CarHitLetter.CarHitLetterMaster>(w, 4008, out var kid);
            // The road's letters are keyed by their letter, so each hit names the letter it aims
            // for; ToDictionary throws if two letters are the same.
            var road = Get<CarHitLetter.CarHitLetterObj[]>(master, "listHitObj").ToDictionary(o => o.letter);
            World.RunUntil(() => master.myCar.canMove, 300, "the intro");
            // Hitting a first does not count, so nowIdCorrect stays 0, while c moves it to 1; a
            // counts only after c's letterText is gone, and then it ends the turn.
            master.myCar.HitLetter(road["a"]);
            Assert.Equal(0, master.myCar.nowIdCorrect());
            master.myCar.HitLetter(road["c"]);
            Assert.Equal(1, master.myCar.nowIdCorrect());
            World.RunUntil(() => !road["c"].letterText, 90, "the letter's flight to the box");
            master.myCar.HitLetter(road["a"]);
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4008));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void ClawMachine_AWrongBallGoesBackAndTheWordsLettersEndTheRound()
        {
            using var w = new World();
            var gm = GameLesson.Play<Lvl5_MayGapThu.Maygapthu_GameManager>(w, 4009, out var kid);
            var robot = gm.GetComponentInChildren<Lvl5_MayGapThu.Maygapthu_Robot>();
            var balls = gm.GetComponentsInChildren<Lvl5_MayGapThu.Maygapthu_Ball>().ToDictionary(b => b.name);
            // Grab starts the claw and then calls the robot's OnTriggerEnter2D with the named
            // ball, as if the claw had touched it.
            void Grab(string ball)
            {
                gm.OnCollectClick();
                World.Call(robot, "OnTriggerEnter2D", balls["Ball" + ball].GetComponent<Collider2D>());
            }
            // Back waits until the robot's collider is enabled again before the next grab.
            void Back(string ball) => World.RunUntil(() => robot.GetComponent<Collider2D>().enabled, 300, "the claw's return with " + ball);
            Grab("x");
            Back("x");
            // The x ball is put back and stays active, while t is taken and goes inactive, and a
            // ends the round.
            Assert.True(balls["Ballx"].gameObject.activeSelf);
            Grab("t");
            Back("t");
            Assert.False(balls["Ballt"].gameObject.activeSelf);
            Grab("a");
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4009));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void DragDrop_AWrongCardHalvesTheRoundAndTheRightCardEndsTheStepReportedAsTheDroppedCard()
        {
            using var w = new World();
            var game = GameLesson.Play<GameKeoThaController>(w, 4012, out var kid);
            World.Frames(2);
            var place = game.PlaceVungChon.GetComponent<PlaceDropGameKeoTha>();
            // Drop replays one drag: pointer-down on the card, the drop on the drop area with the
            // card as pointerDrag, then the end of the drag.
            void Drop(int index)
            {
                var card = game.ParentItem.GetChild(index).gameObject;
                var e = new PointerEventData(null) { pointerDrag = card };
                card.GetComponent<ItemDragDropGameKeoTha>().OnPointerDown(e);
                place.OnDrop(e);
                card.GetComponent<ItemDragDropGameKeoTha>().OnEndDrag(e);
            }
            Drop(0);
            // The wrong card sets checkNuaDiem, and the next card is dropped only once the LopPhu
            // overlay has gone.
            Assert.True(game.checkNuaDiem);
            World.RunUntil(() => !game.LopPhu.activeSelf, 60, "the wrong card's sound");
            Drop(1);
            Assert.Equal((50f, "50"), GameLesson.Result(kid, 4012));
            // The result of step 40120 is stored as the content "true" under answer key 0.
            Assert.Equal("true", APIRequest.instance.upPoint.steps["40120"].result["0"].content);
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void FinalTest_OneWrongWordOfTwoIsMarkedAndTheTestScoresHalf()
        {
            using var w = new World();
            // Play is also given 411 and 41 for this step.
            var gm = GameLesson.Play<FinalTest_DienTu.GameManager>(w, 4111, out var kid, 411, 41);
            World.Frames(2);
            var rounds = gm.GetComponentsInChildren<FinalTest_DienTu.RoundManager>(true);
            FinalTest_DienTu.Choice Choice(int round, string word) => rounds[round].GetComponentsInChildren<FinalTest_DienTu.Choice>(true).First(c => c.name == word);
            var submit = Get<GameObject>(gm, "submitButton");
            // Both rounds get the word cat, and the submit button appears only after the second
            // round has a choice.
            Choice(0, "cat").OnClick();
            Assert.False(submit.activeSelf);
            Choice(1, "cat").OnClick();
            Assert.True(submit.activeSelf);
            gm.SubmitButton();
            var marks = gm.GetComponentsInChildren<FinalTest_DienTu.ResultOnboarding>(true);
            // Round 0 is marked right and round 1 wrong, so one word right out of two scores 50.
            Assert.Equal(new[] { true, false }, marks.Select(m => m.GetIsCorrect()));
            World.Frames(30);
            gm.TurnOnReviewButton();
            gm.FinishButton();
            Assert.Equal((50f, "50"), GameLesson.Result(kid, 4111));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Tracing_TheHandWalksTheBuiltShapeASkippedNodeIsRefusedAndTheShapeTracedInOrderEndsTheStep()
        {
            using var w = new World();
            var tracing = GameLesson.Play<TracingGame.GameManager>(w, 4010, out var kid);
            var hand = tracing.GetComponentInChildren<TracingGame.GameHelper>();
            // The hint hand starts directly under the game and is moved under the built shape, and
            // an x between 0 and 200 shows it walking between the nodes.
            World.RunUntil(() => hand.transform.parent != tracing.transform, 60, "the built shape");
            World.RunUntil(() => hand.transform.localPosition.x is > 0 and < 200, 60, "the hand's walk between the nodes");
            var nodes = hand.transform.parent.GetComponentsInChildren<TracingGame.NodeBehaviour>();
            // The mouse is held down for the whole stroke; starting at node 1 and entering node 2
            // skips node 0, and the empty result list for step 40100 shows that nothing was
            // recorded.
            Input.SetMouse(true, Vector3.zero);
            nodes[1].OnPointerDown(null);
            nodes[2].OnPointerEnter(null);
            World.Frames(2);
            Assert.Empty(APIRequest.instance.upPoint.steps["40100"].result);
            nodes[0].OnPointerDown(null);
            nodes[1].OnPointerEnter(null);
            nodes[2].OnPointerEnter(null);
            Input.SetMouse(false, Vector3.zero);
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4010));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void ToyShop_AWrongToyIsLeftAndTheListBoughtEndsTheStepWithTheGamesScore()
        {
            using var w = new World();
            GameLesson.Play<buyToy.BuyToysGame>(w, 4011, out var kid);
            // OnShelf finds a toy whose grandparent is the ToyController and whose name passes the
            // given test, or null if there is none.
            buyToy.ToySelling OnShelf(System.Func<string, bool> which) =>
                Object.FindObjectsOfType<buyToy.ToySelling>().FirstOrDefault(t => t.transform.parent.parent == buyToy.ToyController.Instance.transform && which(t.name));
            World.Frames(2);
            var goal = buyToy.ToyController.Instance.GetListBuyToys().Last();
            buyToy.ToySelling pick = null;
            // Waits until a toy other than the current goal shows on the shelf; releasing that toy
            // leaves the goal unbought.
            World.RunUntil(() => (pick = OnShelf(n => n != goal.name)) != null, 900, "a wrong toy on the shelf");
            pick.OnButtonReleased();
            World.Frames(2);
            Assert.False(goal.GetComponent<buyToy.ToyBuy>().IsBought());
            // The list grows by one after each purchase, and its last entry is the toy to buy
            // next; two purchases finish the step.
            for (int bought = 1; bought <= 2; bought++)
            {
                World.RunUntil(() => buyToy.ToyController.Instance.GetListBuyToys().Count == bought, 60, "the next toy on the list");
                goal = buyToy.ToyController.Instance.GetListBuyToys().Last();
                World.RunUntil(() => (pick = OnShelf(n => n == goal.name)) != null, 900, "the goal toy on the shelf");
                pick.OnButtonReleased();
                World.Frames(1);
                Assert.True(goal.GetComponent<buyToy.ToyBuy>().IsBought());
            }
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4011));
            // Besides the step's own score, a category point with stepid sm_buyToy and point 100
            // is sent.
            Assert.Contains(GameLesson.Sent(kid), p => p.Kind == "category" && p["stepid"] == "sm_buyToy" && p["point"] == "100");
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void FlashCards_OneCardPerQuestionOfTheStepNextAndBackAround()
        {
            using var w = new World();
            var cards = GameLesson.Play<GameFlashCardManager>(w, 4013, out _);
            World.Frames(2);
            var content = cards.ParentImagesContent.transform;
            // Step 4013 yields two cards, each of which must have a sprite.
            Assert.Equal(2, content.childCount);
            Assert.All(Enumerable.Range(0, 2), i => Assert.NotNull(content.GetChild(i).GetComponentInChildren<Image>().sprite));
            var snap = content.parent.GetComponent<UnityEngine.UI.Extensions.ScrollSnap>();
            var prev = cards.btnPrev.GetComponent<Button>();
            // With no click, the snap moves to page 1 on its own, which enables Prev; Next from
            // there wraps round to page 0 and disables Prev.
            World.RunUntil(() => snap.CurrentPage() == 1, 180, "the next card after five seconds");
            Assert.True(prev.interactable);
            cards.OnClickNext();
            World.Frames(20);
            Assert.Equal((0, false), (snap.CurrentPage(), prev.interactable));
            Assert.True(World.Find<StatusManagerWhilePlayingGame>().btnBack.transform.GetChild(0).gameObject.activeSelf);
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Presentation_ThePromptAThumbnailPerLaterQuestionWhoseTapPlaysItsSavedVideoAndBackMovesOn()
        {
            using var w = new World();
            var game = GameLesson.Play<GameThuyetTrinhManager>(w, 4014, out var kid);
            var player = World.Find<StatusManagerWhilePlayingGame>();
            World.Frames(2);
            Assert.Equal(("Tell about your pet", true, false), (game.textQuestion.text, player.btnBack.transform.GetChild(0).gameObject.activeSelf, player.buttonPause.activeSelf));
            var thumbs = game.ParentImagesContent.transform;
            // There are two thumbnails, and tapping the second one plays its video.
            Assert.Equal(2, thumbs.childCount);
            Assert.NotNull(thumbs.GetChild(1).GetComponent<Image>().sprite);
            thumbs.GetChild(1).GetComponent<Button>().onClick.Invoke();
            var video = game.GetComponentInChildren<VideoGameTT>();
            World.RunUntil(() => video.IsPlaying, 300, "the question's video");
            var url = video.GetComponentInChildren<UnityEngine.Video.VideoPlayer>().url;
            // The url is the saved file under persistentDataPath, Duration is 20, and the player's
            // back button is hidden while the video plays.
            Assert.Equal((Application.persistentDataPath + "/VideoGame//video/live.mp4", 20ul, false), (url, video.Duration, player.btnBack.activeSelf));
            Assert.True(System.IO.File.Exists(url));
            // Back on the video brings the player's back button back, and quitting the game then
            // scores the step 100.
            video.OnClickButtonBack();
            Assert.True(player.btnBack.activeSelf);
            player.OnClickQuitGame();
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4014));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Karaoke_TheVideoPlaysToItsEndAndScoresFull()
        {
            using var w = new World();
            var video = GameLesson.Play<VideoGame>(w, 4015, out var kid);
            Assert.Equal(2, video.typeVideo);
            World.RunUntil(() => video.IsPlaying, 60, "the karaoke's video, downloaded before the step");
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4015));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Karaoke_PausedByItsPlayPauseButtonStaysPausedOnItsPlayer()
        {
            using var w = new World();
            var video = GameLesson.Play<VideoGame>(w, 4015, out var kid);
            World.RunUntil(() => video.IsPlaying, 60, "the karaoke's video");
            // vp is read before the pause, so the test can check afterwards that pausing kept the
            // same VideoPlayer instead of making a new one.
            var vp = World.Get(video, "vp");
            video.ClickPlayPause();
            // VideoTime is taken right after the pause and must not have moved 300 frames later.
            var at = video.VideoTime;
            World.Frames(300);
            Assert.Equal((false, at), (video.IsPlaying, video.VideoTime));
            Assert.Same(vp, World.Get(video, "vp"));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Karaoke_LoopedTheVideoPlaysOnPastItsEnd_UnloopedItEndsTheStep()
        {
            using var w = new World();
            var video = GameLesson.Play<VideoGame>(w, 4015, out var kid);
            World.RunUntil(() => video.IsPlaying, 60, "the karaoke's video");
            var vp = (UnityEngine.Video.VideoPlayer)World.Get(video, "vp");
            int ends = 0;
            // Counting loopPointReached shows the looped video passing its end twice, with no
            // class point for part 4015 sent in the meantime.
            vp.loopPointReached += _ => ends++;
            video.LoopVideo();
            World.RunUntil(() => ends >= 2, 600, "the looped video's second end");
            Assert.True(video.IsPlaying);
            Assert.DoesNotContain(GameLesson.Sent(kid), p => p.Kind == "class" && p["partid"] == "4015");
            // The second LoopVideo call ends the looping, after which the step is scored 100.
            video.LoopVideo();
            Assert.Equal((100f, "100"), GameLesson.Result(kid, 4015));
            Assert.Empty(w.Faults);
        }
    }
}
