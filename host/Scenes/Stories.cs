using System.Collections.Generic;
using System.Linq;
using DuaNguaCategory;
using MiniGameFrameWork;
using StoryGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace Host
{
    /// <summary>The categories' files: stories, songs, category exercises, stickers and the holiday event.</summary>
    public static partial class SceneBuilder
    {
        /// <summary>The holiday stickers: the 18 an envelope may hold and the special one (99).</summary>
        static readonly int[] TetStickers = Enumerable.Range(0, 18).Append(99).ToArray();

        static void StoryFiles()
        {
            // The categories: the hub with its story, song, game and sticker panels (each hidden
            // until its menu button opens it), its popups and the bottom menu.
            Scene("Class_Categories", canvas =>
            {
                var menu = Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
                Set(Add<CategoriesManager>(canvas), "_bottomMenu", menu.gameObject);
            });
            Hold<CategoriesManager>(c =>
            {
                Set(c, "loader", Add<LoadCategoryItem>(c.transform, "Loader"));
                Set(c, "newDayCategoriesPrefab", Prefab<IxtaNix.NewDayCategoriesPanel>().gameObject);
                Set(c, "EarnCategoryGamesPrefab", Prefab<EarnCategoryGamesPanel>().gameObject);
                Set(c, "OutOfNumberGamePrefab", Prefab<OutOfNumberGamePanel>().gameObject);
                Set(c, "SuggestLearningClassPrefab", Prefab<SuggestLearningClassPanel>().gameObject);
                Set(c, "CategoryBuyVipPrefab", Prefab<IxtaNix.CategoriesBuyVipPanel>().gameObject);
            });
            // A story's cell is saved hidden, its badges too: showing it draws the story it was given.
            Hold<StoryPanelController>(c =>
            {
                var cell = Cell<Class_CategoryStoryItem>("StoryItem");
                Set(cell, "vipIndicator", Hidden("Vip", cell.transform));
                Set(cell, "finishedIndicator", Hidden("Finished", cell.transform));
                Set(c, "storyPrefab", Hidden(Held(cell).gameObject));
            });
            Hold<SongPanelController>(c =>
            {
                Set(c, "songPrefab", Held(Cell<Class_CategorySongItem>("SongItem")).gameObject);
                var tabs = Object("Tabs", c.transform);
                Set(c, "tabParent", tabs);
                Set(c, "tab", Enumerable.Range(0, 2).Select(i => Set(Held(Object("Tab" + i, tabs, typeof(ProceduralImage)).AddComponent<Class_StoryLevelButton>()), "currentIndex", i)).ToList());
            });
            Hold<GamePanelController>(c => Set(c, "gamePrefab", Hidden(Held(Cell<Class_CategoryGameItem>("GameItem")).gameObject)));
            // The sticker panel: its two tabs (my stickers, the holiday's), a topic's tile (saved
            // hidden, as the story cell) and the offers of a locked topic and of the full board.
            Hold<StickerPanelController>(c =>
            {
                Set(c, "tab", Enumerable.Range(0, 2).Select(i =>
                {
                    var tab = Object("Tab" + i, c.transform).AddComponent<StickerTypeButton>();
                    Set(tab, "currentIndex", i);
                    return Set(tab, "_slider", Hidden("Slider", tab.transform));
                }).ToList());
                var topic = Prefab("TopicSticker", typeof(Image));
                Held(topic.AddComponent<TopicStickerClass>());
                Set(c, "mStickerTopicPrefab", Hidden(topic));
                Set(c, "MHBLPanelPrefab", Prefab<IxtaNix.RegisterMHBLFromStickerClass>().gameObject);
                Set(c, "PopupFullPrefab", Prefab<IxtaNix.PopupFullStickerClass>().gameObject);
            });

            // A story's page: its cover, the blurb, the words and the listen button; the offer for
            // a VIP story.
            Scene("Class_StoryDetail", canvas => Add<StoryDetailPanel>(canvas));
            Hold<StoryDetailPanel>(c =>
            {
                Set(c, "loader", Add<LoadCategoryItem>(c.transform, "Loader"));
                Set(c, "vocabPrefab", Prefab("Word", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
                Set(c, "MHBLPanelPrefab", Prefab<IxtaNix.RegisterMHBLFromStoryClass>().gameObject);
            });

            // A category's exercise: the player of one step, its loader downloading the exercise.
            Scene("Class_CategoryGame", canvas => LessonPlayer<CategoryDetailController>(canvas));
            Hold<CategoryDetailController>(c =>
            {
                // The lesson player's loading panel gives way to the exercise's loader.
                UnityEngine.Object.DestroyImmediate(c.loadingPanelController.gameObject);
                var loader = Add<CategoryDetailLoader>(c.transform, "Loader");
                loader.DetailController = c;
                c.loadingPanelController = loader;
            });
            Scene("Class_CategoryRating", canvas => Add<CategoriesRatingController>(canvas, "Rating"));
            // The story bundle's book (StatusManagerWhilePlayingGame.LoadStoryLvl3Game); its pages,
            // narration and word timings are the bundle's other files.
            Bundle("assets/story/storygamectrl.prefab", () => StoryBook().gameObject);
            // The story's end page bursts into this confetti (EndPageCtrl.DoShow).
            ResourcePrefabs.Add("ConfettiBlastRainbow", go => { go.AddComponent<ParticleSystem>(); go.AddComponent<ParticleSystemRenderer>(); });
            // The game category's horse race (DuaNguaCategoryPlayer finds its manager above it).
            Bundle("assets/duangua/minigame.prefab", () => HorseRace().gameObject);

            // A sticker topic's board, or the holiday board, as the sticker panel asked.
            Scene("Class_StickerTopicDetail", canvas => Add<StickerTypeController>(canvas));
            Hold<StickerTypeController>(c =>
            {
                Set(c, "_objStickerDetails", Hidden(Add(c.transform, "StickerDetails", typeof(Image), typeof(StickerDetailController))));
                var holiday = Add<Tet2024DetailPanel>(c.transform, "HolidayDetails", false);
                Set(c, "_objHolidayDetails", holiday.gameObject);
                Set(c, "tet2024DetailPanel", holiday);
            });
            Hold<StickerDetailController>(c =>
            {
                var item = Prefab("StickerItem", typeof(Image), typeof(AudioSource));
                Held(item.AddComponent<ItemSticker>());
                Set(c, "StickerItemPrefab", item);
                var pic = Prefab("StickerImg", typeof(Image));
                Held(pic.AddComponent<StickerImgCtrl>());
                Set(c, "mImgStickPref", pic);
                Set(c, "mTopicNameTxt", Object("TopicName", c.transform, typeof(TextMeshProUGUI)));
                // A new sticker shows on its panel until the child drops it on the board, where it bursts.
                var newPanel = Object("NewStickerPanel", c.transform);
                Set(c, "mNewStickerPanel", newPanel);
                var pin = Object("NewSticker", newPanel, typeof(Image)).AddComponent<UnpinedStickerCtrl>();
                pin.mPinPanel = newPanel;
                pin.mVFX = Object("Vfx", c.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
                Set(c, "mNewStickerImg", Held(pin).gameObject);
                // A locked topic shows the first six stickers' shadows.
                var shadows = Object("ShadowStickers", c.transform);
                for (int i = 0; i < 6; i++) Object("Shadow" + i, shadows, typeof(Image));
                Set(c, "mListShadowStickers", shadows);
                Set(c, "mlockBg", Object("LockBg", c.transform, typeof(Image)));
            });
            Hold<Tet2024DetailPanel>(c =>
            {
                var board = Object("Board", c.transform);
                Set(c, "items", TetStickers.Select(id => Set(Held(Object("Sticker" + id, board, typeof(Image)).AddComponent<Tet2024StickerItem>()), "stickerId", id)).ToList());
            });
            Scene("Class_AddSticker", canvas => Add<AddStickerClassPanel>(canvas));
            Hold<AddStickerClassPanel>(c =>
            {
                c.mStickerBox = Object("StickerBox", c.transform, typeof(Animator));
                c.mStickerImg = Object("StickerImg", c.transform, typeof(Image));
            });

            // The holiday event: its menu, the envelopes and the collection, one shown at a time.
            Scene("HolidayIxtaNix", canvas => Add<TetEventManager>(canvas));
            Hold<TetEventManager>(c =>
            {
                var collection = Add<Tet2024StickerListMenu>(c.transform, "Collection", false);
                var envelopes = Hidden("OpenSticker", c.transform).AddComponent<Tet2024ListLixiMenu>();
                Set(envelopes, "stickerCollection", collection);
                Held(envelopes);
                var menu = Add<Tet2024HomeMenu>(c.transform, "MainMenu", false);
                Set(c, "mMainMenu", menu);
                Set(c, "mOpenSticker", envelopes);
                Set(c, "mStickerCollection", collection);
                Set(c, "mAllPanel", new List<GameObject> { menu.gameObject, envelopes.gameObject, collection.gameObject });
            });
            Hold<Tet2024ListLixiMenu>(c => Set(c, "objects", Enumerable.Range(0, 3).Select(i => Object("Envelope" + i, c.transform, typeof(Image), typeof(Button)).transform).ToArray()));
            Hold<Tet2024StickerListMenu>(c => Set(c, "items", TetStickers.Select(id =>
            {
                var sticker = Object("Sticker" + id, c.transform, typeof(Image)).AddComponent<Tet2024StickerCtrl>();
                Set(sticker, "stickerId", id);
                return Held(Set(sticker, "parentRectTransform", c.transform));
            }).ToList()));
            // The home's holiday popup (HomeUIManager.ShowHolidayPopup).
            Hold<IxtaNix.HomeUIManager>(c => Set(c, "_holidayEventPopup", Prefab<TetEventPopupMenu>().gameObject));

            // The older screens: the categories, the sticker boards of English and Math, the Tet event.
            Scene("Categories", canvas => Add<CategoryManager>(canvas));
            Scene("HomeSticker", canvas => Add<PanelSticker>(canvas));
            Scene("MathSticker", canvas => Add<PanelStickerMath>(canvas));
            Scene("Tet2024", canvas => Add<TetEventHomeMenu>(canvas));
        }

        /// <summary>A list's cell: a rounded picture holding T.</summary>
        static T Cell<T>(string name) where T : Component => Prefab(name, typeof(ProceduralImage)).AddComponent<T>();

        /// <summary>The story book: a page (its front with the text and word timings, its back, the cover, the reading button), the pages' stack, the end page, the narrator and the teacher.</summary>
        static StoryCtrl StoryBook()
        {
            var page = Prefab("Page", typeof(Canvas)).AddComponent<StoryPageCtrl>();
            page.mFrontPage = Object("Front", page.transform, typeof(Image));
            page.gameObject.AddComponent<TextFocusCtrl>().mTextObj = Object("TextStory", page.mFrontPage, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            page.mBackPage = Object("Back", page.transform, typeof(Image));
            Object("Image", page.mBackPage, typeof(Image));
            page.mReadingPartObjs = Object("Reading", page.transform);
            page.mRecordBtn = Object("Record", page.mReadingPartObjs).AddComponent<RecordButtonCtrl>();
            page.mRecordBtn.Voice = Object("Voice", page.mRecordBtn.transform);
            for (int i = 0; i < 3; i++) Object("Ring" + i, page.mRecordBtn.Voice, typeof(ProceduralImage));
            page.mRecordBtn.mImageProcess = Object("Fill", page.mRecordBtn.transform, typeof(ProceduralImage));
            page.mRecordBtn.mBtn = Object("Btn", page.mRecordBtn.transform, typeof(Image), typeof(Button));
            page.mPageNumberTxt = Object("Number", page.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            page.mCoverpageUI = Object("Cover", page.transform);
            page.mStoryName = Object("Name", page.mCoverpageUI, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            page.mAuthor = Object("Author", page.mCoverpageUI, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            page.ParticleStarPrefab = Prefab("Stars", typeof(starFxController));
            page.mStransitionDuration = 0.5f;
            page.mRetryAudio = Sound("retry", 1f);

            var story = Prefab("StoryGameCtrl", typeof(AudioSource)).AddComponent<StoryCtrl>();
            story.mPagePref = page.gameObject;
            story.mListPagesObj = Object("Pages", story.transform);
            var end = Object("End", story.transform).AddComponent<EndPageCtrl>();
            end.mEndPageImage = Object("Image", end.transform, typeof(Image));
            end.mVfx = Object("Vfx", end.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            end.mPinkBird = Object("PinkBird", end.transform, typeof(MeshRenderer), typeof(Animator));
            end.mPinkBird.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Spine/Skeleton"));
            end.mAudioPlayer = end.gameObject.AddComponent<AudioSource>();
            story.mEndPage = Hidden(end.gameObject);
            story.mAudioPlayer = story.GetComponent<AudioSource>();
            story.mSmartTeacher = Object("Teacher", story.transform).AddComponent<LorrorixSmartTeacherCtrl>();
            story.mIsRequireReading = true;
            return story;
        }

        /// <summary>
        /// The horse race as the game category's bundle holds it: the framework's game of one turn
        /// with the race on the same object; the horse, a right and a wrong answer board on the
        /// track and the finish line. Running through the right board lights the horse's effect,
        /// which answers the turn right; reaching the finish without it answers it wrong.
        /// </summary>
        static EduMiniGame HorseRace()
        {
            var game = Prefab("MiniGame", typeof(DuaNguaCategoryManager)).AddComponent<EduMiniGame>();
            game.mListTurnContents = new List<string> { "cat" };
            var race = game.GetComponent<DuaNguaCategoryManager>();
            race.boxCoinCollect = Object("CoinBox", game.transform).transform;
            race.coinText = Object("Coins", game.transform, typeof(Text)).GetComponent<Text>();
            race.blockInput = Hidden("BlockInput", game.transform);
            race.finishPanel = GameAssets.Answer(game.transform, "Finish", false);
            var horse = Object("Horse", game.transform, typeof(Animator), typeof(AudioSource)).AddComponent<DuaNguaCategoryPlayer>();
            horse.correctEffect = GameAssets.Answer(horse.transform, "CorrectEffect", true);
            Held(horse);
            foreach (var (word, right) in new[] { ("cat", true), ("dog", false) })
            {
                var board = Object("Board_" + word, game.transform, typeof(BoxCollider2D)).AddComponent<DuaNguaCategoryAnswear>();
                board.content = word;
                board.isCorrectAnswear = right;
            }
            var line = Object("FinishLine", game.transform, typeof(BoxCollider2D)).AddComponent<DuaNguaCategoryFinishObj>();
            line.ribbon = Object("Ribbon", line.transform);
            line.crackedRibbon = Hidden("Cracked", line.transform);
            return game;
        }
    }
}
