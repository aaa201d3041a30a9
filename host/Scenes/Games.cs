/*
 * Builds the content of every mini-game the host can load, as objects and components wired field
 * by field. GameFiles registers each bundle path, step type, scene and component filler, and
 * passes GameAssets builders as delegates to be run later. Most builders share one pattern:
 * MiniGame makes the EduMiniGame root with its turn list, New adds a component under it, its
 * references are assigned directly or by field name through Set, and Held is called only after
 * that, so each component is filled after its own references. Answer objects carry a single
 * visible action that reports a right or wrong answer, and several managers take them as the
 * objects that end a turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The mini-games' files: each game's bundle asset (the framework's MiniGame steps,
    /// TracingGame, IBabiGame), the player's drag-drop, flash-card and presentation steps, the
    /// supermarket scene and the home's lucky wheel. Each game holds the plainest content for one round.
    /// </summary>
    public static partial class SceneBuilder
    {
        static void GameFiles()
        {
            // minigame.bundle: the framework's two-turn choose game, whose pictures send a right or a wrong answer.
            Bundle("assets/minigame.prefab", () => GameAssets.ChooseGame("hat", "cat"));
            // Each bundle path below ends in minigame.prefab under its own folder, and its builder
            // returns the root GameObject of an EduMiniGame made by MiniGame.
            Bundle("assets/finaltest/minigame.prefab", GameAssets.FinalTest);
            Bundle("assets/arrangeletters/minigame.prefab", GameAssets.ArrangeLetters);
            Bundle("assets/racingrun/minigame.prefab", GameAssets.RacingRun);
            Bundle("assets/dinorun/minigame.prefab", GameAssets.DinoRun);
            Bundle("assets/movefind/minigame.prefab", GameAssets.MoveAndFind);
            Bundle("assets/tracingletters/minigame.prefab", GameAssets.TracingLetters);
            Bundle("assets/painting/minigame.prefab", GameAssets.Painting);
            Bundle("assets/carhitletter/minigame.prefab", GameAssets.CarHitLetters);
            Bundle("assets/clawmachine/minigame.prefab", GameAssets.ClawMachine);
            // TracingGame (platform 102): its root, the shape it builds and the helping hand.
            Bundle("assets/tracing/tracinggame.prefab", GameAssets.Tracing);
            // IBabiGame (200 and up): the toy shop of a lesson step and the supermarket's stall.
            Bundle("assets/toyshop/ibabigame.prefab", GameAssets.ToyShop);
            // Both IBabiGame bundles use the same prefab file name under different folders, so the
            // folder is what tells the toy shop apart from the supermarket.
            Bundle("assets/supermarket/ibabigame.prefab", GameAssets.Supermarket);
            // The numbers match the GameType values named in the builders' summaries: 3 for
            // drag-drop, 14 for flash cards, 15 for the presentation.
            Step(3, GameAssets.DragDrop);
            Step(14, GameAssets.FlashCards);
            Step(15, GameAssets.Presentation);

            // SupperMarketGame (loaded from the categories): its loader with the loading panel, the play
            // counter and the popups' root, and the lobby whose stall buttons open the supermarket's games.
            Scene("SupperMarketGame", canvas =>
            {
                // The loader and the lobby are added as siblings on the scene's canvas, and each
                // is filled by its own Hold below.
                Add<MarketGamesLoader>(canvas, "MarketGamesLoader");
                Add<SupermarketLobyGame>(canvas, "Lobby");
            });
            // The loading panel is assigned straight to a field, while PanelLoadingQuit is reached
            // by name through Set and starts hidden.
            Hold<MarketGamesLoader>(c =>
            {
                // Add is given c.transform, so the panel becomes a child of the loader it belongs
                // to.
                c.panelLoading = Add<IxtaNix.PanelLoadingGameController>(c.transform, "PanelLoading");
                Set(c, "PanelLoadingQuit", Hidden("PanelLoadingQuit", c.transform));
            });
            // The lobby's config goes in as a TextAsset built from a JSON string, with no entries
            // in _listItem and one stall allowed to be chosen.
            Hold<SupermarketLobyGame>(c =>
            {
                // limitCharacter is 3, limitChoosingStall is 1 and delaySpawnCharacter is 2, and
                // the empty _listItem array means the config itself names no items.
                Set(c, "_configFile", new TextAsset(@"{""_listItem"":[],""limitCharacter"":3,""limitChoosingStall"":1,""delaySpawnCharacter"":2}"));
                // New, not Add, is used so that the clips and the stall button can be set before
                // Held fills the manager.
                var lobby = GameAssets.New<LobbyGame.LobbyGameManager>(c.transform, "LobbyGameManager");
                // The manager's clip list holds two sounds, "hello" then "bye", in that order.
                lobby.gameAudioClip = new List<AudioClip> { Sound("hello"), Sound("bye") };
                // Only one stall exists, so its button's listener passes the fixed index 0 to
                // OnClickStall.
                Object("Stall0", lobby.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => lobby.OnClickStall(0));
                // Held runs here, after the clips and the stall button are in place, and its
                // result is what the lobby's _gameMng field receives.
                Set(c, "_gameMng", Held(lobby));
            });

            // The home's gift and its lucky wheel: a prefab of the wheel whose spinner holds two prizes.
            Hold<IxtaNix.HomeUIManager>(c =>
            {
                // The gift box is created as a child of the HomeUIManager, but _giftHome takes its
                // GameObject rather than the GiftBox component.
                Set(c, "_giftHome", Add<IxtaNix.GiftBox>(c.transform, "GiftHome").gameObject);
                // The spin box is a separate prefab instead of a child, and the field keeps only
                // its GameObject.
                Set(c, "_spinBox", Prefab<IxtaNix.LuckyWheelController>("SpinBox").gameObject);
            });
            Hold<IxtaNix.LuckyWheelController>(c =>
            {
                // The wheel lives on a child of the controller, so the controller reaches it only
                // through the wheelManager field set below.
                var wheel = Object("Wheel", c.transform, typeof(FortuneWheelManager)).GetComponent<FortuneWheelManager>();
                // The Spin button is a child of the wheel, and it is the wheel's FreeTurnButton
                // that starts a turn.
                wheel.FreeTurnButton = Object("Spin", wheel.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                // One sector is made per name, giving two sectors in the order star then gift, and
                // each gets its own hidden Fade object and the picture drawn from the same name.
                wheel.Sectors = new[] { "star", "gift" }.Select(p => new FortuneWheelSector { BackgroundFade = Hidden("Fade", wheel.transform), ImageReward = Art(p) }).ToArray();
                // The wheel is held only after its button and sectors are assigned.
                Set(c, "wheelManager", Held(wheel));
                // The smoke effect starts hidden and carries a ParticleSystem.
                Set(c, "effectSmoke", Hidden("Smoke", c.transform, typeof(ParticleSystem)));
                // The AudioSource is added to the controller's own GameObject and assigned to the
                // field named soucre.
                Set(c, "soucre", c.gameObject.AddComponent<AudioSource>());
            });
        }

        /// <summary>The games' prefabs as their bundles and the player's step list hold them, and the helpers that build them.</summary>
        static class GameAssets
        {
            /// <summary>The step's root as its bundle holds it: an EduMiniGame named MiniGame, one turn per content.</summary>
            internal static EduMiniGame MiniGame(params string[] turns)
            {
                // Each call makes a new prefab named MiniGame, so every bundle built this way gets
                // its own root.
                var game = Prefab<EduMiniGame>("MiniGame");
                // ToList copies the params array into a new list, and mListTurnContents ends up
                // with one entry per argument in the order given.
                game.mListTurnContents = turns.ToList();
                return game;
            }

            /// <summary>The framework's choose game: its pictures, tapped, send a right or a wrong answer.</summary>
            internal static GameObject ChooseGame(params string[] turns)
            {
                // For ChooseGame("hat", "cat") the root gets two turns and then two answer
                // children, Right and Wrong.
                var game = MiniGame(turns);
                // Both answers run on USER_CLICK, so Answer leaves them active and the child can
                // tap them at once.
                Answer(game.transform, "Right", true, eComponentRunType.USER_CLICK);
                Answer(game.transform, "Wrong", false, eComponentRunType.USER_CLICK);
                return game.gameObject;
            }

            /// <summary>A component of a game, not yet filled: its references are set first, then Held fills the rest.</summary>
            internal static T New<T>(Transform parent, string name, params Type[] others) where T : Component =>
                Object(name, parent, others.Append(typeof(T)).ToArray()).GetComponent<T>();

            /// <summary>
            /// The framework's answer object: an action that sends the child's answer (right or not) to the
            /// step's EduMiniGame when it runs; AUTO_RUN ones run when the game shows them (hidden until then).
            /// </summary>
            internal static GameObject Answer(Transform parent, string name, bool right, eComponentRunType when = eComponentRunType.AUTO_RUN)
            {
                // Every answer object carries one ActionSequence, and the single GameAction added
                // below is what reports the answer.
                var go = Object(name, parent, typeof(ActionSequence));
                // AUTO_RUN answers start inactive and USER_CLICK ones start active. With the
                // default argument, Answer(t, "SendTrue", true) is therefore hidden.
                go.SetActive(when != eComponentRunType.AUTO_RUN);
                // The action makes its own object visible and, because mIsSendPlayerAnswer is
                // true, sends mPlayerAnswer as the child's answer.
                go.GetComponent<ActionSequence>().mListAction.Add(new GameAction
                {
                    mComponentType = AnimComponentType.Anim_Type_Visible,
                    mRunCondition = when,
                    mVisibleAttribute = new VisibleAttribute { mIsVisible = true },
                    mIsSendPlayerAnswer = true,
                    mPlayerAnswer = right,
                });
                // The GameObject is returned, not the ActionSequence, because fields such as
                // sendTrue, objNextTurn and OnRoundEnding are given the object itself.
                return go;
            }

            /// <summary>The final test's fill-in (a lesson listed in CYROTO_FINAL_TEST_ID_LIST): two rounds of two choices, submitted and reviewed at the end.</summary>
            internal static GameObject FinalTest()
            {
                // Both turn words are also the options of every round, so the loops below build
                // two rounds of two choices.
                var game = MiniGame("cat", "dog");
                // This end-game delay is set on the EduMiniGame root and not on the final test's
                // own manager.
                game.mDelayEndGame = 0.1f;
                // The GameManager sits on a child named Scenes with its own AudioSource, and the
                // next lines pass that source in by name.
                var gm = New<FinalTest_DienTu.GameManager>(game.transform, "Scenes", typeof(AudioSource));
                Set(gm, "eduMiniGame", game);
                Set(gm, "audioSource", gm.GetComponent<AudioSource>());
                Set(gm, "delayPerSendAnswer", 0.1f);
                // Each of the four buttons is a hidden child whose object name is the same as the
                // field it fills.
                foreach (var f in new[] { "submitButton", "turnOnReviewButton", "turnOffReviewButton", "finishButton" }) Set(gm, f, Hidden(f, gm.transform));
                var results = Object("Results", gm.transform);
                var rounds = Object("Rounds", gm.transform);
                // Results and Rounds are two sibling containers, and each turn below adds one
                // child to each of them.
                Set(gm, "resultOnboardingGroup", results);
                Set(gm, "roundGroup", rounds);
                // For "cat" and "dog" this loop makes Result and Round twice, giving two results
                // and two rounds in turn order.
                foreach (var word in game.mListTurnContents)
                {
                    var result = New<FinalTest_DienTu.ResultOnboarding>(results.transform, "Result");
                    var correct = Object("Correct", result.transform, typeof(Text)).GetComponent<Text>();
                    // Each result's correct text is the turn's own word, so the first shows "cat"
                    // and the second "dog".
                    correct.text = word;
                    Set(result, "correctText", correct);
                    foreach (var f in new[] { "correctBox", "wrongBox" }) Set(result, f, Hidden(f, result.transform));
                    // A result is held only after correctText and its two hidden boxes are set.
                    Held(result);
                    // Each round links back to the single GameManager and has its own AudioSource
                    // and result Text.
                    var round = New<FinalTest_DienTu.RoundManager>(rounds.transform, "Round", typeof(AudioSource));
                    Set(round, "gameManager", gm);
                    Set(round, "audioSource", round.GetComponent<AudioSource>());
                    Set(round, "resultText", Object("ResultText", round.transform, typeof(Text)));
                    var answers = Object("Answers", round.transform);
                    Set(round, "answerGroup", answers);
                    // Every round lists all turn contents as choices, so both rounds offer "cat"
                    // and "dog", each named by its option text.
                    foreach (var option in game.mListTurnContents)
                    {
                        var choice = New<FinalTest_DienTu.Choice>(answers.transform, option);
                        Set(choice, "roundManager", round);
                        Held(choice);
                    }
                    // The round's move buttons and input blocker are hidden children named like
                    // their fields, and they are set before the round is held.
                    foreach (var f in new[] { "moveLeftButton", "moveRightButton", "blockInput" }) Set(round, f, Hidden(f, round.transform));
                    Held(round);
                }
                // The GameManager is held last, after every result, round and choice under it has
                // been filled.
                Held(gm);
                return game.gameObject;
            }

            /// <summary>Arrange the letters of "at": one slot and one letter button per letter, a slot button that takes the last letter back, the send-answer objects.</summary>
            internal static GameObject ArrangeLetters()
            {
                // letters holds the answer's letters in a different order, so the buttons read
                // "t", "a" while the word to build is "at".
                const string answer = "at", letters = "ta";
                var game = MiniGame(answer);
                var m = New<ArrangeLettersManager>(game.transform, "ArrangeLetters");
                m.correctString = answer;
                m.doesHavePlayQuestionButton = true;
                // These three timers are plain numbers in the manager's own fields: 30, 10 and 5.
                m.turnDuration = 30; m.timeCountDown = 10; m.repeatSoundTurnOnAfter = 5;
                // Both send objects use AUTO_RUN, so they stay hidden until the game shows one of
                // them.
                m.sendTrue = Answer(m.transform, "SendTrue", true);
                m.sendFalse = Answer(m.transform, "SendFalse", false);
                m.submitButton = Hidden("Submit", m.transform);
                m.blockInput = Hidden("Block", m.transform);
                m.pressButtonGuilding = Hidden("Finger", m.transform);
                // The slots box is a FlickerOrScale with three congratulation sounds, and SlotsBox
                // takes its GameObject.
                var flicker = New<FlickerOrScale>(m.transform, "SlotsBox", typeof(AudioSource));
                flicker.congratSound = new[] { Sound("yay0"), Sound("yay1"), Sound("yay2") };
                m.SlotsBox = Held(flicker).gameObject;
                m.turnTimeOut = Hidden("TimeOut", m.transform, typeof(GameTimeOut)).GetComponent<GameTimeOut>();
                m.countDownSlider = Hidden("CountDown", m.transform, typeof(GameCountDown)).GetComponent<GameCountDown>();
                // isFull has one flag per answer letter, two for "at", matching the two slots
                // built next.
                m.isFull = new bool[answer.Length];
                // Range(0, 2) gives Slot0 and Slot1, each with a Dark image, a hidden Shown text
                // and a SlotImage whose target is its own Image.
                m.slots = Enumerable.Range(0, answer.Length).Select(i =>
                {
                    var slot = New<Slot>(m.transform, "Slot" + i);
                    slot.image = Object("Dark", slot.transform);
                    slot.showText = Hidden("Shown", slot.transform);
                    slot.slotImage = New<SlotImage>(slot.transform, "Image", typeof(Image));
                    slot.slotImage.targetImage = slot.slotImage.GetComponent<Image>();
                    return Held(slot);
                }).ToArray();
                // The index i from Select becomes buttonIndex, so Letter0 shows "t" with index 0
                // and Letter1 shows "a" with index 1.
                m.optionButtons = letters.Select((c, i) =>
                {
                    var b = New<LetterButton>(m.transform, "Letter" + i, typeof(AudioSource));
                    b.gameManager = m;
                    b.buttonIndex = i;
                    b.text = Object("Text", b.transform, typeof(Text)).GetComponent<Text>();
                    b.text.text = c.ToString();
                    return Held(b).gameObject;
                }).ToArray();
                // The slot button shares the manager's submit button, and it is held before the
                // manager so its references are filled first.
                var back = New<SlotButton>(m.transform, "SlotTap", typeof(AudioSource));
                back.gameManager = m;
                back.submitButton = m.submitButton;
                Held(back);
                // The manager is held after its slots, letter buttons and slot button have each
                // been held.
                Held(m);
                return game.gameObject;
            }

            /// <summary>
            /// The racing fork (RacingVer2): the intro that picks a character, one map whose game manager
            /// drives the road, the runner, and the fork question with two rounds "question,correct,wrong".
            /// </summary>
            internal static GameObject RacingRun()
            {
                // The two turn words "cat" and "dog" line up with the two fork questions set in
                // ForkQuestion.
                var game = MiniGame("cat", "dog");
                var maker = New<RacingVer2.CreatePrefabManager>(game.transform, "CreatePrefab");
                Set(maker, "eduMiniGame", game);
                // The intro is a separate prefab with its own Canvas and AudioSource, and the
                // maker receives that GameObject as beforeGameplayScene.
                var intro = Prefab("BeforeGameplayScene", typeof(Canvas), typeof(AudioSource));
                var scene = intro.AddComponent<RacingVer2.BeforeGameplayScene>();
                var characters = Object("SelectCharacter", intro.transform);
                var runners = new List<RacingVer2.CharacterPrefab>();
                // Each name gives two objects: a SelectPrefab button under SelectCharacter and a
                // runner prefab with a Player, both named Bear or Fox.
                foreach (var name in new[] { "Bear", "Fox" })
                {
                    var pick = New<RacingVer2.SelectPrefab>(characters.transform, name, typeof(Animator));
                    Set(pick, "beforeGameplayScene", scene);
                    Set(pick, "animator", pick.GetComponent<Animator>());
                    Object("Picture", pick.transform, typeof(Image));
                    Object("Dim", pick.transform, typeof(Image));
                    Held(pick);
                    var runner = Prefab(name, typeof(Animator), typeof(AudioSource));
                    var player = runner.AddComponent<RacingVer2.Player>();
                    Set(player, "runAudioSource", runner.GetComponent<AudioSource>());
                    Held(player);
                    // Each CharacterPrefab row joins the runner prefab with an avatar picture and
                    // a ranking prefab named after the character, for example "BearRanking".
                    runners.Add(new RacingVer2.CharacterPrefab { name = name, prefab = runner, avatar = Art(name), animRanking = Prefab(name + "Ranking") });
                }
                Set(scene, "selectCharacterGroup", characters);
                // There is one target per character button, both at Vector2.zero.
                Set(scene, "selectCharacterButtonTargets", new List<Vector2> { Vector2.zero, Vector2.zero });
                Set(scene, "chooseCharacterRequestVoice", Sound("choose"));
                Set(scene, "BGMAudioSource", intro.GetComponent<AudioSource>());
                // The three loading images are children of the intro named like their fields.
                foreach (var f in new[] { "loadingBackground", "loadingBarMove", "gameTitleImage" }) Set(scene, f, Object(f, intro.transform, typeof(Image)));
                Held(scene);
                Set(maker, "beforeGameplayScene", intro);
                Set(maker, "characterPrefabsList", runners);

                // The road the runner meets the question on and the end of the race on (the stand-in's physics raises no contacts: the trigger objects are named as the runner checks them).
                var road = Prefab("Road");
                // Both trigger objects are children of the road prefab and carry BoxColliders, and
                // they are named "Question Time" and "End Game Point".
                foreach (var point in new[] { "Question Time", "End Game Point" }) Object(point, road.transform, typeof(BoxCollider));
                var map = Prefab("Map", typeof(AudioSource));
                var race = map.AddComponent<RacingVer2.GameManager>();
                Set(race, "canvas", Object("Canvas", map.transform, typeof(Canvas)).GetComponent<Canvas>());
                Set(race, "BGMAudioSource", Object("Music", map.transform, typeof(AudioSource)).GetComponent<AudioSource>());
                // terrainList holds the road and a Fork prefab, while the correct, wrong and
                // end-game terrains are separate prefabs named like their fields.
                Set(race, "terrainList", new List<GameObject> { road, Prefab("Fork") });
                foreach (var f in new[] { "correctTerrain", "wrongTerrain", "endGameTerrain" }) Set(race, f, Prefab(f));
                var ranking = Object("RankingOrder", map.transform);
                // The ranking gets one row per runner, named Bear and Fox, and each row has a
                // frame, an avatar image and name and coin texts.
                foreach (var row in runners)
                {
                    var r = Object(row.name, ranking.transform);
                    Object("Frame", r.transform);
                    Object("Avatar", r.transform, typeof(Image));
                    Object("Name", r.transform, typeof(Text));
                    Object("Coins", r.transform, typeof(Text));
                }
                Set(race, "rankingOrder", ranking);
                Set(race, "coinCountText", Object("Coins", map.transform, typeof(Text)));
                Held(race);
                // The single map is given the name "Snow", and the race GameManager built above
                // sits on its root.
                Set(maker, "mapPrefabsList", new List<RacingVer2.MapPrefab> { new RacingVer2.MapPrefab("Snow", map) });
                // ForkQuestion runs here and returns a held Tap1In2, which the maker stores as its
                // gameplay prefab.
                Set(maker, "gamePlayPrefab", ForkQuestion());
                Held(maker);
                return game.gameObject;
            }

            /// <summary>The fork question (Tap1In2, Read): two pictures, their white boxes with stars, the countdown's two sliders.</summary>
            internal static RacingVer2.Tap1In2 ForkQuestion()
            {
                // The question is a prefab with its own AudioSource, and Tap1In2 is added to it
                // afterwards.
                var q = Prefab("Tap1In2", typeof(AudioSource)).AddComponent<RacingVer2.Tap1In2>();
                q.gameType = RacingVer2.TapIn2Type.Read;
                Set(q, "UIGroup", Object("UI", q.transform));
                foreach (var f in new[] { "leftAnswerImage", "rightAnswerImage" }) Set(q, f, Object(f, q.transform, typeof(Image)));
                // Each white box is an Image with a Stars particle child, and the field receives
                // the box object.
                foreach (var f in new[] { "leftWhiteBox", "rightWhiteBox" })
                {
                    var box = Object(f, q.transform, typeof(Image));
                    Object("Stars", box.transform, typeof(ParticleSystem));
                    Set(q, f, box);
                }
                // The countdown is hidden and holds two sliders, L and R, as children.
                var slider = Hidden("CountDown", q.transform);
                Object("L", slider.transform, typeof(Slider));
                Object("R", slider.transform, typeof(Slider));
                Set(q, "countDownSlider", slider);
                Set(q, "blockQuestionUIGroupInput", Object("Block", q.transform));
                // These four timings are 15, 10, 5 and 10, stored under the names shown.
                Set(q, "timeOut", 15); Set(q, "timeGuildingAnswer", 10); Set(q, "timeGuildingReplayQuestion", 5); Set(q, "timeStartCountDown", 10);
                // Each string is comma-separated, so "Which is a cat?,cat,dog" gives the question,
                // the right answer cat and the wrong one dog.
                Set(q, "questionTextList", new List<string> { "Which is a cat?,cat,dog", "Which is a dog?,dog,cat" });
                // The pictures and voices are listed in the order cat, dog.
                Set(q, "answerImageList", new List<Sprite> { Art("cat"), Art("dog") });
                Set(q, "answerVoiceList", new List<AudioClip> { Sound("cat"), Sound("dog") });
                return Held(q);
            }

            /// <summary>The dino run under the step's MiniGame, collecting the word "cat": runner, answer prefab, collection box, leaderboard.</summary>
            internal static GameObject DinoRun()
            {
                // The only turn's content is the empty string, and the word "cat" is given in
                // allContentData below instead.
                var game = MiniGame("");
                var root = Object("DinoRun", game.transform);
                var gm = root.AddComponent<DinosourRun.DinoRunManager>();
                // The player is a child of the background, and both are held before the intro
                // marker and the obstacle are added beside them.
                var bg = New<DinosourRun.BgManager>(root.transform, "Background");
                bg.cloudMove = true;
                var player = New<DinosourRun.DinoRunPlayer>(bg.transform, "Player", typeof(Rigidbody2D), typeof(Animator));
                Set(player, "myAnimator", player.GetComponent<Animator>());
                // feetPos is the transform of an empty Feet child of the player.
                Set(player, "feetPos", Object("Feet", player.transform).transform);
                Held(bg); Held(player);
                // The intro's end marker and an obstacle on the ground, named as the runner checks them.
                Object("End Intro", bg.transform, typeof(BoxCollider2D));
                Object("Enemy", bg.transform, typeof(BoxCollider2D));
                // The answer prefab has a BoxCollider2D and an Img child, and outActivePos is
                // -5000.
                var answer = Prefab("Answer", typeof(BoxCollider2D)).AddComponent<DinosourRun.DinoRunAnswear>();
                answer.contentImg = Object("Img", answer.transform, typeof(Image));
                Set(answer, "outActivePos", -5000f);
                var box = Object("CollectBox", root.transform);
                // The leaderboard starts hidden, and EndingGame is added to that same object.
                var ending = Hidden("Leaderboard", root.transform);
                var end = ending.AddComponent<DinosourRun.EndingGame>();
                // Three rows are made, Row0 to Row2, each with a Coin text filled before it is
                // held.
                end.playerStart = Enumerable.Range(0, 3).Select(i =>
                {
                    var row = New<DinosourRun.EndingPlayerData>(ending.transform, "Row" + i);
                    row.coinText = Object("Coin", row.transform, typeof(Text)).GetComponent<Text>();
                    return Held(row);
                }).ToArray();
                Set(end, "contentBox", Object("Words", ending.transform).transform);
                Held(end);
                gm.endingLeaderboard = ending;
                // Only one content is given: "cat" with its voice and picture.
                gm.allContentData = new[] { new DinosourRun.DinoRunManager.ContentInfo { content = "cat", audioContent = Sound("cat", 0.5f), contentSprites = Art("cat") } };
                // Twenty-six clips are made, one per letter: i = 0 gives "a" and i = 25 gives "z".
                gm.listAudioLetter = Enumerable.Range(0, 26).Select(i => Sound(((char)('a' + i)).ToString(), 500)).ToArray();
                // The two countdown sliders are separate hidden objects named L and R under the
                // DinoRun root.
                gm.mLeftCountdown = Hidden("L", root.transform, typeof(Slider)).GetComponent<Slider>();
                gm.mRightCountdown = Hidden("R", root.transform, typeof(Slider)).GetComponent<Slider>();
                gm.guildingHand = Hidden("Hand", root.transform);
                gm.vavaodoi = Sound("vavaodoi");
                gm.timeBettwenPooling = 0.5f;
                Set(gm, "eduGameController", game);
                Set(gm, "bgManager", bg);
                Set(gm, "player", player);
                // correctCoinGet is 2 and timeShowGuilding is 99, with both ending delays at 0.5.
                Set(gm, "correctCoinGet", 2); Set(gm, "timeShowGuilding", 99f); Set(gm, "timeDelayShowLeaderboard", 0.5f); Set(gm, "timeEndingMoveBack", 0.5f);
                // The collect box's RectTransform is what gets passed, and its Slots child
                // receives the collected texts.
                Set(gm, "boxCollectionRect", box.GetComponent<RectTransform>());
                Set(gm, "boxCollectionContent", Object("Slots", box.transform).transform);
                Set(gm, "answearPrefab", answer.gameObject);
                Set(gm, "textCollectUiPrefab", Prefab("Slot", typeof(Text)));
                // The run manager is held last, after the background, player, ending and answer
                // prefab are set.
                Held(gm);
                return game.gameObject;
            }

            /// <summary>
            /// Move-and-find on a 3x2 board: the player at (0,0), a wall at (1,0), the answer "AnswerCat"
            /// at (2,0), so the way round is up, right, right, down; the answer found, its speak turn.
            /// </summary>
            internal static GameObject MoveAndFind()
            {
                var game = MiniGame("cat");
                var gm = New<Dichuyentimdo.GameManager>(game.transform, "Maze", typeof(AudioSource));
                var board = Object("Board", gm.transform);
                // Cells are placed by i % 3 * 100 across and i / 3 * 100 up, using integer
                // division. Cell 4 lands at (100, 100), and cells 0 to 2 form the bottom row.
                for (int i = 0; i < 6; i++) Object("Cell" + i, board.transform).GetComponent<RectTransform>().anchoredPosition = new Vector2(i % 3 * 100, i / 3 * 100);
                var results = Object("Results", gm.transform);
                // The result is nested Cat, then Frame, then Picture under Results, and its name
                // matches the ResultInfo name "Cat".
                Object("Picture", Object("Frame", Object("Cat", results.transform).transform).transform);
                var countDown = Hidden("CountDown", gm.transform);
                Object("L", countDown.transform, typeof(Slider));
                Object("R", countDown.transform, typeof(Slider));
                // These nine timings are stored under the names shown, and the board size below
                // must describe the six cells above as 3 columns by 2 rows.
                Set(gm, "timeOut", 60); Set(gm, "timeGuilding", 1); Set(gm, "timeReplayQuestion", 30);
                Set(gm, "walkTime", 0.2f); Set(gm, "timeGetHit1", 0.1f); Set(gm, "timeGetHit2", 0.1f);
                Set(gm, "answerMoveTime", 0.2f); Set(gm, "collideAnswerTime", 0.1f); Set(gm, "countDownSliderChangeTime", 10f);
                Set(gm, "gameBoardSize", new Vector2(3, 2));
                Set(gm, "gameBoardObject", board); Set(gm, "resultBox", results); Set(gm, "countDownSlider", countDown);
                Set(gm, "arrowPrefab", Prefab("Arrow"));
                Set(gm, "player", Object("Player", gm.transform, typeof(Animator)));
                Set(gm, "eduMiniGame", game);
                Set(gm, "resultInfoList", new List<Dichuyentimdo.ResultInfo> { new Dichuyentimdo.ResultInfo { name = "Cat", voice = Sound("cat"), ispeakSprite = Art("cat") } });
                Set(gm, "haveIspeak", true);
                // SpeakPanel gets the manager so the panel's gameManager field points back to it,
                // and the returned controller is held.
                Set(gm, "ispeakController", SpeakPanel(game.transform, gm));
                // Items are placed by cell coordinates: the obstacle at (1,0) between the player's
                // start and the answer at (2,0).
                Set(gm, "itemsList", new List<Dichuyentimdo.Item>
                {
                    new Dichuyentimdo.Item { prefab = Prefab("Obstacle"), cellPositions = new List<Vector2> { new Vector2(1, 0) } },
                    new Dichuyentimdo.Item { prefab = Prefab("AnswerCat"), cellPositions = new List<Vector2> { new Vector2(2, 0) } },
                });
                Held(gm);
                return game.gameObject;
            }

            /// <summary>
            /// The maze's speak panel on the step's canvas, hidden until an answer is found: Mr Pink with his
            /// two voices, the picture, the record button (its voice rings, fill and button), the frame, the
            /// stars and the turn's voices.
            /// </summary>
            internal static Dichuyentimdo.IspeakController SpeakPanel(Transform game, Dichuyentimdo.GameManager gm)
            {
                // The panel gets its own Canvas as a child of the step's root, separate from the
                // maze.
                var canvas = Object("Canvas", game, typeof(Canvas));
                var speak = New<Dichuyentimdo.IspeakController>(canvas.transform, "Ispeak", typeof(AudioSource));
                // The speak controller starts inactive, so it shows only once the game turns it
                // on.
                speak.gameObject.SetActive(false);
                Set(speak, "gameManager", gm);
                speak.audioSource = speak.GetComponent<AudioSource>();
                var pink = New<Dichuyentimdo.MrPinkIspeak>(speak.transform, "MrPink", typeof(Animator), typeof(AudioSource));
                // Mr Pink also starts inactive, and his animator and two voices are set before he
                // is held.
                pink.gameObject.SetActive(false);
                pink.anim = pink.GetComponent<Animator>();
                pink.InstructionVoice = Sound("instruction"); pink.GuildingVoice = Sound("guiding");
                speak.MrPink = Held(pink);
                speak.mISpeakVoice = Sound("prompt"); speak.mRepeatVoice = Sound("repeat");
                speak.mGoodJobAudio = Sound("good"); speak.mExcellentAudio = Sound("excellent");
                speak.imageIspeak = Object("Picture", speak.transform, typeof(Image)).GetComponent<Image>();
                // The background image is a child of the canvas, not of the controller, so it
                // stays in place while the controller is inactive.
                speak.ispeakBackGround = Object("Background", canvas.transform, typeof(Image)).GetComponent<Image>();
                var record = New<RecordButtonCtrl>(canvas.transform, "Record");
                // The record button is another hidden child of the canvas, and its voice, fill and
                // button are ProceduralImages.
                record.gameObject.SetActive(false);
                record.Voice = Object("Voice", record.transform, typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
                // Four rings, Ring0 to Ring3, are children of the Voice image.
                for (int i = 0; i < 4; i++) Object("Ring" + i, record.Voice.transform, typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
                record.mImageProcess = Object("Fill", record.transform, typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
                record.mBtn = Object("Btn", record.transform, typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
                Object("Press", record.mBtn.transform, typeof(Image), typeof(Button));
                speak.mRecordBtn = Held(record);
                speak.procedualImage = Hidden("Frame", canvas.transform, typeof(Image));
                // The star effect is a prefab carrying starFxController that is hidden when made,
                // and the stars are placed under the Stars object.
                speak.ParticleStarPrefab = Hidden(Prefab("StarFx", typeof(starFxController)));
                speak.mStarPlaceHolder = Object("Stars", canvas.transform);
                return Held(speak);
            }

            /// <summary>
            /// Letter tracing (NewTracingGame) of "A": its letter prefab holds the finished image (child 0),
            /// then one stroke of three nodes 1 apart with its ink and the pointer last.
            /// </summary>
            internal static GameObject TracingLetters()
            {
                // The single turn is "A", which matches resultInput and the name of the only
                // letter in letterResourse.
                var game = MiniGame("A");
                var gm = New<NewTracingGame.GameManager>(game.transform, "Tracing", typeof(AudioSource));
                // The letter prefab is an Image with a Mask, and its first child, Result, is the
                // hidden finished image.
                var letter = Prefab("A", typeof(Image), typeof(Mask));
                Hidden("Result", letter.transform, typeof(Image));
                var stroke = Hidden("S1", letter.transform);
                Object("Ink", stroke.transform, typeof(Image));
                for (int n = 1; n <= 3; n++)
                {
                    // Nodes N1 to N3 sit at x 0, 1 and 2 with radius 0.1, while
                    // maxMouseToNodeDistance below allows 0.4.
                    var node = Object("N" + n, stroke.transform, typeof(CircleCollider2D));
                    node.GetComponent<CircleCollider2D>().radius = 0.1f;
                    node.transform.localPosition = new Vector3(n - 1, 0);
                }
                // The pointer is added after the nodes, so it is the stroke's last child, with a
                // hidden PointerInk image under it.
                Hidden("PointerInk", Object("Pointer", stroke.transform).transform, typeof(Image));
                // Both the star and the arrow are prefabs with an Img child, and the manager gets
                // them as starPrefab and arrowPrefab.
                var star = Prefab("Star", typeof(NewTracingGame.StarTracingGame), typeof(Animation), typeof(AudioSource));
                Object("Img", star.transform, typeof(Image));
                var arrow = Prefab("Arrow", typeof(NewTracingGame.PathFollowerTracingGame));
                Object("Img", arrow.transform, typeof(Image));
                var hand = Hidden("Hand", gm.transform, typeof(NewTracingGame.PathFollowerGuildingHand));
                Set(gm, "resultInput", "A");
                Set(gm, "letterResourse", new List<NewTracingGame.Letter> { new NewTracingGame.Letter { name = "A", prefab = letter, inkColor = Color.red } });
                Set(gm, "starPrefab", star); Set(gm, "arrowPrefab", arrow);
                Set(gm, "letterContainer", Object("Letters", gm.transform, typeof(HorizontalLayoutGroup)));
                Set(gm, "guildingHand", hand);
                Set(gm, "pathCreator", Object("Path", gm.transform, typeof(PathCreation.PathCreator)).GetComponent<PathCreation.PathCreator>());
                // The correct-answer object is an AUTO_RUN answer, so it stays hidden until the
                // tracing manager shows it.
                Set(gm, "sendAnswerCorrect", Answer(gm.transform, "SendAnswerCorrect", true));
                Set(gm, "maxMouseToNodeDistance", 0.4f); Set(gm, "maxSquareMovePerFrame", 2);
                Set(gm, "endLetterSound", Sound("end"));
                Held(gm);
                return game.gameObject;
            }

            /// <summary>Painting as a step's content: the paint area, two colour buttons (child 0 the colour), two tool buttons, and a done button that ends the step.</summary>
            internal static GameObject Painting()
            {
                var game = MiniGame("painting");
                // One object carries the manager, the paint-area listener and the MobilePaint, and
                // both of the others receive that same MobilePaint.
                var gm = New<PaintingGame.GameManager>(game.transform, "Painting", typeof(AudioSource), typeof(PaintAreaEventListener), typeof(unitycoder_MobilePaint.MobilePaint));
                Set(gm, "mobilePaint", gm.GetComponent<unitycoder_MobilePaint.MobilePaint>());
                Set(gm.GetComponent<PaintAreaEventListener>(), "mobilePaint", gm.GetComponent<unitycoder_MobilePaint.MobilePaint>());
                // The listener is held on its own before the manager, after its mobilePaint is
                // set.
                Held(gm.GetComponent<PaintAreaEventListener>());
                var colours = Object("Colours", gm.transform);
                // Each colour is a Button object with a Colour image child, so child 0 gives red
                // for the first button and blue for the second.
                foreach (var c in new[] { Color.red, Color.blue }) Object("Colour", Object("Button", colours.transform, typeof(Button)).transform, typeof(Image)).GetComponent<Image>().color = c;
                var tools = Object("Tools", gm.transform);
                for (int i = 0; i < 2; i++)
                {
                    // Each tool slot holds an Icon and a ToolButton named Button that links back
                    // to the manager.
                    var slot = Object("Tool" + i, tools.transform);
                    Object("Icon", slot.transform);
                    var tool = New<PaintingGame.ToolButton>(slot.transform, "Button", typeof(Image), typeof(Button));
                    Set(tool, "gameManager", gm);
                }
                Set(gm, "colorButtonGroup", colours); Set(gm, "toolButtonGroup", tools);
                Set(gm, "blockColorButtonInput", Hidden("BlockColours", gm.transform));
                Set(gm, "colorButtonTargetY", 30f); Set(gm, "blockColorButtonInputTime", 0.5f);
                Held(gm);
                // The Done answer is added to the step root after the painting manager, and it is
                // active from the start because it runs on USER_CLICK.
                Answer(game.transform, "Done", true, eComponentRunType.USER_CLICK);
                return game.gameObject;
            }

            /// <summary>Car hits letters of "ca": the car, the road's letters (a and c) flying to the word's box, and the send-answer object of a finished turn.</summary>
            internal static GameObject CarHitLetters()
            {
                var game = MiniGame("ca");
                var master = New<CarHitLetter.CarHitLetterMaster>(game.transform, "CarHitLetter", typeof(AudioSource));
                // The turn content is split into the letters "c" and "a", matching the word "ca"
                // given to MiniGame.
                master.turnContent = new[] { "c", "a" };
                master.timeReadQuestion = 0.2f; master.timeDelayStart = 0.2f;
                Set(master, "speedFade", 0.2f);
                // The audio helper is given an empty letter-clip array and a 0.1 delay after the
                // word's audio.
                master.listAudioTurn = new CarHitLetter.CarHitLetterAudioHelper { timeDelayAfterWordAudio = 0.1f, listAudioLetter = new AudioClip[0] };
                master.boxTextUi = Object("Box", master.transform);
                // The box gets one Text child per letter, named "c" and "a", in word order.
                foreach (var c in master.turnContent) Object(c, master.boxTextUi.transform, typeof(Text));
                master.gameAudioSource = master.GetComponent<AudioSource>();
                master.myCar = New<CarHitLetter.CarHitLetterPlayer>(master.transform, "Car");
                // Both answer objects use AUTO_RUN, so they stay hidden until the master shows
                // NextTurn or SendWrong.
                master.objNextTurn = Answer(master.transform, "NextTurn", true);
                master.objSendWrongAnswear = Answer(master.transform, "SendWrong", false);
                // The road letters come from "ac", so Roada is first and Roadc second. Each
                // letter's tagetStart is the word box.
                Set(master, "listHitObj", "ac".Select(c =>
                {
                    var obj = New<CarHitLetter.CarHitLetterObj>(master.transform, "Road" + c);
                    obj.letter = c.ToString();
                    New<CarHitLetter.CarHitLetterLetter>(obj.transform, "Letter", typeof(Text), typeof(AudioSource)).tagetStart = master.boxTextUi;
                    return obj;
                }).ToArray());
                // The car is held before the master, after the road objects are listed.
                Held(master.myCar);
                Held(master);
                return game.gameObject;
            }

            /// <summary>The claw machine spelling "at": the robot, the word's two slots, balls x, t and a, and the send-answer object of a finished round.</summary>
            internal static GameObject ClawMachine()
            {
                var game = MiniGame("at");
                var gm = New<Lvl5_MayGapThu.Maygapthu_GameManager>(game.transform, "Maygapthu", typeof(AudioSource));
                var balls = Object("Balls", gm.transform).transform;
                var word = Object("Word", gm.transform);
                // The word row has Text children "a" and "t" in answer order.
                foreach (var c in "at") Object(c.ToString(), word.transform, typeof(Text));
                // The robot has its own animator, audio source and BoxCollider2D, and
                // centerOfRobot is an empty child.
                var robot = New<Lvl5_MayGapThu.Maygapthu_Robot>(gm.transform, "Robot", typeof(Animator), typeof(AudioSource), typeof(BoxCollider2D));
                Set(robot, "animator", robot.GetComponent<Animator>());
                Set(robot, "centerOfRobot", Object("Center", robot.transform).transform);
                Set(robot, "gameManager", gm);
                Set(robot, "audioSource", robot.GetComponent<AudioSource>());
                Held(robot);
                // Three balls are made, x, t and a, so one of them is not in the word. Each ball
                // is tagged "ball" and shows its letter.
                foreach (var c in "xta")
                {
                    var ball = New<Lvl5_MayGapThu.Maygapthu_Ball>(balls, "Ball" + c, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource));
                    ball.gameObject.tag = "ball";
                    Set(ball, "audioSource", ball.GetComponent<AudioSource>());
                    Object("Text", ball.transform, typeof(Text)).GetComponent<Text>().text = c.ToString();
                    Held(ball);
                }
                Set(gm, "ballGroup", balls);
                Set(gm, "charResultGroup", word);
                Set(gm, "robot", robot.gameObject);
                Set(gm, "audioSource", gm.GetComponent<AudioSource>());
                Set(gm, "blockInput", Hidden("Block", gm.transform));
                // The field OnRoundEnding receives an AUTO_RUN answer that sends a right answer
                // and starts hidden.
                Set(gm, "OnRoundEnding", Answer(gm.transform, "OnRoundEnding", true));
                Held(gm);
                return game.gameObject;
            }

            /// <summary>The tracing game (platform 102): its root, the shape it builds (a line of three nodes) and the helping hand that walks them once the shape is built.</summary>
            internal static GameObject Tracing()
            {
                // This game has no EduMiniGame root; the TracingGame prefab itself is returned.
                var gm = Prefab("TracingGame").AddComponent<TracingGame.GameManager>();
                gm.ShapePrefab = Prefab("Line");
                // The shape's three nodes sit at x 0, 100 and 200 as children of the Line prefab.
                for (int n = 0; n < 3; n++) Object("Node" + n, gm.ShapePrefab.transform, typeof(TracingGame.NodeBehaviour)).transform.localPosition = new Vector3(n * 100, 0);
                // The manager is held before the hand is created, and the hand then takes it as
                // its GameManager.
                Held(gm);
                var hand = New<TracingGame.GameHelper>(gm.transform, "Hand", typeof(Image));
                hand.GameManager = gm;
                // The helping hand's image is the Image on the hand's own object.
                hand.HelpingHand = hand.GetComponent<Image>();
                hand.IsNewVersion = true;
                hand.MovingSpeed = 1;
                Held(hand);
                return gm.gameObject;
            }

            /// <summary>The toy shop's IBabiGame: two toys to buy off shelves of two rows, the note, the cart and the progress bar.</summary>
            internal static GameObject ToyShop()
            {
                // BuyToysGame sits on the prefab's root, and the numbers allow two toys to buy and
                // two per row.
                var game = Prefab("IBabiGame").AddComponent<buyToy.BuyToysGame>();
                game.maxToyBuy = 2; game.maxToySellInRow = 2;
                Set(game, "_trackingGameId", "sm_buyToy");
                // Both toys are configured by name and picture: ball and doll.
                Set(game, "toyConfigList", new List<BuyItemConfig> { new BuyItemConfig { itemName = "ball", sprite = Art("ball") }, new BuyItemConfig { itemName = "doll", sprite = Art("doll") } });
                Object("ToyBuy", Object("NoteBox", game.transform).transform);
                var buy = Prefab("ToyBuyPrefab", typeof(buyToy.ToyBuy), typeof(Image));
                Object("txt_name", buy.transform, typeof(Text));
                var shelves = New<buyToy.ToyController>(game.transform, "Shelves");
                Set(shelves, "toyBuyPrefabs", buy);
                Set(shelves, "toySellPrefabs", Prefab("ToySellPrefab", typeof(buyToy.ToySelling), typeof(Image), typeof(Canvas)));
                // The tuple pairs each field name with an x position, putting screenLeft at -10
                // and screenRight at 10. Each edge object is named like its field.
                foreach (var (side, x) in new[] { ("screenLeft", -10), ("screenRight", 10) })
                {
                    var edge = Object(side, game.transform);
                    edge.transform.position = new Vector3(x, 0);
                    Set(shelves, side, edge);
                }
                // The two rows are placed at (-5, 1) and (5, -1).
                Object("Row1", shelves.transform).transform.position = new Vector3(-5, 1);
                Object("Row2", shelves.transform).transform.position = new Vector3(5, -1);
                // The progress bar fills its own Image and has a particle Effect child.
                var bar = New<buyToy.ProgressBar>(game.transform, "Bar", typeof(Image));
                Set(bar, "fill", bar.GetComponent<Image>());
                Object("Effect", bar.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
                // The shelves, cart and bar are each held as they are assigned, and the game
                // itself is held last.
                Set(game, "toyController", Held(shelves));
                Set(game, "toyCart", Held(New<buyToy.ToyCart>(game.transform, "Cart", typeof(Canvas))));
                Set(game, "progressBar", Held(bar));
                return Held(game).gameObject;
            }

            /// <summary>
            /// The supermarket stall's IBabiGame (BuyItemsGame): its JSON config (the level's foods, drinks
            /// and fruits, whose pictures and voices the bundle holds under market/), the note, the stall,
            /// the cart and the checklist popup.
            /// </summary>
            internal static GameObject Supermarket()
            {
                // The config has one level, 0, with one food, one drink and one fruit, and only
                // the fruit sets _isNeedPlate.
                const string config = @"{""_buyItemType"":""food"",""_maxItemBuy"":1,""_maxItemSellInRow"":2,""_hint_time"":30,""_bundlePath"":""market/"",""_levelConfig"":[
                    {""_level"":0,""_itemFoodConfigList"":[{""_imagePath"":""apple.png"",""_audioPath"":""apple.wav"",""_name"":""Apple""}],
                     ""_itemDrinkConfigList"":[{""_imagePath"":""milk.png"",""_audioPath"":""milk.wav"",""_name"":""Milk""}],
                     ""_itemFruitConfigList"":[{""_imagePath"":""banana.png"",""_audioPath"":""banana.wav"",""_name"":""Banana"",""_isNeedPlate"":true}]}]}";
                var game = Prefab("IBabiGame", typeof(AudioSource)).AddComponent<BuyItemsGame>();
                Set(game, "_configFile", new TextAsset(config));
                Set(game, "gameAudio", game.GetComponent<AudioSource>());
                // Eight clips are made, v0 to v7, in index order.
                Set(game, "gameAudioClip", Enumerable.Range(0, 8).Select(i => Sound("v" + i)).ToList());
                Set(game, "gameCongratsClip", new List<AudioClip> { Sound("yay") });
                // The ItemBuy prefab carries a ParticleSystem and has an item image, hidden
                // checkDone and background objects, and a name text.
                var buy = Prefab("ItemBuy", typeof(ParticleSystem), typeof(ItemBuy));
                Object("item", buy.transform, typeof(Image));
                foreach (var n in new[] { "checkDone", "background" }) Hidden(n, buy.transform);
                Object("txt_name", buy.transform, typeof(Text));
                var sell = Prefab("Slot");
                // The sold item is a child of the Slot prefab, and that child carries the Image,
                // Animator, Canvas and ItemSelling.
                Object("Item", sell.transform, typeof(Image), typeof(Animator), typeof(Canvas), typeof(ItemSelling));
                var note = New<CheckNote>(game.transform, "Note");
                Set(note, "buyItemPrefab", buy);
                var stall = New<Stall>(game.transform, "Stall");
                Set(stall, "itemSellingPrefab", sell);
                // The stall's checkNote is the held note, so the note is filled before the stall
                // that refers to it.
                stall.checkNote = Held(note);
                Held(stall);
                Held(New<Cart>(game.transform, "Cart", typeof(Canvas)));
                // ChecklistItem is made as a child of the popup, which carries the ChecklistPopup
                // component.
                Object("ChecklistItem", Object("ChecklistPopup", game.transform, typeof(ChecklistPopup)).transform);
                return Held(game).gameObject;
            }

            /// <summary>GameType 3: the drag-drop step, one round of two cards ("false", "true") and one drop zone, with the cards' and zones' prefabs.</summary>
            internal static GameObject DragDrop()
            {
                // The controller is added to a Canvas prefab, and the Item and VungChon prefabs
                // each get a Text child.
                var game = Prefab("GameKeoTha", typeof(Canvas)).AddComponent<GameKeoThaController>();
                game.Item = Prefab("Item", typeof(Image), typeof(BoxCollider2D), typeof(CanvasGroup), typeof(ItemDragDropGameKeoTha));
                Object("Text", game.Item.transform, typeof(Text));
                game.VungChon = Prefab("VungChon", typeof(Image), typeof(BoxCollider2D), typeof(VungChonGameKeoThaMoi));
                Object("Text", game.VungChon.transform, typeof(Text));
                game.PlaceVungChon = Object("Place", game.transform, typeof(PlaceDropGameKeoTha)).transform;
                game.LopPhu = Hidden("Cover", game.transform);
                game.delayNextRound = 0.2f;
                // The nested initializers such as spriteItem = { ... } call Add on lists the data
                // object already holds, so two items and one zone are added to them.
                game.listDataGameKeoThaNew.Add(new DataGameKeoThaNew
                {
                    voiceQues = Sound("question"), spriteQues = Art("question"),
                    spriteItem = { Art("dog"), Art("cat") }, textItem = { "false", "true" }, localPosItem = { Vector3.left, Vector3.right },
                    spriteVungChon = { Art("zone") }, textVungChon = { "cat" }, localPosVungChon = { Vector3.up },
                });
                return Held(game).gameObject;
            }

            /// <summary>GameType 14: the flash cards, one card per question of the step (child 0 its picture and voice) in a snapping scroll, and the back button.</summary>
            internal static GameObject FlashCards()
            {
                var cards = Prefab("FlashCards").AddComponent<GameFlashCardManager>();
                // The card prefab's first child, Picture, carries both the Image and the
                // AudioSource.
                cards.imageContentPrefab = Prefab("Card");
                Object("Picture", cards.imageContentPrefab.transform, typeof(Image), typeof(AudioSource));
                var scroll = Object("Scroll", cards.transform, typeof(ScrollRect), typeof(ScrollSnap));
                cards.ParentImagesContent = Object("Content", scroll.transform);
                // The ScrollRect's content is set to the Content object's RectTransform, which is
                // also where ParentImagesContent puts the cards.
                scroll.GetComponent<ScrollRect>().content = cards.ParentImagesContent.GetComponent<RectTransform>();
                cards.btnPrev = Object("Prev", cards.transform, typeof(Image), typeof(Button));
                return Held(cards).gameObject;
            }

            /// <summary>GameType 15: the presentation, its prompt's text and voice, the content that takes a thumbnail per later
            /// question, and the video player (VideoGameTT) that a thumbnail opens, its plane drawing into a RawImage.</summary>
            internal static GameObject Presentation()
            {
                var game = Prefab("Presentation").AddComponent<GameThuyetTrinhManager>();
                game.textQuestion = Object("Question", game.transform, typeof(Text)).GetComponent<Text>();
                // The voice source is added to the presentation's own root and passed in by name.
                Set(game, "voiceSource", game.gameObject.AddComponent<AudioSource>());
                game.ImgVideoPrefab = Prefab("Thumbnail", typeof(Image), typeof(Button));
                game.ParentImagesContent = Object("Content", game.transform);
                var video = Prefab("Video").AddComponent<VideoGameTT>();
                var plane = Object("VideoPlane", video.transform, typeof(VideoPlayer), typeof(RawImage));
                // The plane's VideoPlayer draws into a new 16 by 16 RenderTexture with no depth
                // buffer.
                plane.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(16, 16, 0);
                Set(video, "videoPlayerObject", plane);
                // The video prefab is held before the presentation that stores it as VideoPrefab.
                game.VideoPrefab = Held(video).gameObject;
                return Held(game).gameObject;
            }
        }
    }
}
