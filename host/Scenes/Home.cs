using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The home's files: the weekly home, the level list, all lessons, Math and the older lesson screens.</summary>
    public static partial class SceneBuilder
    {
        static void HomeFiles()
        {
            Scene("HomeIxtaNix", canvas =>
            {
                Add(canvas, "Home", typeof(IxtaNix.HomeManager), typeof(IxtaNix.HomeUIManager), typeof(IxtaNix.ProfileRequestController));
                Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
            });
            Hold<IxtaNix.HomeManager>(c =>
            {
                Set(c, "_lessonPrefab", Prefab<IxtaNix.LessonClass>().gameObject);
                Set(c, "_liveClassPrefab", Prefab<IxtaNix.LiveClassWeekly>().gameObject);
                Set(c, "_partPrefabs", Prefab<IxtaNix.HomePart>().gameObject);
                // One part look for each kind of part.
                Set(c, "homePartConfigs", Enum.GetValues(typeof(IxtaNix.PART_TYPE)).Cast<IxtaNix.PART_TYPE>().Select(t => new IxtaNix.HomePartConfig { _partType = t }).ToList());
                // Seconds before the trial lesson opens by itself, before the next part and the report open by themselves.
                Set(c, "timeAutoOpenL1", 3);
                Set(c, "timeAutoNextPart", 3);
                Set(c, "timeAutoNextPartReport", 2);
            });
            // A lesson tile and a part tile hold their three stars.
            Hold<IxtaNix.LessonClass>(c => c._star = Slots<Image>(c.transform, 3, "Star"));
            Hold<IxtaNix.HomePart>(c => c._star = Slots<Image>(c.transform, 3, "Star"));
            // The home's lesson reports and the popups its jobs open: the VIP offer, the register suggestion, the daily English-or-Math choice.
            Hold<IxtaNix.HomeUIManager>(c =>
            {
                Set(c, "_panelReport", Prefab<IxtaNix.LesonReportController>("PanelReport").gameObject);
                Set(c, "_panelReportFinal", Prefab<IxtaNix.LessonReportFinalController>("PanelReportFinal").gameObject);
                Set(c, "_popupOpenVip", Prefab<IxtaNix.PanelOpenVip>("PopupOpenVip").gameObject);
                Set(c, "_popupFull", Prefab<IxtaNix.PopupFullController>("PopupFull").gameObject);
                Set(c, "_popupDailyMathOrEnglish", Prefab<StudyEnglishOrMathPanel>("PopupDailyMathOrEnglish").gameObject);
            });
            // The bottom menu: a button (its icon and name) for each of home, shop, categories and account.
            Hold<IxtaNix.MenuBottomController>(c =>
            {
                c.menuBottoms = new[] { IxtaNix.BottomMenu.HOME, IxtaNix.BottomMenu.SHOP, IxtaNix.BottomMenu.CATEGORY, IxtaNix.BottomMenu.ACCOUNT }.Select(m =>
                {
                    var button = Object("Btn" + m, c.transform, typeof(Image), typeof(Button));
                    return new IxtaNix.MenuBottom { _typeMenu = m, _img = button.GetComponent<Image>(), _txtName = Object("Name", button, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>() };
                }).ToList();
                Set(c, "_objShop", c.menuBottoms[1]._img.gameObject);
                Set(c, "_objCategory", c.menuBottoms[2]._img.gameObject);
            });

            // The lesson report: its row prefabs, one text for each number (words, sentences, rank), the overall and the skills' stars.
            Hold<IxtaNix.LesonReportController>(c =>
            {
                Set(c, "_speakPrefabs", Prefab<IxtaNix.LineSpeak>().gameObject);
                Set(c, "_listeningPrefabs", Prefab<IxtaNix.LineListening>().gameObject);
                Set(c, "_writinggPrefabs", Prefab<IxtaNix.LineWriting>().gameObject);
                Set(c, "_readingPrefabs", Prefab<IxtaNix.LineReading>().gameObject);
                foreach (var f in new[] { "_txtSkill1", "_txtSkill2", "_txtSkill3", "_txtDayLearn" }) Set(c, f, Slots<TextMeshProUGUI>(c.transform, 1, f));
                Set(c, "_imgLesson", Slots<Image>(c.transform, 1, "ImgLesson"));
                Set(c, "_starDetails", Slots<Image>(c.transform, 3, "Star"));
                foreach (var f in new[] { "_starSpeaking", "_starListening", "_starWriting", "_starReading" }) Set(c, f, Slots<Image>(c.transform, 5, f));
            });
            // The final test's report: its row prefabs, the teacher's comment line and the skills' stars.
            Hold<IxtaNix.LessonReportFinalController>(c =>
            {
                Set(c, "_listeningPrefabs", Prefab<IxtaNix.LineListeningFinal>().gameObject);
                Set(c, "_readingWritinggPrefabs", Prefab<IxtaNix.LineReadAndWriteFinal>().gameObject);
                Set(c, "_speakPrefabs", Prefab<IxtaNix.LineSpeakFinal>().gameObject);
                Set(c, "_teacherPrefab", Prefab<IxtaNix.LineTeacherComment>().gameObject);
                Set(c, "_imgLesson", Slots<Image>(c.transform, 1, "ImgLesson"));
                foreach (var f in new[] { "_starListenTotal", "_starReadWriteTotal", "_starSpeakTotal", "_starListening", "_starReadingWriting", "_starSpeaking" }) Set(c, f, Slots<Image>(c.transform, 5, f));
            });

            // The lesson player's pause panels (a canvas tagged PanelQuit): the usual one, and the trial lesson's with its swap view.
            Hold<StatusManagerWhilePlayingGame>(c =>
            {
                c.panelQuitPrefab = QuitPanel<PanelQuit>();
                Set(c, "l1NewQuitPrefab", QuitPanel<IxtaNix.L1New_QuitGamePopup>());
            });
            Hold<IxtaNix.L1New_QuitGamePopup>(c =>
            {
                Set(c, "mSwap", Hidden("Swap", c.transform));
                Set(c, "guiding", Hidden("Guiding", c.transform));
                // The child's character, girl (0) or boy (1), shown on the swap view.
                Set(c, "genderList", Enumerable.Range(0, 2).Select(i => Hidden("Gender" + i, c.transform)).ToList());
            });

            // The level list: one level slot for each level the server holds, and a locked level's offer.
            Scene("LevelIxtaNix", canvas => Add<IxtaNix.HomeLevelController>(canvas));
            Hold<IxtaNix.HomeLevelController>(c =>
            {
                c._level = Slots<IxtaNix.Level>(c.transform, 2);
                Set(c, "_panelMHBL", Prefab<IxtaNix.PopupLevelMHBL>().gameObject);
            });

            // All lessons: a week (its lessons' parent) and a lesson row with its stars.
            Scene("TopicIxtaNix", canvas => Add<IxtaNix.HomeTopicController>(canvas));
            Hold<IxtaNix.HomeTopicController>(c =>
            {
                Set(c, "_topicUnitPrefab", Prefab<IxtaNix.TopicUnitController>().gameObject);
                Set(c, "_topicItemPrefab", Prefab<IxtaNix.TopicItem>().gameObject);
            });
            Hold<IxtaNix.TopicItem>(c => c._star = Slots<Image>(c.transform, 3, "Star"));

            // Math, one scene per level ("Math_" + level): the map, its lesson, part and report tiles, the level slots and the screen's panels.
            for (int level = 1; level <= 7; level++)
                Scene("Math_" + level, canvas => Add(canvas, "Math", typeof(MathManager), typeof(MathUIManager)));
            Hold<MathManager>(c =>
            {
                Set(c, "objMap", Add<MathLevelMap>(c.transform, "Map").gameObject);
                c.lessonPrefab = Prefab<MathLesson>().gameObject;
                c.partPrefab = Prefab<MathPart>().gameObject;
                c.partReportPrefab = Prefab<MathPartReport>().gameObject;
                c.lessonReportPrefab = Prefab<MathLessonReport>().gameObject;
                c.mathLevels = Slots<MathLevel>(c.transform, 7);
                c.gameListScrollView = Add(c.transform, "LessonScroll", typeof(MathListScrollView), typeof(CustomScrollSnap)).GetComponent<MathListScrollView>();
            });
            Hold<MathUIManager>(c =>
            {
                var tutorial = ScriptableObject.CreateInstance<MathTutorialScriptsable>();
                tutorial.mathTutorial = Prefab<MathTutorialController>().gameObject;
                Set(c, "PanelMathTutorial", tutorial);
                // The lock and the register-for-Math popups that the limits open.
                Set(c, "PanelPopUpLock", Prefab<MathPopup>().gameObject);
                Set(c, "PopupRequireRegisterVipMath", Prefab<MathPopupRequireVip>().gameObject);
            });
            // The tutorial's mascot, its renderer holding its material.
            Hold<MathTutorialController>(c =>
            {
                var mimi = Object("Mimi", c.transform, typeof(MeshRenderer));
                mimi.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Spine/Skeleton"));
                Set(c, "mimi", mimi);
                Set(c, "meshMimi", mimi.GetComponent<MeshRenderer>());
            });
            // The map's lesson places.
            Hold<MathLevelMap>(c => c.mathLessonRectTransform = Enumerable.Range(0, 10).Select(i => (RectTransform)Object("Place" + i, c.transform).transform).ToList());
            Hold<MathLesson>(c => Set(c, "StarsEnable", Stars(c.transform)));
            Hold<MathPart>(c => Set(c, "StartsEnable", Stars(c.transform)));
            Hold<MathPartReport>(c => Set(c, "listStar", Stars(c.transform)));
            // The lesson report: a row per part, a vocabulary row, the teacher's comment and the child's avatar.
            Hold<MathLessonReport>(c =>
            {
                Set(c, "partInfoPrefab", Prefab<MartPartInfoReport>().gameObject);
                Set(c, "vocabularyPrefab", Prefab<MathVocabularyReport>().gameObject);
                Set(c, "teacherCommentPrefab", Prefab("TeacherComment", typeof(Text)));
                Set(c, "icons", Slots<Image>(c.transform, 1, "Avatar"));
            });
            // The Math notices' asset: a line of text for each notice (its icons and voices are art that isn't here).
            Hold<MathPopup>(c =>
            {
                var texts = ScriptableObject.CreateInstance<PanelPopupLockScriptsable>();
                List<string> Line(string s) => new List<string> { s };
                texts.contentLesson = Line("Bé hãy học xong bài trước nhé!");
                texts.contentGame = Line("Bé hãy chơi xong phần trước nhé!");
                texts.contentLimitLesson = Line("Bé đã học hết bài của tuần này rồi!");
                texts.contentLimitLessonVip = Line("Tuần sau bé học tiếp bài mới nhé!");
                texts.contentLimitPart = Line("Hôm nay bé đã học hết phần miễn phí!");
                texts.contentLimitPartNotRegister = Line("Đăng ký để bé học tiếp nhé!");
                texts.contentCongratulation = Line("Chúc mừng bé đã hoàn thành cấp độ");
                texts.contentLevelLimit = Line("Cấp độ này sắp ra mắt!");
                texts.contentLevelRequireComplete = Line("Bé hãy hoàn thành cấp độ trước nhé!");
                texts.contentLimitLessonProduct = Line("Bé hãy học thêm ở mục khác nhé!");
                texts.contentMHBL = Line("Bố mẹ đăng ký để bé học tiếp nhé!");
                texts.contentB2B = Line("Bé hãy học cùng lớp của mình nhé!");
                Fill(texts, null);
                Set(c, "popupScripsable", texts);
            });

            // The older lesson screens: the trial lesson's parts (L1New), its player (L1Game) and result (L1PartRating),
            // the older level list (HomeLevel), the loading bird between scenes (ShowLoadingMain) and the older player (Game).
            Scene("L1New", canvas => Add<L1NewController>(canvas));
            Hold<L1NewController>(c =>
            {
                Set(c, "l1NewPartPrefab", Prefab<L1New_Part>().gameObject);
                Set(c, "l1NewPartReportPrefab", Prefab<L1New_PartReport>().gameObject);
            });
            Scene("L1Game", canvas => LessonPlayer<L1GameManager>(canvas));
            Hold<L1GameManager>(c =>
            {
                var loading = Add<L1LoadingGameController>(c.transform, "L1LoadingPanel");
                loading.gameplayController = c;
                loading.panelLoading = Add<L1PanelLoading>(loading.transform, "PanelLoading");
                c.l1LoadingPanelController = loading;
            });
            Scene("L1PartRating", canvas => Add<L1RatingPart>(canvas));
            Hold<L1RatingPart>(c => c.AnimationStar = Object("AnimationStar", c.transform, typeof(starFxController)));
            Scene("HomeLevel", canvas => Add<PanelLevel>(canvas));
            // The older level list: five level buttons (their song and word counts at children 3 and 2), each level's card and detail, a unit row.
            Hold<PanelLevel>(c =>
            {
                c.listbuttonLevel = Enumerable.Range(0, 5).Select(i =>
                {
                    var button = Object("Level" + i, c.transform);
                    for (int k = 0; k < 4; k++) Object("Count", Object("Child" + k, button), typeof(TextMeshProUGUI));
                    return button;
                }).ToArray();
                foreach (var f in new[] { "lvBaihat", "lvTuvung", "lvPercent" }) Set(c, f, Slots<TextMeshProUGUI>(c.transform, 5, f).ToArray());
                c.listLevel = Slots<Home_Level>(c.transform, 5).Select(l => l.gameObject).ToList();
                c.listLevelDetail = Enumerable.Range(0, 5).Select(i => Hidden("Detail" + i, c.transform)).ToList();
                Set(c, "ItemListLevelPrefab", Prefab<ItemLevel>().gameObject);
            });
            Scene("ShowLoadingMain", canvas => Add<ShowLoadingController>(canvas));
            Scene("Game", canvas => LessonPlayer<StatusManagerWhilePlayingGame>(canvas));
        }

        static GameObject QuitPanel<T>() where T : PanelQuit
        {
            var panel = Prefab(typeof(T).Name, typeof(Canvas));
            panel.tag = "PanelQuit";
            Held(panel.AddComponent<T>());
            return panel;
        }

        /// <summary>A tile's three stars.</summary>
        static List<GameObject> Stars(Transform tile) => Enumerable.Range(0, 3).Select(i => Object("Star" + i, tile)).ToList();
    }
}
