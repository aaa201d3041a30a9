using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace Tests.Stories
{
    // Stories, categories, stickers and the Tet envelopes, each through its screen's component on the
    // engine stand-in's loop, signed in against the stand-in server.
    public class StoriesTests
    {
        // The app's own sign-in: DataManager and APIRequest as the splash scene holds them, then the
        // username login, which stores the token and the profile's VIP days.
        static Server.ServerUser SignIn(World w, int vipDays = 0)
        {
            DataManager.Instance = null;
            APIRequest.instance = null;
            UsingFirebaseAnalytic.instance = null;
            UsingFirebaseAuth.instance = null;
            SoundManager.instance = null;
            FullScreen.instance = null;
            typeof(AppConfig).GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var (api, _) = w.Splash(); // the splash scene's managers
            api.dataConfig = new DataConfig { data = new NodeDataConfig { configs = new List<NodeConfig>(), current_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            World.Set(Go("Main Camera", true, typeof(Camera)).AddComponent<FullScreen>(), "skipScalingOnStart", true);
            var name = "kid" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var u = World.Server.State.CreateUser(name, "secret1");
            if (vipDays > 0) World.Server.State.SetVipDays(u.Id, vipDays);
            World.Frames();
            int status = -1;
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword(name, "secret1", (s, m, n, e) => status = s));
            World.RunUntil(() => status >= 0, 600, "the sign-in");
            Assert.Equal(1, status);
            return u;
        }

        static void Run(IEnumerator job, string what)
        {
            bool? ok = null;
            APIRequest.instance.StartCoroutine(Wrap(job, () => ok = true));
            World.RunUntil(() => ok.HasValue, 600, what);
        }

        static IEnumerator Wrap(IEnumerator job, Action done) { yield return job; done(); }

        // A prefab as the project holds it: active itself, but never live (its holder is inactive).
        static GameObject Prefab(string name, params Type[] components)
        {
            var holder = Go("Prefabs", false);
            var go = Go(name, true, components);
            go.transform.SetParent(holder.transform);
            return go;
        }

        static GameObject Go(string name, bool active = true, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.SetActive(active);
            return go;
        }

        // ---- Stories ----------------------------------------------------------------------------

        [Fact]
        public void StoryList_PagesWhatTheServerHolds_SixteenAPage()
        {
            using var w = new World();
            var u = SignIn(w);
            bool? listed = null;
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2(1, u.ProfileId.ToString(), ok => listed = ok));
            World.RunUntil(() => listed.HasValue, 600, "the category list");
            Assert.True(listed);
            int storyIndex = APIRequest.instance.dataCategories.data.FindIndex(c => c.categoryType == (int)Category_Type.STORY);

            var cell = Go("StoryCell", false, typeof(RectTransform), typeof(ProceduralImage), typeof(Button), typeof(StoryItem));
            foreach (var f in new[] { "vipIndicator", "finishedIndicator" })
            {
                var badge = Go(f);
                badge.transform.SetParent(cell.transform);
                World.Set(cell.GetComponent<StoryItem>(), f, badge);
            }
            var levelButton = Prefab("Level", typeof(RectTransform), typeof(Button), typeof(LevelButton), typeof(OnOffButtons));
            Go("Text", true, typeof(TextMeshProUGUI)).transform.SetParent(levelButton.transform);

            var screen = Go("StoryList", false, typeof(RectTransform));
            var list = screen.AddComponent<StoryListManger>();
            var levels = Go("Levels", true, typeof(RectTransform), typeof(OnOffButtonsGroup));
            var grid = Go("Grid", true, typeof(RectTransform));
            World.Set(list, "levelButtonsParent", levels.transform);
            World.Set(list, "levelButtonPrefab", levelButton);
            World.Set(list, "storyGridLayout", grid);
            World.Set(list, "storyPrefab", cell);
            list.btnNext = Go("Next");
            list.btnPrevious = Go("Previous");
            list.storyDetailPanel = Go("Detail", false);
            screen.SetActive(true);

            list.InitItem((int)Category_Type.STORY, storyIndex);
            var cells = grid.GetComponentsInChildren<StoryItem>(true);
            World.RunUntil(() => cells.Count(c => c.gameObject.activeSelf) == 16, 300, "the first page");
            Assert.Equal(Enumerable.Range(901, 16), cells.Where(c => c.gameObject.activeSelf).Select(c => c.idStory));
            Assert.True(list.btnNext.activeSelf);
            Assert.False(list.btnPrevious.activeSelf);
            var blank = cells[0].GetComponent<ProceduralImage>().sprite;
            World.RunUntil(() => cells.All(c => c.GetComponent<ProceduralImage>().sprite != blank), 600, "the thumbnails");
            Assert.True(File.Exists(Application.persistentDataPath + "/img/par901.png"));

            list.OnClickNext(true);
            var second = cells.Where(c => c.gameObject.activeSelf).ToList();
            Assert.Equal(new[] { 917, 918 }, second.Select(c => c.idStory));
            Assert.False(list.btnNext.activeSelf);
            Assert.True(list.btnPrevious.activeSelf);
            // Story 918 is a VIP story and this user is free: its cell wears the VIP badge.
            Assert.True(((GameObject)World.Get(second[1], "vipIndicator")).activeSelf);
            Assert.False(((GameObject)World.Get(second[0], "vipIndicator")).activeSelf);
        }

        // A story bundle as the server ships it: a folder with the config, page images, narration
        // and word timings; the "StoryGameCtrl" prefab comes through the bundle's asset hook.
        static string StoryBundle(string dir, params string[] texts)
        {
            Directory.CreateDirectory(dir);
            var png = new Texture2D(4, 4).EncodeToPNG();
            var wav = new byte[44 + 8000];
            System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0); System.Text.Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
            BitConverter.GetBytes(16).CopyTo(wav, 16); BitConverter.GetBytes((short)1).CopyTo(wav, 20); BitConverter.GetBytes((short)1).CopyTo(wav, 22);
            BitConverter.GetBytes(8000).CopyTo(wav, 24); BitConverter.GetBytes((short)16).CopyTo(wav, 34);
            System.Text.Encoding.ASCII.GetBytes("data").CopyTo(wav, 36); BitConverter.GetBytes(8000).CopyTo(wav, 40);
            var pages = new List<object>();
            for (int i = 0; i < texts.Length; i++)
            {
                File.WriteAllBytes(Path.Combine(dir, $"p{i}.png"), png);
                File.WriteAllBytes(Path.Combine(dir, $"p{i}.wav"), wav);
                File.WriteAllText(Path.Combine(dir, $"f{i}.json"), "{\"FocusTimeConfig\":[0]}");
                pages.Add(new { PageIndex = i, BackPageImagePath = $"p{i}.png", FrontPageAudioPath = $"p{i}.wav", FrontPageText = texts[i], FocusConfigPath = $"f{i}.json" });
            }
            File.WriteAllBytes(Path.Combine(dir, "end.png"), png);
            File.WriteAllText(Path.Combine(dir, "StoryGameConfig.json"), Newtonsoft.Json.JsonConvert.SerializeObject(new { GameID = 7, StoryName = "Tom", Author = "Ann", EndpageImage = "end.png", mListPage = pages }));
            return dir;
        }

        static T Part<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static StoryGame.StoryCtrl StoryPrefab()
        {
            var page = Prefab("Page", typeof(RectTransform), typeof(Canvas)).AddComponent<StoryGame.StoryPageCtrl>();
            var focus = page.gameObject.AddComponent<StoryGame.TextFocusCtrl>();
            page.mFrontPage = Part<Image>(page, "Front").gameObject;
            focus.mTextObj = Part<TextMeshProUGUI>(page.mFrontPage.transform, "TextStory");
            page.mBackPage = Part<Image>(page, "Back").gameObject;
            Part<Image>(page.mBackPage.transform, "Image");
            page.mReadingPartObjs = Part<RectTransform>(page, "Reading").gameObject;
            page.mRecordBtn = Part<RecordButtonCtrl>(page.mReadingPartObjs.transform, "Record");
            page.mRecordBtn.Voice = Part<RectTransform>(page.mRecordBtn, "Voice").gameObject;
            for (int i = 0; i < 3; i++) Part<ProceduralImage>(page.mRecordBtn.Voice.transform, "Ring" + i);
            page.mRecordBtn.mImageProcess = Part<ProceduralImage>(page.mRecordBtn, "Fill").gameObject;
            page.mRecordBtn.mBtn = Part<Button>(page.mRecordBtn, "Btn").gameObject;
            page.mRecordBtn.mBtn.AddComponent<Image>();
            page.mPageNumberTxt = Part<TextMeshProUGUI>(page, "Number");
            page.mCoverpageUI = Part<RectTransform>(page, "Cover").gameObject;
            page.mStoryName = Part<TextMeshProUGUI>(page.mCoverpageUI.transform, "Name");
            page.mAuthor = Part<TextMeshProUGUI>(page.mCoverpageUI.transform, "Author");
            page.ParticleStarPrefab = Prefab("Stars", typeof(RectTransform), typeof(starFxController));
            page.mStransitionDuration = 0.5f;
            page.mRetryAudio = AudioClip.Create("retry", 8000, 1, 8000, false);

            var story = Prefab("StoryGameCtrl", typeof(RectTransform)).AddComponent<StoryGame.StoryCtrl>();
            story.mPagePref = page.gameObject;
            story.mListPagesObj = Part<RectTransform>(story, "Pages").gameObject;
            var end = Part<EndPageCtrl>(story, "End");
            end.mEndPageImage = Part<Image>(end, "Image").gameObject;
            end.gameObject.SetActive(false);
            story.mEndPage = end.gameObject;
            story.mAudioPlayer = story.gameObject.AddComponent<AudioSource>();
            story.mSmartTeacher = Part<LorrorixSmartTeacherCtrl>(story, "Teacher");
            story.mIsRequireReading = true;
            return story;
        }

        [Fact]
        public void Storybook_PagesTurnAsTheyAreRead_EachReadingIsScoredByTheServer_TheEndGetsTheAverage()
        {
            using var w = new World();
            SignIn(w);
            Microphone.Present = true;
            var folder = StoryBundle(Path.Combine(w.DataFolder, "story"), "Tom and Ann", "Tom has a red hat", "Ann has a cat");
            var prefab = StoryPrefab();
            AssetBundle.AssetBuilder = (b, name, type) => name == "StoryGameCtrl" ? prefab.gameObject : null;
            try
            {
                // As StatusManagerWhilePlayingGame.LoadStoryLvl3Game joins a story step.
                var bundle = AssetBundle.LoadFromFile(folder);
                var story = UnityEngine.Object.Instantiate(bundle.LoadAsset<GameObject>("StoryGameCtrl"), Go("Game", true, typeof(RectTransform)).transform);
                story.SetActive(false);
                var ctrl = story.GetComponent<StoryGame.StoryCtrl>();
                ctrl.AssignBundle(bundle);
                ctrl.SetGameID(7);
                var scores = new List<(int page, int score)>();
                int final = -1, ended = -1;
                ctrl.RegisterUpPointHandler((id, turn, text, score, time, type, rate) => scores.Add((turn, score)));
                ctrl.RegisterUpFinalPointHandler((id, score, time, type, rate) => final = score);
                ctrl.RegisterEndgame(id => ended = id);
                World.Server.State.NextVoiceScore = 0.9f;
                story.SetActive(true);
                World.Frames();

                var pages = ctrl.mListPagesObj.GetComponentsInChildren<StoryGame.StoryPageCtrl>(true);
                Assert.Equal(4, pages.Length); // the blank back, the cover and two reading pages
                var text = pages[2].mFrontPage.GetComponentInChildren<TextMeshProUGUI>(true);
                World.RunUntil(() => text.text.Contains("<color"), 900, "the narration's highlight");
                Assert.StartsWith("<color=#13c6f8>Tom</color> has", text.text);
                World.RunUntil(() => scores.Count == 1, 900, "the first page's score");
                Assert.Equal((2, 90), scores[0]);
                World.Server.State.NextVoiceScore = 0.6f;
                World.RunUntil(() => ended == 7, 1500, "the story's end");
                Assert.Equal(new[] { (2, 90), (3, 60) }, scores);
                Assert.Equal(75, final);
                Assert.True(ctrl.mEndPage.activeSelf);
            }
            finally { AssetBundle.AssetBuilder = null; }
        }

        [Fact]
        public void Storybook_ALowReadingGetsOneRetry_TheRetrysScoreIsThePagesOnly()
        {
            using var w = new World();
            SignIn(w);
            Microphone.Present = true;
            var folder = StoryBundle(Path.Combine(w.DataFolder, "story"), "Tom and Ann", "Tom has a red hat");
            var prefab = StoryPrefab();
            AssetBundle.AssetBuilder = (b, name, type) => name == "StoryGameCtrl" ? prefab.gameObject : null;
            try
            {
                var ctrl = UnityEngine.Object.Instantiate(prefab.gameObject, Go("Game", true, typeof(RectTransform)).transform).GetComponent<StoryGame.StoryCtrl>();
                ctrl.AssignBundle(AssetBundle.LoadFromFile(folder));
                var scores = new List<int>();
                int final = -1;
                ctrl.RegisterUpPointHandler((id, turn, text, score, time, type, rate) => scores.Add(score));
                ctrl.RegisterUpFinalPointHandler((id, score, time, type, rate) => final = score);
                int asked = World.Server.State.Points.Count(p => p.Kind == "voice");
                World.Server.State.NextVoiceScore = 0.3f;
                World.RunUntil(() => World.Server.State.Points.Count(p => p.Kind == "voice") == asked + 1, 900, "the first reading");
                World.Server.State.NextVoiceScore = 0.2f; // the retry is low too: the page ends with it
                World.RunUntil(() => final >= 0, 1500, "the story's end");
                Assert.Equal(asked + 2, World.Server.State.Points.Count(p => p.Kind == "voice"));
                Assert.Equal(new[] { 20 }, scores);
                Assert.Equal(20, final);
            }
            finally { AssetBundle.AssetBuilder = null; }
        }

        // ---- Categories -------------------------------------------------------------------------

        // The categories screen as its scene holds it (inactive until the test has set it up).
        static CategoriesManager CategoriesScreen(out GameObject canvas)
        {
            CategoriesManager.openDirectly = Open_Category.NONE;
            var root = Go("Categories", false, typeof(RectTransform));
            var screen = root.AddComponent<CategoriesManager>();
            canvas = Go("Canvas2", true, typeof(RectTransform));
            World.Set(screen, "newDayCategoriesPrefab", Go("NewDay", false, typeof(RectTransform), typeof(IxtaNix.NewDayCategoriesPanel)));
            World.Set(screen, "OutOfNumberGamePrefab", Go("OutOfPlays", false, typeof(RectTransform)));
            World.Set(screen, "canvas2", canvas);
            World.Set(screen, "_vertical", Go("Layout", true, typeof(RectTransform), typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>());
            World.Set(screen, "_bottomFakePC", Go("BottomPC"));
            return screen;
        }

        [Fact]
        public void SongList_OpensFromTheServersVideoCategory_TabsSwitchTheList_ASongStartsAVideo()
        {
            using var w = new World();
            SignIn(w);
            var screen = CategoriesScreen(out _);
            var songs = Part<RectTransform>(screen, "Songs").gameObject.AddComponent<SongPanelController>();
            songs.gameObject.SetActive(false);
            var cell = Prefab("Song", typeof(RectTransform), typeof(ProceduralImage)).AddComponent<Class_CategorySongItem>();
            World.Set(cell, "nameSong", Part<TextMeshProUGUI>(cell, "Name"));
            var grid = Part<RectTransform>(songs, "Grid");
            var tabs = Part<RectTransform>(songs, "Tabs");
            World.Set(songs, "songGridLayout", grid.transform);
            World.Set(songs, "songPrefab", cell.gameObject);
            World.Set(songs, "tabParent", tabs.gameObject);
            World.Set(songs, "_rectContent", grid);
            World.Set(songs, "tab", Enumerable.Range(0, 2).Select(i => World.Set(Part<ProceduralImage>(tabs, "Tab" + i).gameObject.AddComponent<Class_StoryLevelButton>(), "currentIndex", i)).ToList());
            World.Set(screen, "songController", songs);
            CategoriesManager.openDirectly = Open_Category.VIDEO;
            screen.gameObject.SetActive(true);

            World.RunUntil(() => songs.gameObject.activeSelf, 600, "the song panel");
            World.Frames(2);
            string[] Shown() => grid.GetComponentsInChildren<Class_CategorySongItem>().Select(c => c.GetComponentInChildren<TMP_Text>().text).ToArray();
            Assert.Equal(new[] { "Hello Song", "ABC Song" }, Shown());
            Assert.True(tabs.gameObject.activeSelf); // the second group has songs too
            Assert.Equal(0f, tabs.GetChild(0).GetComponent<ProceduralImage>().color.a);

            tabs.GetChild(1).GetComponent<Class_StoryLevelButton>().OnClickCurrent();
            World.Frames(2);
            Assert.Equal(new[] { "Colors Chant" }, Shown()); // the pooled cell shows its new song

            DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.NONE;
            grid.GetComponentInChildren<Class_CategorySongItem>().OnClickASong();
            Assert.Equal(TYPE_CATEGORY_GAME_ON.VIDEO, DataManager.Instance.jalnenixState.typeCategoryGameOn);
        }

        [Fact]
        public void CategoryCounter_FreeUserGetsTheNewDayPlays_EachPlayTakesOne_AtZeroTheGameIsRefused()
        {
            using var w = new World();
            SignIn(w);
            var screen = CategoriesScreen(out var canvas);
            screen.gameObject.SetActive(true);
            World.Frames(3);

            // A first visit is a new day: its popup grants the day's three plays.
            Assert.Equal(1, canvas.transform.childCount);
            canvas.transform.GetChild(0).gameObject.SetActive(true);
            World.Frames(2);
            Assert.Equal("3/20", CategoriesData.GetCategoryNumberString());

            for (int left = 3; left > 0; left--)
            {
                DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.NONE;
                screen.LoadGameData(5);
                Assert.Equal(TYPE_CATEGORY_GAME_ON.GAME, DataManager.Instance.jalnenixState.typeCategoryGameOn);
                CategoriesData.MinusNumGameCategory(); // the game screen takes the play once the game shows
                Assert.Equal($"{left - 1}/20", CategoriesData.GetCategoryNumberString());
            }

            // At zero the game does not start: the out-of-plays popup shows, and the count stays 0.
            DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.NONE;
            screen.LoadGameData(5);
            Assert.Equal(TYPE_CATEGORY_GAME_ON.NONE, DataManager.Instance.jalnenixState.typeCategoryGameOn);
            Assert.Equal(2, canvas.transform.childCount);
            CategoriesData.MinusNumGameCategory();
            Assert.Equal("0/20", CategoriesData.GetCategoryNumberString());
        }

        [Fact]
        public void CategoryExercise_AStoryStepPlaysInTheGameScene_TakesAPlay_IsRated_AndItsPointGoesToTheServer()
        {
            using var w = new World();
            SignIn(w);
            Microphone.Present = true;
            // What LoadCategoryItem leaves behind: the exercise's info and its downloaded pack.
            const int id = 7001;
            StoryBundle(LocalPathUtils.GetCategoryDetailItemData(id.ToString()), "Tom and Ann", "Tom has a red hat");
            APIRequest.instance.dicData[id.ToString()] = new global::Data { id = id, platform_code = ((int)eGamePlatform.G_PLATFORM_STORY_LVL3) + ".1", pack_file_window = "story.zip" };
            APIRequest.instance.CategoryExerciseID = id;
            DataManager.Instance.jalnenixState.typeCategoryGameOn = TYPE_CATEGORY_GAME_ON.GAME;
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 2);

            CategoryDetailController game = null;
            CategoriesRatingController rating = null;
            StoryGame.StoryCtrl prefab = null;
            AssetBundle.AssetBuilder = (b, name, type) => name == "StoryGameCtrl" ? prefab.gameObject : null;
            Engine.SceneBuilder = scene =>
            {
                World.Set(Go("Main Camera", true, typeof(Camera)).AddComponent<FullScreen>(), "skipScalingOnStart", true);
                if (scene == IxtaNix.DEFINE.SCENE_CATEGORY_GAME)
                {
                    prefab = StoryPrefab();
                    var root = Go("Game", false, typeof(RectTransform));
                    game = root.AddComponent<CategoryDetailController>();
                    game.gameRoot = Part<RectTransform>(game, "GameRoot");
                    game.buttonPause = Part<Image>(game, "Pause").gameObject;
                    game.buttonPause.AddComponent<Button>();
                    game.mCheatNextBtn = Go("Cheat");
                    game.mDefaultCamera = Go("DefaultCamera");
                    game.videoTexture = new RenderTexture(4, 4, 0);
                    game.loadingPanelController = Go("Loading", false).AddComponent<LoadingPanelController>();
                    root.SetActive(true);
                }
                else if (scene == IxtaNix.DEFINE.SCENE_CATEGORY_RATING)
                {
                    var root = Go("Rating", false, typeof(RectTransform));
                    rating = root.AddComponent<CategoriesRatingController>();
                    World.Set(rating, "AnimationStar", Go("Stars", true, typeof(starFxController)));
                    World.Set(rating, "Character", Go("Character"));
                    World.Set(rating, "textGoodJob", Go("GoodJob", true, typeof(RectTransform), typeof(Text)).GetComponent<Text>());
                    World.Set(rating, "PointSinhPhaoHoaGiay", Go("ConfettiPoint").transform);
                    World.Set(rating, "PhaoHoaGiayPrefab", Prefab("Confetti"));
                    root.SetActive(true);
                }
            };
            try
            {
                IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORY_GAME);
                World.RunUntil(() => game != null, 10, "the game scene");
                World.Frames();
                game._StartInstantiateGames = true; // the loading panel's word once the pack is there
                World.Frames();
                Assert.Equal("1/20", CategoriesData.GetCategoryNumberString()); // the game shows: one play taken

                World.Server.State.NextVoiceScore = 0.5f;
                World.RunUntil(() => rating != null, 1500, "the rating scene");
                Assert.Equal(3, DataManager.Instance.jalnenixKeyInt.numberStar);
                // The server outlives each test, so a late upload of an earlier test may land too: wait for this step's.
                bool Mine(Server.ServerRecord p) => p.Kind == "category" && p.Fields.TryGetValue("stepid", out var s) && s == id.ToString();
                World.RunUntil(() => World.Server.State.Points.Any(Mine), 300, "the point's upload");
                var sent = World.Server.State.Points.Last(Mine).Fields;
                Assert.Equal("50", sent["point"]); // the story's one reading page
                Assert.Equal("Excellent!", ((Text)World.Get(rating, "textGoodJob")).text);
            }
            finally { AssetBundle.AssetBuilder = null; }
        }

        [Theory]
        [InlineData(30, 1)]
        [InlineData(31, 2)]
        [InlineData(79, 2)]
        [InlineData(80, 3)]
        public void CategoryRating_StarThresholds(float point, int stars)
        {
            using var w = new World(online: false);
            DataManager.Instance = null;
            var dm = w.Add<DataManager>();
            dm.jalnenixKeyInt = new JalnenixKeyInt();
            var game = Go("Game", false).AddComponent<CategoryDetailController>();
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
            CategoriesData.GetPointNewDay();
            Assert.Equal("20/20", CategoriesData.GetCategoryNumberString());
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 5);
            CategoriesData.GetPointCompleteLesson();
            Assert.Equal("7/20", CategoriesData.GetCategoryNumberString());

            // A new day is any day other than the stored one; seeing it clears the lesson reward.
            CategoriesData.SetCompleteLessonValue(true);
            PlayerPrefs.SetString(DataInfo.KEY_TIME_LOGIN_CATEGORY, DateTime.Today.AddDays(-1).ToString(CategoriesData.FormatDay));
            Assert.True(CategoriesData.IsOpenCategoryNewDay());
            Assert.False(CategoriesData.CanShowLessonCompletePopup());
            CategoriesData.SetNewDayValue();
            Assert.False(CategoriesData.IsOpenCategoryNewDay());

            // A VIP class plays without counting and is granted nothing.
            dm.jalnenixKeyProfile.vipDayClass = 30;
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, 0);
            Assert.True(CategoriesData.CanPlayGame());
            CategoriesData.GetPointNewDay();
            Assert.Equal("0/20", CategoriesData.GetCategoryNumberString());
            Assert.False(CategoriesData.IsOpenCategoryNewDay());
        }

        // ---- Stickers ---------------------------------------------------------------------------

        static StickerDetailController Board(World w, DataListStickerTopic topic)
        {
            if (UnityEngine.Object.FindObjectOfType<Canvas>() == null) Go("Canvas", true, typeof(RectTransform), typeof(Canvas));
            var item = Prefab("StickerItem", typeof(RectTransform), typeof(Image), typeof(AudioSource), typeof(ItemSticker));
            var pic = Prefab("StickerPic", typeof(RectTransform), typeof(Image), typeof(StickerImgCtrl));
            var root = Go("Board", false, typeof(RectTransform), typeof(Image));
            var board = root.AddComponent<StickerDetailController>();
            World.Set(board, "ListItemStickerParent", Go("Stickers", true, typeof(RectTransform)));
            World.Set(board, "StickerItemPrefab", item);
            World.Set(board, "mImgStickPref", pic);
            World.Set(board, "mTopicNameTxt", Go("Name", true, typeof(RectTransform), typeof(TextMeshProUGUI)));
            World.Set(board, "mConfestiVFX", Go("Confetti", true, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            foreach (var f in new[] { "mListStickerContent", "mstickerListView", "mUnlockStickerPopup", "mDailyLimitPopup", "mWeeklyLimitPopup", "mNewStickerPanel", "mLockPanel", "mListShadowStickers", "mlockBg", "loadingObject" })
                World.Set(board, f, Go(f, true, typeof(RectTransform)));
            World.Set(board, "mNewStickerImg", Go("NewSticker", true, typeof(RectTransform), typeof(Image), typeof(UnpinedStickerCtrl)));
            StickerDetailController.SetDetailCurrentTopic(topic, true);
            root.SetActive(true);
            World.Frames(2);
            return board;
        }

        static DataListStickerTopic FirstTopic()
        {
            Run(APIRequest.instance.ApiGetStickerTopic(_ => { }), "the sticker topics");
            return APIRequest.instance.dataListStickerTopic[0];
        }

        static ItemSticker StickerOn(StickerDetailController board, int id) =>
            ((GameObject)World.Get(board, "ListItemStickerParent")).GetComponentsInChildren<ItemSticker>(true).First(s => s.id == id);

        [Fact]
        public void StickerBoard_APlacedStickerIsSavedAndFoundAgainOnTheNextOpening()
        {
            using var w = new World();
            SignIn(w);
            var topic = FirstTopic();
            LocalStickerProfile.Instance = (LocalStickerProfile)Activator.CreateInstance(typeof(LocalStickerProfile), true);
            LocalStickerProfile.Instance.mListUnlockedSticker.AddRange(topic.stickers.Select(s => s.id));

            var board = Board(w, topic);
            var sticker = StickerOn(board, topic.stickers[0].id);
            World.Frames(5);
            sticker.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(120, -40) });
            var placed = sticker.GetComponent<RectTransform>().anchoredPosition;
            Assert.NotEqual(Vector2.zero, placed);
            board.OnClickBack();
            World.RunUntil(() => World.Server.State.Users.Any(x => x.Settings.Keys.Any(k => k.StartsWith(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO))), 600, "the save");
            UnityEngine.Object.Destroy(board.gameObject);
            World.Frames();

            var again = Board(w, topic);
            var same = StickerOn(again, topic.stickers[0].id);
            World.RunUntil(() => same.GetComponent<RectTransform>().anchoredPosition == placed, 600, "the saved place");
            Assert.Equal(Vector2.zero, StickerOn(again, topic.stickers[1].id).GetComponent<RectTransform>().anchoredPosition);
        }

        [Fact]
        public void StickerBoard_TheThirdStickerOfADayIsRefused()
        {
            using var w = new World();
            SignIn(w);
            var topic = FirstTopic();
            LocalStickerProfile.Instance = (LocalStickerProfile)Activator.CreateInstance(typeof(LocalStickerProfile), true);
            PlayerPrefs.SetInt("weekStarted", 1); // this week's count has already started
            var board = Board(w, topic);
            var unlock = (GameObject)World.Get(board, "mUnlockStickerPopup");
            var daily = (GameObject)World.Get(board, "mDailyLimitPopup");

            for (int i = 0; i < 2; i++)
            {
                unlock.SetActive(false);
                board.OnUserChooseSticker(topic.stickers[i].id, null);
                Assert.True(unlock.activeSelf);
                Assert.False(daily.activeSelf);
                LocalStickerProfile.Instance.SaveChooseSticker(topic.stickers[i].id); // "do a lesson"
                LocalStickerProfile.Instance.DoUnlockSticker();                       // the lesson's reward
                Assert.Contains(topic.stickers[i].id, LocalStickerProfile.Instance.mListUnlockedSticker);
            }
            unlock.SetActive(false);
            board.OnUserChooseSticker(topic.stickers[2].id, null);
            Assert.False(unlock.activeSelf);
            Assert.True(daily.activeSelf);
        }

        [Fact]
        public void StickerLimits_DayAndWeekCountersReset()
        {
            using var w = new World();
            SignIn(w);
            var topic = FirstTopic();
            var board = Board(w, topic);
            var unlock = (GameObject)World.Get(board, "mUnlockStickerPopup");
            var weekly = (GameObject)World.Get(board, "mWeeklyLimitPopup");

            // Two yesterday do not count today.
            PlayerPrefs.SetInt("StickerCheckDay", DateTime.Now.AddDays(-1).DayOfYear);
            PlayerPrefs.SetInt("numOfUnlockSticker", 2);
            board.OnUserChooseSticker(topic.stickers[0].id, null);
            Assert.True(unlock.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("numOfUnlockSticker"));

            // Eight this week are refused until the week's first choice on a Monday, which starts a
            // new week once; any other day clears the mark so the next Monday starts one again.
            unlock.SetActive(false);
            PlayerPrefs.SetInt("WeeklyStickerCount", 8);
            PlayerPrefs.SetInt("weekStarted", DateTime.Now.DayOfWeek == DayOfWeek.Monday ? 0 : 1);
            board.OnUserChooseSticker(topic.stickers[0].id, null);
            if (DateTime.Now.DayOfWeek == DayOfWeek.Monday)
            {
                Assert.True(unlock.activeSelf);
                Assert.Equal(1, PlayerPrefs.GetInt("weekStarted"));
                Assert.Equal(0, PlayerPrefs.GetInt("WeeklyStickerCount"));
            }
            else
            {
                Assert.True(weekly.activeSelf);
                Assert.False(unlock.activeSelf);
                Assert.Equal(0, PlayerPrefs.GetInt("weekStarted"));
            }
        }

        // The sticker detail scene with its holiday board, as StickerPanelController.OnClickHoliday2025
        // opens it: StickerTypeController shows the board once the saved positions are back.
        static Tet2024DetailPanel HolidayBoard()
        {
            var root = Go("StickerDetail", false, typeof(RectTransform), typeof(Canvas));
            var type = root.AddComponent<StickerTypeController>();
            var board = Part<RectTransform>(type, "Holiday").gameObject.AddComponent<Tet2024DetailPanel>();
            board.gameObject.SetActive(false);
            var panel = Part<RectTransform>(board, "Panel");
            World.Set(board, "items", Enumerable.Range(0, 3).Select(i => World.Set(Part<Tet2024StickerItem>(panel, "Sticker" + i), "stickerId", i)).ToList());
            World.Set(board, "fxSource", board.gameObject.AddComponent<AudioSource>());
            World.Set(board, "fireworkObject", Go("Firework", true, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            World.Set(board, "_loading", Go("Loading", false));
            World.Set(board, "_loadingAround", Go("LoadingAround"));
            World.Set(type, "_objStickerDetails", Go("Regular", false));
            World.Set(type, "_objHolidayDetails", board.gameObject);
            World.Set(type, "tet2024DetailPanel", board);
            DataManager.Instance.ixtaNixConfig.isShowHolidaySticker = true;
            root.SetActive(true);
            World.RunUntil(() => board.gameObject.activeSelf, 600, "the holiday board");
            World.Frames(30); // the stickers take their places after 0.2 s
            return board;
        }

        [Fact]
        public void HolidayBoard_ADraggedStickerIsSavedOnBack_AndFoundAgainUntouchedOnesStillPulse()
        {
            using var w = new World();
            var u = SignIn(w);
            var board = HolidayBoard();
            var items = (List<Tet2024StickerItem>)World.Get(board, "items");
            var sticker = items[1];
            sticker.OnPointerDown(new PointerEventData(EventSystem.current));
            sticker.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(120, -40) });
            var placed = sticker.GetComponent<RectTransform>().anchoredPosition;
            board.OnClickBack();
            World.RunUntil(() => u.Settings.ContainsKey(Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025 + "/1"), 600, "the save");
            World.RunUntil(() => board == null, 600, "the way back to the categories");

            board = HolidayBoard();
            items = (List<Tet2024StickerItem>)World.Get(board, "items");
            Assert.Equal(placed, items[1].GetComponent<RectTransform>().anchoredPosition);
            Assert.False(items[1].PlayScaleAnimOnStart); // touched once: it no longer pulses
            Assert.True(items[0].PlayScaleAnimOnStart);
        }

        // ---- Tet envelopes ----------------------------------------------------------------------

        static void TetProfile(params int[] owned)
        {
            typeof(Tet2024EventManager).GetMethod("InitProfile", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Tet2024EventManager.LocalProfile = new TetEvent2024 { dataEvent = owned.ToList(), totalEventSticker = 3, numberEventDay = 1 };
        }

        [Fact]
        public void Envelope_GivesAStickerNotYetOwned_AndTellsTheServer()
        {
            using var w = new World();
            SignIn(w, vipDays: 30);
            var owned = Enumerable.Range(0, 18).Where(i => i != 4 && i != 9).Append(99).ToArray();
            TetProfile(owned);

            var collection = Go("Collection", true, typeof(RectTransform)).AddComponent<Tet2024StickerListMenu>();
            World.Set(collection, "items", Enumerable.Range(0, 18).Select(i =>
            {
                var item = World.Child<Tet2024StickerCtrl>(collection, "Sticker" + i);
                item.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
                return World.Set(item, "stickerId", i);
            }).ToList());
            var envelopes = Enumerable.Range(0, 3).Select(i => Go("Envelope" + i, true, typeof(RectTransform), typeof(Image), typeof(Button)).transform).ToArray();
            var root = Go("Lixi", false, typeof(RectTransform));
            var menu = root.AddComponent<Tet2024ListLixiMenu>();
            World.Set(menu, "stickerCollection", collection);
            World.Set(menu, "objects", envelopes);
            World.Set(menu, "_buttonGroup", Go("Buttons"));
            World.Set(menu, "fxSource", root.AddComponent<AudioSource>());
            World.Set(menu, "stickerGroup", Go("StickerGroup"));
            World.Set(menu, "btnContinue", Go("Continue"));
            World.Set(menu, "stickerImg", Go("StickerImg", true, typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            World.Set(menu, "smokeObject", Go("Smoke", true, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            World.Set(menu, "mOpenLixiPopup", Go("Popup", false, typeof(RectTransform), typeof(Tet2024OpenLixiPopup)).GetComponent<Tet2024OpenLixiPopup>());
            root.SetActive(true);
            World.Frames();
            int logs = World.Server.State.Logs.Count;

            menu.OnClickSticker(1);
            var got = Tet2024EventManager.LocalProfile.dataEvent.Except(owned).ToList();
            Assert.Single(got);
            Assert.Contains(got[0], new[] { 4, 9 });
            Assert.Equal(2, Tet2024EventManager.LocalProfile.totalEventSticker);
            World.RunUntil(() => World.Server.State.Logs.Skip(logs).Any(l => l["stickerid"] == got[0].ToString()), 600, "the server's record");
        }

        [Fact]
        public void EnvelopeDraw_Rules_OnlyUnownedIds_SpecialIsSeparate_CompleteAtNineteen()
        {
            using var w = new World(online: false);
            APIRequest.instance = null;
            DataManager.Instance = null;
            w.Add<DataManager>();
            w.Add<APIRequest>();
            TetProfile(Enumerable.Range(0, 17).ToArray());
            Tet2024EventManager.LocalProfile.totalEventSticker = 0;
            Assert.Equal(17, Tet2024EventManager.OpenLixi());         // the only regular id left
            Assert.Equal(0, Tet2024EventManager.GetAvailableOpen());  // never below zero
            Assert.False(Tet2024EventManager.IsUnlockedAll());         // 18 regular, no special yet
            Assert.Equal(99, Tet2024EventManager.OpenLixi(99));
            Assert.True(Tet2024EventManager.IsUnlockedAll());
            Assert.Equal(-1, Tet2024EventManager.OpenLixi());

            var seen = new HashSet<int>();
            for (int round = 0; round < 40; round++)
            {
                TetProfile(Enumerable.Range(0, 15).ToArray());
                int id = Tet2024EventManager.OpenLixi();
                Assert.InRange(id, 15, 17);
                seen.Add(id);
            }
            Assert.Equal(new HashSet<int> { 15, 16, 17 }, seen);
        }
    }
}
