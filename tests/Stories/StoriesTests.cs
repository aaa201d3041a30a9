/*
 * Drives the app's category features from sign-in onward against the test server, calling the
 * app's own click and drag handlers in place of taps. Each test makes a World, and the helpers
 * chain: Home signs a user in, Categories builds on Home, and Shown, OpenStory and StickerBoard
 * build on Categories, so each assumes the earlier step has settled. Waits go through
 * World.RunUntil and World.Reach, and checks read the shared World.Server.State under its Lock.
 * The offline rule tests put a fresh DataManager in place and call the static rule classes
 * directly. Some tests reset private statics by reflection so the code behaves as on a fresh
 * process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DuaNguaCategory;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace Tests.Stories
{
    // Stories, songs, category exercises, stickers and the Tet event from the start: the host's
    // scenes and bundles, the app's own handlers, the stand-in server.
    public class StoriesTests
    {
        /// <summary>u signed in, on the home once it has settled (its lessons shown, its tutorial checked).</summary>
        static void Home(World w, Server.ServerUser u)
        {
            // The static openDirectly and the sticker profile singleton outlive a test in the same
            // process, so both are reset here. Otherwise an earlier test could steer the home to a
            // category or carry its sticker choices forward. The profile is built with Activator's
            // nonPublic flag, so a non-public constructor is reached too.
            CategoriesManager.openDirectly = Open_Category.NONE; // a fresh start of the app
            LocalStickerProfile.Instance = (LocalStickerProfile)Activator.CreateInstance(typeof(LocalStickerProfile), true);
            w.Start("HomeIxtaNix", u);
            // The home counts as ready only once a LessonClass is active in the hierarchy, because
            // Live skips inactive prefab copies. The 30 extra frames then let its tutorial check
            // run before the caller acts.
            World.RunUntil(() => Live<IxtaNix.LessonClass>() != null, 600, "the home's lessons");
            World.Frames(30);
        }

        /// <summary>u signed in, on the home, then the categories from the bottom menu.</summary>
        static CategoriesManager Categories(World w, Server.ServerUser u)
        {
            Home(w, u);
            // The bottom menu's own handler opens the categories. Waiting for the scene alone is
            // not enough: the panels read APIRequest.instance.dataCategories, so the wait holds
            // until that list has arrived. Two more frames let it be drawn.
            World.Find<IxtaNix.MenuBottomController>().OnClickCategory();
            World.Reach("Class_Categories");
            World.RunUntil(() => APIRequest.instance.dataCategories?.data != null, 600, "the categories' list");
            World.Frames(2);
            return World.Find<CategoriesManager>();
        }

        /// <summary>The panel's shown T, once its list has been drawn.</summary>
        static T[] Shown<T>(Component panel) where T : Component
        {
            // Passing false counts only active children, so pooled or hidden cells don't satisfy
            // the wait. The query is repeated after two frames, so the array returned matches the
            // list as finally drawn.
            World.RunUntil(() => panel.GetComponentsInChildren<T>(false).Length > 0, 600, "the " + typeof(T).Name + " list");
            World.Frames(2);
            return panel.GetComponentsInChildren<T>(false);
        }

        /// <summary>The scene's live T (shown), not a prefab's.</summary>
        static T Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

        /// <summary>The category point u's rating sent for exercise id, once it has reached the server.</summary>
        static string PointSent(Server.ServerUser u, int id)
        {
            // Points are read under the server state's Lock, like the other server reads here.
            // LastOrDefault keeps the newest record that matches kind, step id and profile id,
            // compared as strings. A point from another user, or an older one for the same step,
            // is therefore not the one returned.
            Server.ServerRecord Sent() { lock (World.Server.State.Lock) return World.Server.State.Points.LastOrDefault(p => p.Kind == "category" && p["stepid"] == id.ToString() && p["profileid"] == u.ProfileId.ToString()); }
            World.RunUntil(() => Sent() != null, 300, "the point's upload");
            // The point is returned as its string field. For example, a voice score of 0.9 arrives
            // as "90" and 0.2 as "20".
            return Sent()["point"];
        }

        /// <summary>
        /// Only the delta is set, enough for the holiday stickers' drag handlers when they are
        /// called directly. It relies on the loaded scene having a current EventSystem.
        /// </summary>
        static PointerEventData Drag(float x, float y) => new PointerEventData(EventSystem.current) { delta = new Vector2(x, y) };

        // ---- Stories ----------------------------------------------------------------------------

        [Fact]
        public void StoryList_ShowsTheServersStories_AVipStoryOffersTheSalesPage()
        {
            // `using var` disposes the World when the test method ends, including when an assert
            // throws.
            using var w = new World();
            Categories(w, World.User("story-list-kid")).ShowCategoryStory();
            var cells = Shown<Class_CategoryStoryItem>(World.Find<StoryPanelController>());
            // The server lists 18 stories. The first and last names are read through World.Get
            // from each cell's nameStory field.
            Assert.Equal(18, cells.Length);
            Assert.Equal(new[] { "Story 1", "Story 18" }, new[] { cells[0], cells[17] }.Select(c => ((TMP_Text)World.Get(c, "nameStory")).text));
            World.RunUntil(() => cells.All(c => c.GetComponent<ProceduralImage>().sprite.texture != null), 600, "the thumbnails"); // each downloaded once
            // Thumbnails are cached as files under persistentDataPath/img; story 901's image is
            // the one checked.
            Assert.True(File.Exists(Application.persistentDataPath + "/img/par901.png"));
            // Story 18 is a VIP story and this user is free: only its cell wears the badge.
            Assert.Equal(new[] { 17 }, Enumerable.Range(0, 18).Where(i => ((GameObject)World.Get(cells[i], "vipIndicator")).activeSelf));

            // Index 17 is "Story 18", the VIP story. Opening it as a free user must still show its
            // detail page with the badge.
            cells[17].OnClickAStory();
            World.Reach("Class_StoryDetail");
            World.Frames(5);
            var detail = World.Find<StoryDetailPanel>();
            Assert.True(((GameObject)World.Get(detail, "vipIndicator")).activeSelf);
            // The story's subjects and words, as the server lists them.
            Assert.Equal("Food, Family.", ((TMP_Text)World.Get(detail, "storyTagsText")).text);
            // The count label is followed by one text per word under vocabulariesParent, in the
            // order the server gives.
            Assert.Equal("Vocabulary(3 words):", ((TMP_Text)World.Get(detail, "vocabulariesCountText")).text);
            Assert.Equal(new[] { "apple", "milk", "mother" }, ((Transform)World.Get(detail, "vocabulariesParent")).GetComponentsInChildren<TMP_Text>().Select(t => t.text));
            ((Button)World.Get(detail, "listenButton")).onClick.Invoke();
            // For a free user, a VIP story's listen button opens the register offer after one
            // frame instead of the exercise.
            World.Frames();
            var offer = Live<IxtaNix.RegisterMHBLFromStoryClass>();
            Assert.NotNull(offer);
            Assert.Empty(w.Faults);
            offer.OnClickRegister();
            World.Reach("MHBLIxtaNix");
            // Registering from this offer goes to the sales scene and leaves
            // Categories_Story_BuyVIP as the recorded source in DataManager's config.
            Assert.Equal(IxtaNix.SOURCE_MHBL.Categories_Story_BuyVIP, DataManager.Instance.ixtaNixConfig.sourceMHBL);
        }

        /// <summary>The free story 901 opened from the list and its listen button: the exercise's scene, until the book's reading page.</summary>
        static StoryGame.StoryCtrl OpenStory(World w, Server.ServerUser u)
        {
            Categories(w, u).ShowCategoryStory();
            // Setting Present makes a microphone count as available, so the read-aloud pages run
            // instead of being skipped.
            Microphone.Present = true; // the device's microphone, for the read-aloud pages
            // Cell 0 is the free story 901, the one whose thumbnail and points the other story
            // tests check.
            Shown<Class_CategoryStoryItem>(World.Find<StoryPanelController>())[0].OnClickAStory();
            World.Reach("Class_StoryDetail");
            World.Frames(5);
            ((Button)World.Get(World.Find<StoryDetailPanel>(), "listenButton")).onClick.Invoke();
            World.Reach("Class_CategoryGame");
            StoryGame.StoryCtrl book = null;
            // The lambda assigns book as a side effect, so the found controller is returned.
            // Exactly three pages mean the reading page has been added.
            World.RunUntil(() => (book = Live<StoryGame.StoryCtrl>()) != null && book.mListPagesObj.transform.childCount == 3, 900, "the story book"); // the blank back, the cover, the reading page
            return book;
        }

        [Fact]
        public void Story_IsNarratedWordByWord_ItsReadingIsScored_AndTheRatingSendsThePoint()
        {
            using var w = new World();
            var u = World.User("story-reader");
            // NextVoiceScore sets what the server answers for the next reading, here 0.9.
            World.Server.State.NextVoiceScore = 0.9f;
            var book = OpenStory(w, u);
            // Child 2 of the page list is the reading page. Passing true finds its text even while
            // it is still hidden.
            var text = book.mListPagesObj.transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>(true);
            // The narration marks the current word by wrapping it in a rich-text color tag,
            // starting with the first word, "Tom".
            World.RunUntil(() => text.text.Contains("<color"), 900, "the narration's highlight");
            Assert.StartsWith("<color=#13c6f8>Tom</color> has", text.text);
            World.RunUntil(() => book.mEndPage.activeSelf, 1500, "the story's end");
            // After the end page appears, 120 frames let the exercise run its own exit before
            // faults are checked.
            World.Frames(120);
            Assert.Empty(w.Faults);

            World.Reach("Class_CategoryRating"); // an ended exercise is rated three stars, whatever its point
            Assert.Equal(3, DataManager.Instance.jalnenixKeyInt.numberStar);
            // The 0.9 score is sent as "90", and the rating still gives three stars.
            Assert.Equal("90", PointSent(u, 901));
            World.Reach("Class_StoryDetail"); // the rating goes back to the story
        }

        [Fact]
        public void Story_ALowReadingGetsOneRetry_TheRetrysScoreIsThePagesOnly()
        {
            using var w = new World();
            var u = World.User("story-retry");
            World.Server.State.NextVoiceScore = 0.3f;
            // Voice records from other tests stay on the shared server, so the count taken here is
            // the baseline that later counts are measured against.
            int asked = World.Server.State.Points.Count(p => p.Kind == "voice");
            OpenStory(w, u);
            // The first reading's 0.3 is low, so one more reading is asked. The next score is set
            // only after the first record arrives, so the 0.2 goes to the retry.
            World.RunUntil(() => World.Server.State.Points.Count(p => p.Kind == "voice") == asked + 1, 900, "the first reading");
            World.Server.State.NextVoiceScore = 0.2f; // the retry is low too: the page ends with it
            World.Reach("Class_CategoryRating");
            // asked + 2 proves exactly one retry: a low retry ends the page without a third
            // reading.
            Assert.Equal(asked + 2, World.Server.State.Points.Count(p => p.Kind == "voice"));
            // The point is "20", the retry's 0.2 alone, not 30 or any mix of the two readings.
            Assert.Equal("20", PointSent(u, 901));
        }

        [Fact]
        public void Story_LeftFromThePauseMenu_GoesBackToItsPage_WithNoException()
        {
            using var w = new World();
            OpenStory(w, World.User("story-leaver"));
            var player = World.Find<CategoryDetailController>();
            // The pause button appears only once the exercise is running, so it is waited for
            // before its onClick is invoked.
            World.RunUntil(() => player.buttonPause.activeInHierarchy, 600, "the pause button");
            player.buttonPause.GetComponent<Button>().onClick.Invoke();
            World.Frames();
            // Live finds the pause menu's active PanelQuit; its quit button leaves the exercise.
            Live<PanelQuit>().btnQuit.onClick.Invoke();
            World.Reach("Class_StoryDetail"); // the book goes with the exercise's scene
            World.Frames(5);
            Assert.Empty(w.Faults);
        }

        // ---- Songs and category games -----------------------------------------------------------

        [Fact]
        public void Song_TabsSwitchTheList_ASongPlaysAsAVideo_AndTheSongsOpenAgain()
        {
            using var w = new World();
            var u = World.User("song-kid");
            Categories(w, u).ShowCategorySong();
            var songs = World.Find<SongPanelController>();
            // Names re-reads the shown cells on each call, so it reflects the current tab after a
            // switch.
            string[] Names() => Shown<Class_CategorySongItem>(songs).Select(c => c.GetComponentInChildren<TMP_Text>().text).ToArray();
            Assert.Equal(new[] { "Hello Song", "ABC Song" }, Names());
            // The tab buttons come from the private list field "tab". Index 1 is the second tab,
            // with one song.
            var tabs = (List<Class_StoryLevelButton>)World.Get(songs, "tab");
            tabs[1].OnClickCurrent();
            World.Frames(2);
            Assert.Equal(new[] { "Colors Chant" }, Names()); // the pooled cell shows its new song
            // The test returns to tab 0 so that cell 0 is "Hello Song" again.
            tabs[0].OnClickCurrent();
            World.Frames(2);

            Shown<Class_CategorySongItem>(songs)[0].OnClickASong();
            World.Reach("Class_CategoryGame");
            World.RunUntil(() => Live<VideoGame>() != null, 900, "the song's video");
            World.Reach("Class_CategoryRating");
            // A song's point for exercise 801 is sent as "100".
            Assert.Equal("100", PointSent(u, 801));
            World.Reach("Class_Categories");
            World.Frames(5);
            Assert.True(World.Find<SongPanelController>().gameObject.activeSelf);
            // The count stays at 3/20 after a song. By contrast, the race test drops it to 2/20 as
            // soon as the game starts.
            Assert.Equal("3/20", CategoriesData.GetCategoryNumberString()); // a song takes no play
            Assert.Empty(w.Faults);
        }

        /// <summary>The songs left on a later tab and opened again: the tabs stay, so the other groups can still be picked.</summary>
        [Fact]
        public void Song_ReopenedAfterALaterTab_StillShowsTheTabs()
        {
            using var w = new World();
            var categories = Categories(w, World.User("song-tab-kid"));
            categories.ShowCategorySong();
            World.Frames(2);
            var songs = World.Find<SongPanelController>();
            ((List<Class_StoryLevelButton>)World.Get(songs, "tab"))[1].OnClickCurrent();
            World.Frames(2);
            songs.OnClickBackBtn();
            categories.ShowCategorySong();
            World.Frames(2);
            // tabParent must still be active after back and reopen, or the other song groups could
            // no longer be reached.
            Assert.True(((GameObject)World.Get(songs, "tabParent")).activeSelf);
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void CategoryGame_TheHorseRaceTakesAPlay_ARightBoardWinsIt_TheRatingSendsThePoint()
        {
            using var w = new World();
            var u = World.User("race-kid");
            var categories = Categories(w, u);
            // A new user's first categories visit counts as a new day and grants three plays,
            // shown as 3/20.
            Assert.Equal("3/20", CategoriesData.GetCategoryNumberString()); // the new day's popup grants three plays
            categories.ShowCategoryGame();
            Assert.Equal("3/20", ((TMP_Text)World.Get(World.Find<GamePanelController>(), "numberPlay")).text);
            var games = Shown<Class_CategoryGameItem>(World.Find<GamePanelController>());
            Assert.Equal("Horse race", ((TMP_Text)World.Get(games.Single(), "nameGame")).text);
            games[0].OnClickAGame();
            World.Reach("Class_CategoryGame");
            DuaNguaCategoryPlayer horse = null;
            World.RunUntil(() => (horse = Live<DuaNguaCategoryPlayer>()) != null, 900, "the race");
            World.Frames(2);
            // Starting the race spends one play: 3/20 becomes 2/20.
            Assert.Equal("2/20", CategoriesData.GetCategoryNumberString());

            // Physics raises no contacts here: the horse runs through the boards as it would.
            var race = horse.GetComponentInParent<DuaNguaCategoryManager>();
            var boards = race.GetComponentsInChildren<DuaNguaCategoryAnswear>();
            // Physics raises no contacts here, so World.Call invokes the private OnTriggerEnter2D
            // with each board's collider. The wrong board leaves NumOfCorrect at 0; the right one
            // gives 1 correct and 5 coins.
            World.Call(horse, "OnTriggerEnter2D", boards.Single(b => !b.isCorrectAnswear).GetComponent<Collider2D>());
            Assert.Equal(0, race.NumOfCorrect);
            World.Call(horse, "OnTriggerEnter2D", boards.Single(b => b.isCorrectAnswear).GetComponent<Collider2D>());
            Assert.Equal((1, 5), (race.NumOfCorrect, race.Coin));

            World.Reach("Class_CategoryRating");
            Assert.Equal(3, DataManager.Instance.jalnenixKeyInt.numberStar);
            // The race is exercise 50001 and sends "100".
            Assert.Equal("100", PointSent(u, 50001));
            World.Reach("Class_Categories");
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// The four cases fix the star edges: 30 gives one star and 31 gives two; 79 gives two and
        /// 80 gives three.
        /// </summary>
        [Theory]
        [InlineData(30, 1)]
        [InlineData(31, 2)]
        [InlineData(79, 2)]
        [InlineData(80, 3)]
        public void CategoryRating_StarThresholds(float point, int stars)
        {
            using var w = new World(online: false);
            // The singleton is cleared before a DataManager is added in this offline world. The
            // stars are then read from the added dm's fresh JalnenixKeyInt.
            DataManager.Instance = null;
            var dm = w.Add<DataManager>();
            dm.jalnenixKeyInt = new JalnenixKeyInt();
            var go = new GameObject("Game");
            // The object is inactive before AddComponent, so Unity does not run the controller's
            // Awake. Only the private ShowPartRatingScene, called through World.Call with the
            // point, acts.
            go.SetActive(false);
            var game = go.AddComponent<CategoryDetailController>();
            World.Call(game, "ShowPartRatingScene", point);
            Assert.Equal(stars, dm.jalnenixKeyInt.numberStar);
        }

        [Fact]
        public void CategoryCounter_Rules_CapNewDayLessonAndVip()
        {
            using var w = new World(online: false);
            DataManager.Instance = null;
            var dm = w.Add<DataManager>();
            dm.jalnenixKeyProfile = new JalnenixKeyProfile();
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 19);
            // The new-day grant is capped: 19 plus a grant of three would be 22, and it shows as
            // 20/20.
            CategoriesData.GetPointNewDay();
            Assert.Equal("20/20", CategoriesData.GetCategoryNumberString());
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 5);
            // Finishing a lesson adds two plays: 5 becomes 7/20.
            CategoriesData.GetPointCompleteLesson();
            Assert.Equal("7/20", CategoriesData.GetCategoryNumberString());

            // A new day is any day other than the stored one; seeing it clears the lesson reward.
            CategoriesData.SetCompleteLessonValue(true);
            // The stored login day is yesterday, written in CategoriesData.FormatDay, so today
            // counts as a new day. The pending lesson reward is then no longer shown.
            PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, DateTime.Today.AddDays(-1).ToString(CategoriesData.FormatDay));
            Assert.True(CategoriesData.IsOpenCategoryNewDay());
            Assert.False(CategoriesData.CanShowLessonCompletePopup());
            // SetNewDayValue stores today, so the same day is not new again.
            CategoriesData.SetNewDayValue();
            Assert.False(CategoriesData.IsOpenCategoryNewDay());

            // At zero a free user may not play and the count stays at zero.
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 0);
            // At zero plays a free user is refused. MinusNumGameCategory then does not go below
            // zero, so the count stays 0/20.
            Assert.False(CategoriesData.CanPlayGame());
            CategoriesData.MinusNumGameCategory();
            Assert.Equal("0/20", CategoriesData.GetCategoryNumberString());

            // A VIP class plays without counting and is granted nothing.
            dm.jalnenixKeyProfile.vipDayClass = 30;
            // A nonzero vipDayClass lets the user play at zero plays. The new-day grant then adds
            // nothing and reports no new day.
            Assert.True(CategoriesData.CanPlayGame());
            CategoriesData.GetPointNewDay();
            Assert.Equal("0/20", CategoriesData.GetCategoryNumberString());
            Assert.False(CategoriesData.IsOpenCategoryNewDay());
        }

        // ---- Stickers ---------------------------------------------------------------------------

        /// <summary>The first sticker topic's board, from the categories' sticker panel.</summary>
        static StickerDetailController StickerBoard(World w, Server.ServerUser u)
        {
            Categories(w, u).ShowStickerMenu();
            World.Frames(5);
            // The first topic is the one a free user may open. False is passed as every caller
            // here passes it.
            Shown<TopicStickerClass>(World.Find<StickerPanelController>())[0].OnClickTopic(false);
            return OpenedBoard();
        }

        static StickerDetailController OpenedBoard()
        {
            World.Reach("Class_StickerTopicDetail");
            var board = World.Find<StickerDetailController>();
            // The board is ready once its four StickerImgCtrl exist, counting inactive ones.
            World.RunUntil(() => board.GetComponentsInChildren<StickerImgCtrl>(true).Length == 4, 600, "the topic's stickers");
            World.Frames(5);
            return board;
        }

        /// <summary>
        /// Inactive stickers are included, so a sticker that is still locked or hidden is found
        /// too.
        /// </summary>
        static ItemSticker StickerOn(StickerDetailController board, int id) => board.GetComponentsInChildren<ItemSticker>(true).First(s => s.id == id);

        [Fact]
        public void StickerBoard_ALockedTopicOffersVip_AStickerChosenIsEarnedByALessonsLastPart_PinnedAndKeptInItsPlace()
        {
            using var w = new World();
            // This seeded user has played lesson 111's first two parts, so the lesson's next part
            // is its last.
            var u = World.Server.State.UserByName("stickerkid"); // has played lesson 111's first two parts
            Categories(w, u).ShowStickerMenu();
            World.Frames(5);
            var topics = Shown<TopicStickerClass>(World.Find<StickerPanelController>());
            Assert.Equal(2, topics.Length);
            // The second topic is locked for a free user, so choosing it opens the VIP offer
            // instead of a board.
            topics[1].OnClickTopic(false); // a free user has the first topic only
            var offer = Live<IxtaNix.RegisterMHBLFromStickerClass>();
            Assert.NotNull(offer);
            offer.OnClickClose();
            topics[0].OnClickTopic(false);
            var board = OpenedBoard();

            // The chosen sticker asks for a lesson: the home opens the lesson's next part, its last.
            board.OnUserChooseSticker(112, null);
            Assert.True(((GameObject)World.Get(board, "mUnlockStickerPopup")).activeSelf);
            board.OnGoToLession();
            World.Reach("HomeIxtaNix");
            var parts = (List<IxtaNix.HomePart>)World.Get(World.Find<IxtaNix.HomeManager>(), "_partList");
            World.RunUntil(() => parts.Count == 3, 600, "the lesson's parts");
            // Part index 2 must be both the current part and the final one, since finishing it
            // earns the sticker.
            Assert.True(parts[2]._data._isCurrentActive && parts[2]._data._isPartFinal);
            parts[2].OnClickPart();
            World.Reach("GameIxtaNix");
            Tests.Home.Kid.PlayChooseStep();
            World.Reach("PartRating");
            // The unlock is checked on the server's record for u, read under its Lock.
            World.RunUntil(() => { lock (World.Server.State.Lock) return u.UnlockedStickers.Contains("112"); }, 600, "the sticker's unlock");

            // The lesson's report, then the sticker's box, then its board with the new sticker to pin.
            World.Reach("HomeIxtaNix");
            IxtaNix.LesonReportController report = null;
            World.RunUntil(() => (report = Live<IxtaNix.LesonReportController>()) != null, 600, "the lesson's report");
            // The first back dismisses the sales offer a free user is shown first. The second goes
            // on to the sticker's box.
            report.OnClickBack(); // a free user is first offered the sales page
            report.OnClickBack();
            World.Reach("Class_AddSticker");
            board = OpenedBoard();
            var newSticker = (GameObject)World.Get(board, "mNewStickerPanel");
            World.RunUntil(() => newSticker.activeInHierarchy, 600, "the new sticker");
            // A scale of zero is how the earned sticker is kept off the board while the
            // new-sticker panel holds it.
            Assert.Equal(Vector3.zero, StickerOn(board, 112).transform.localScale); // pinned
            // Pressing at (100,100) and releasing at (220,60) drags by (120,-40), which becomes
            // the sticker's anchored position on the board.
            Input.SetMouse(true, new Vector3(100, 100));
            World.Find<UnpinedStickerCtrl>().OnPointerDown();
            Input.SetMouse(true, new Vector3(220, 60));
            World.Frames(2);
            Input.SetMouse(false, new Vector3(220, 60));
            World.Frames(2);
            Assert.False(newSticker.activeSelf);
            Assert.Equal(Vector3.one, StickerOn(board, 112).transform.localScale);
            Assert.Equal(new Vector2(120, -40), StickerOn(board, 112).GetComponent<RectTransform>().anchoredPosition);
            board.OnClickBack(); // from the sticker's box, back goes home
            World.Reach("HomeIxtaNix");
            // Going back saves the placement in the user's server settings as JSON under the save
            // key plus "/1".
            Assert.Contains("\"112\":[120.0,-40.0,0.0]", u.Settings[Tet2024EventManager.KEY_SAVE_STICKER_CYROTO + "/1"]);

            // The next start finds it unlocked, where it was left.
            board = StickerBoard(w, u);
            // Reopening from the start shows no new-sticker panel again. The sticker comes back
            // unlocked, at (120,-40).
            Assert.False(((GameObject)World.Get(board, "mNewStickerPanel")).activeSelf);
            World.RunUntil(() => StickerOn(board, 112).GetComponent<RectTransform>().anchoredPosition == new Vector2(120, -40), 600, "the saved place");
            Assert.True((bool)World.Get(StickerOn(board, 112), "mIsUnlocked"));
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void StickerLimits_TwoADayAndEightAWeek_CountersResetWithTheDayAndTheMonday()
        {
            using var w = new World();
            var board = StickerBoard(w, World.User("sticker-limits"));
            var unlock = (GameObject)World.Get(board, "mUnlockStickerPopup");
            var daily = (GameObject)World.Get(board, "mDailyLimitPopup");
            var weekly = (GameObject)World.Get(board, "mWeeklyLimitPopup");
            // With weekStarted at 1, a Monday run does not start a new week and reset the count
            // mid-test.
            PlayerPrefs.SetInt("weekStarted", 1); // this week's count has already started

            // Each chosen sticker is earned by a lesson (its reward counts it); the third of a day is refused.
            foreach (var id in new[] { 111, 112 })
            {
                // Each loop does what a finished lesson's reward does: save the choice, then
                // unlock, so the daily counter counts it.
                board.OnUserChooseSticker(id, null);
                Assert.True(unlock.activeSelf);
                board.CloseChooseStickerPopup();
                LocalStickerProfile.Instance.SaveChooseSticker(id);
                LocalStickerProfile.Instance.DoUnlockSticker();
            }
            // A third choice on the same day opens the daily limit popup instead of the unlock
            // popup.
            board.OnUserChooseSticker(121, null);
            Assert.False(unlock.activeSelf);
            Assert.True(daily.activeSelf);
            board.HideAllLimitPopup();

            // Two yesterday do not count today.
            PlayerPrefs.SetInt("StickerCheckDay", DateTime.Now.AddDays(-1).DayOfYear);
            // Storing yesterday's day of year as the check day makes the next choice reset the
            // daily counter to 0 and allow it.
            board.OnUserChooseSticker(121, null);
            Assert.True(unlock.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("numOfUnlockSticker"));
            board.CloseChooseStickerPopup();

            // Eight this week are refused until the week's first choice on a Monday, which starts a
            // new week once; any other day clears the mark so the next Monday starts one again.
            PlayerPrefs.SetInt("WeeklyStickerCount", 8);
            // The result depends on the run day, so both outcomes are asserted. On a Monday with
            // weekStarted 0 the choice starts a new week, is allowed and sets weekStarted to 1. On
            // other days the weekly popup shows and weekStarted is cleared to 0.
            PlayerPrefs.SetInt("weekStarted", DateTime.Now.DayOfWeek == DayOfWeek.Monday ? 0 : 1);
            board.OnUserChooseSticker(121, null);
            Assert.Equal(DateTime.Now.DayOfWeek == DayOfWeek.Monday, unlock.activeSelf);
            Assert.Equal(DateTime.Now.DayOfWeek != DayOfWeek.Monday, weekly.activeSelf);
            Assert.Equal(DateTime.Now.DayOfWeek == DayOfWeek.Monday ? 1 : 0, PlayerPrefs.GetInt("weekStarted"));
        }

        [Fact]
        public void HolidayBoard_ADraggedStickerIsSavedOnBack_AndFoundAgain_UntouchedOnesStillPulse()
        {
            using var w = new World();
            var u = World.User("holiday-board-kid");
            Categories(w, u).ShowStickerMenu();
            // Open reopens the holiday board and waits until it is active. The frames then let the
            // stickers reach their places.
            Tet2024DetailPanel Open()
            {
                World.Find<StickerPanelController>().OnClickHoliday2025();
                World.Reach("Class_StickerTopicDetail");
                var found = World.Find<Tet2024DetailPanel>();
                World.RunUntil(() => found.gameObject.activeInHierarchy, 600, "the holiday board");
                World.Frames(30); // the stickers take their places after 0.2 s
                return found;
            }
            var board = Open();
            // items is the board's private sticker list. Item 1 is dragged and item 0 is left
            // untouched, for comparison.
            var sticker = ((List<Tet2024StickerItem>)World.Get(board, "items"))[1];
            sticker.OnPointerDown(Drag(0, 0));
            sticker.OnDrag(Drag(120, -40));
            sticker.OnPointerUp(Drag(0, 0));
            // The dropped position is recorded, not computed, because the starting place comes
            // from the board's layout.
            var placed = sticker.GetComponent<RectTransform>().anchoredPosition;
            board.OnClickBack();
            World.Reach("Class_Categories");
            // Going back saves the positions in the user's server settings under the holiday key
            // plus "/1".
            Assert.True(u.Settings.ContainsKey(Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025 + "/1"));

            var items = (List<Tet2024StickerItem>)World.Get(Open(), "items");
            Assert.Equal(placed, items[1].GetComponent<RectTransform>().anchoredPosition);
            Assert.False(items[1].PlayScaleAnimOnStart); // touched once: it no longer pulses
            Assert.True(items[0].PlayScaleAnimOnStart);
            Assert.Empty(w.Faults);
        }

        // ---- Tet envelopes ----------------------------------------------------------------------

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TetEnvelopes_AFreeUserStopsAtTheVipGate_AVipUserOpensTheDaysEnvelope(bool vip)
        {
            // These private statics hold the event's state once per process, so they are reset to
            // read it again for this user.
            using var w = new World();
            // A fresh start of the app: the event's state is read once per process.
            foreach (var f in new[] { "mIsInitDone", "mIsEventAvalable", "localProfile" })
                typeof(Tet2024EventManager).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, f == "localProfile" ? null : (object)false);
            var u = World.User(vip ? "tet-vip-kid" : "tet-free-kid");
            if (vip) World.Server.State.SetVipDays(u.Id, 30);
            Home(w, u);
            var popup = Live<TetEventPopupMenu>();
            // Only the VIP user gets an active event and the popup. The free user's test ends
            // here.
            Assert.Equal(vip, Tet2024EventManager.MIsEventAvalable);
            Assert.Equal(vip, popup != null);
            if (!vip) return;

            popup.OnOpenLixi();
            World.Reach("HolidayIxtaNix");
            var envelopes = World.Find<Tet2024ListLixiMenu>();
            var second = ((Transform[])World.Get(envelopes, "objects"))[1].GetComponent<Button>();
            // Envelopes can be clicked only after the shuffle makes them interactable.
            World.RunUntil(() => second.interactable, 600, "the envelopes' shuffle");
            envelopes.OnClickSticker(1);
            // One opening adds exactly one id, within the regular range 0 to 17, and leaves no
            // opens for the day.
            var got = Tet2024EventManager.LocalProfile.dataEvent.Single();
            Assert.InRange(got, 0, 17);
            Assert.Equal(0, Tet2024EventManager.GetAvailableOpen());
            World.RunUntil(() => ((GameObject)World.Get(envelopes, "stickerGroup")).activeSelf, 600, "the envelope's opening");
            Assert.Empty(w.Faults);

            envelopes.OnClickBack();
            World.Reach("HomeIxtaNix");
            World.Frames(5);
            // After returning home, the profile still holds the same single id.
            Assert.Equal(new[] { got }, Tet2024EventManager.LocalProfile.dataEvent); // the server keeps it
            Assert.Equal(0, Tet2024EventManager.GetAvailableOpen());
        }

        static void TetProfile(params int[] owned)
        {
            // The private InitProfile runs first, then LocalProfile is replaced with the given
            // owned ids, three stickers and day 1.
            typeof(Tet2024EventManager).GetMethod("InitProfile", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Tet2024EventManager.LocalProfile = new TetEvent2024 { dataEvent = owned.ToList(), totalEventSticker = 3, numberEventDay = 1 };
        }

        [Fact]
        public void EnvelopeDraw_Rules_OnlyUnownedIds_SpecialIsSeparate_CompleteAtNineteen()
        {
            using var w = new World(); // each draw is sent to the server
            // Both singletons are cleared and fresh components added, so each draw is sent through
            // this world's APIRequest.
            APIRequest.instance = null;
            DataManager.Instance = null;
            w.Add<DataManager>();
            w.Add<APIRequest>();
            // Told counts server log entries for the save route; every successful draw adds one.
            int Told() { lock (World.Server.State.Lock) return World.Server.State.Logs.Count(l => l.Route.EndsWith("saveStickerEventTetCyroTo2025")); }
            int told = Told();
            // Owning 0 to 16 leaves 17 as the only regular id.
            TetProfile(Enumerable.Range(0, 17).ToArray());
            Tet2024EventManager.LocalProfile.totalEventSticker = 0;
            Assert.Equal(17, Tet2024EventManager.OpenLixi());         // the only regular id left
            // totalEventSticker was set to 0 before the draw, so the available opens stay at 0
            // rather than going negative.
            Assert.Equal(0, Tet2024EventManager.GetAvailableOpen());  // never below zero
            Assert.False(Tet2024EventManager.IsUnlockedAll());         // 18 regular, no special yet
            // A given id such as 99 is the special sticker. Together with the 18 regular ids it
            // makes 19, completing the set.
            Assert.Equal(99, Tet2024EventManager.OpenLixi(99));
            Assert.True(Tet2024EventManager.IsUnlockedAll());
            // Once everything is owned, a draw returns -1.
            Assert.Equal(-1, Tet2024EventManager.OpenLixi());

            var seen = new HashSet<int>();
            // With 0 to 14 owned, each of 40 draws must land in 15 to 17, and all three ids must
            // appear.
            for (int round = 0; round < 40; round++)
            {
                TetProfile(Enumerable.Range(0, 15).ToArray());
                int id = Tet2024EventManager.OpenLixi();
                Assert.InRange(id, 15, 17);
                seen.Add(id);
            }
            Assert.Equal(new HashSet<int> { 15, 16, 17 }, seen);
            // 42 sends are expected: 17, 99 and the 40 round draws. So the draw that returned -1
            // sends nothing.
            World.RunUntil(() => Told() == told + 42, 600, "the draws told to the server");
        }
    }
}
