using System.Collections.Generic;
using System.Linq;
using MiniGameFrameWork;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.Video;

namespace Host
{
    /// <summary>The live class's files: its schedule, the live lesson, the video call, speaking and notifications.</summary>
    public static partial class SceneBuilder
    {
        static void LiveFiles()
        {

            // LiveClassIxtaNix: the week's class, its two sessions, the countdown that joins it when it starts.
            Scene("LiveClassIxtaNix", canvas => Add<IxtaNix.HomeLiveClassController>(canvas));
            Hold<IxtaNix.HomeLiveClassController>(c =>
            {
                Set(c, "BtnTime", Add<IxtaNix.LiveClassCounDown>(c.transform, "BtnTime", false).gameObject);
                Set(c, "BtnThamGiaLiveClass", Object("BtnThamGiaLiveClass", c.transform, typeof(Image), typeof(Button)));
                Set(c, "btnChuaDenGio", Object("BtnChuaDenGio", c.transform, typeof(AudioSource)));
                foreach (var f in new[] { "BtnThamGiaLiveClass", "btnChuaDenGio" }) ((GameObject)Field(c.GetType(), f).GetValue(c)).SetActive(false);
                foreach (var line in new[] { "TextTimeLine1", "TextTimeline2" }) Set(c, line, Object(line, c.transform, typeof(TextMeshProUGUI)));
                c.anouncementVoice = new[] { Sound("SoonVoice", 0.5f), Sound("LaterVoice", 0.5f) };
            });

            // GameIxtaNix: the live lesson's panel, shown instead of the steps when the part is a live class.
            Hold<StatusManagerWhilePlayingGame>(player => player.PanelLiveClass = Add<LiveClassControler>(player.transform, "PanelLiveClass", false).gameObject);
            Hold<LiveClassControler>(c =>
            {
                // The class's games are the player's steps: the scene's game root is the panel's game list.
                var player = (StatusManagerWhilePlayingGame)Building.Last(b => b is StatusManagerWhilePlayingGame);
                player.gameRoot ??= Object("GameRoot", player.transform).transform;
                c.listGameObject = player.gameRoot.gameObject;
                // The class video: [0] the player drawing into a raw image, [1] the tap that shows the title, [2] the cover picture.
                c.Video = Prefab("Video");
                Object("Player", c.Video, typeof(VideoPlayer), typeof(RawImage));
                Object("Tap", c.Video, typeof(Image), typeof(Button));
                Object("Cover", c.Video, typeof(Image));
                c.mLoadingTxt = Object("LoadingTxt", c.transform, typeof(TextMeshProUGUI));
                c.AvataUser = Object("AvataUser", c.transform, typeof(Image));
                c.Progress = Object("Progress", c.transform);
                for (int i = 0; i < 2; i++) Object("Bar" + i, c.Progress, typeof(Slider));
                foreach (var popup in new[] { c.popupErrorInternet = Object("PopupErrorInternet", c.transform), c.mPopupFakeServerError = Object("PopupFakeServerError", c.transform), c.TopScore = Object("TopScore", c.transform) })
                    popup.SetActive(false);
                c.PanelXepHangPrefab = Prefab<PanelXepHangLiveClass>("PanelXepHang").gameObject;
                c.ListImgTopScore = Enumerable.Range(0, 3).Select(i => Object("TopScore" + i, c.TopScore, typeof(Image)).GetComponent<Image>()).ToArray();
                c.PanelFinalLiveClass = Prefab<PanelFinalLiveClass>("PanelFinal").gameObject;
                c.GoodJob = Sound("GoodJob", 0.5f); c.Perfect = Sound("Perfect", 0.5f); c.Excelient = Sound("Excellent", 0.5f);
            });
            // The ranking after a game: praise (good, perfect, excellent), three stars each with its lit child, the top three's avatars and names.
            Hold<PanelXepHangLiveClass>(c =>
            {
                c.ImgKhen = Object("Praise", c.transform, typeof(Image)).GetComponent<Image>();
                c.ListSpriteKhen = new[] { Art("good"), Art("perfect"), Art("excellent") };
                c.ListSao = Enumerable.Range(0, 3).Select(i => Object("Star" + i, c.transform)).ToArray();
                foreach (var star in c.ListSao) Object("On", star).SetActive(false);
                c.step1 = Object("Step1", c.transform);
                c.step2 = Object("Step2", c.transform);
                c.step2.SetActive(false);
                c.ListImgAvata = Enumerable.Range(0, 3).Select(i => Object("Avatar" + i, c.step2, typeof(Image))).ToArray();
                c.listTextName = Enumerable.Range(0, 3).Select(i => Object("Name" + i, c.step2, typeof(Text)).GetComponent<Text>()).ToArray();
            });
            // The home's live card: its three stars, lit or not.
            Hold<IxtaNix.LiveClassWeekly>(c =>
            {
                Set(c, "_star", Slots<Image>(c.transform, 3, "Star"));
                Set(c, "_spEnable", Art("StarOn"));
                Set(c, "_spDisable", Art("StarOff"));
            });
            // The class's end: one cup for each score band, hidden until chosen.
            Hold<PanelFinalLiveClass>(c => c.listCupFinal = Enumerable.Range(0, 3).Select(i => { var cup = Object("Cup" + i, c.transform); cup.SetActive(false); return cup; }).ToArray());
            // HomeLiveClass (the older list): the classes as scroller cells, each counting down to its next session.
            Scene("HomeLiveClass", canvas => Add<LiveClassController>(canvas));
            Hold<LiveClassController>(c => Set(c, "enhancedScrollerLiveClassController", Add<GameLiveClass.EnhancedScrollerLiveClassController>(c.transform, "Scroller")));
            Hold<GameLiveClass.EnhancedScrollerLiveClassController>(c =>
            {
                c.scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>(c.transform, "Scroller");
                c.cellViewPrefab = Prefab<GameLiveClass.ItemTopicLiveClassUser>("ItemLiveClass");
            });
            // A class's cell: background and picture, the live badge with its time, the start times (children 2 and 3), the score with its three stars.
            Hold<GameLiveClass.ItemTopicLiveClassUser>(c =>
            {
                foreach (var img in new[] { "Bg", "ImgTitle" }) Set(c, img, Object(img, c.transform, typeof(ProceduralImage)));
                Set(c, "IconLive", Object("IconLive", c.transform));
                Object("Time", (GameObject)Field(c.GetType(), "IconLive").GetValue(c), typeof(Text));
                var times = Object("GroupTime", c.transform);
                for (int i = 0; i < 4; i++) Object("Time" + i, times, typeof(Text));
                Set(c, "groupTime", times);
                var score = Object("GroupScore", c.transform);
                Object("Score", score, typeof(Text));
                Set(c, "groupScore", score);
                Set(c, "listStar", Enumerable.Range(0, 3).Select(i => { var star = Object("Star" + i, c.transform); Object("On", star).SetActive(false); return star; }).ToArray());
            });

            // The notification list (the account screen's form): one card per notification, read and unread backgrounds.
            Hold<PanelAccountDetail>(c => c.notifyPanelPrefab = Prefab<NofifyForm>().gameObject);
            Hold<NofifyForm>(f =>
            {
                f.prefabNotifyLocal = Prefab<NotifyLocalController>("NotifyLocal").gameObject;
                f.spBgRead = Art("Read");
                f.spBgNotRead = Art("NotRead");
            });

            // VideoCall: a lesson's call, its intro playing while the lesson's video is fetched, then the video in a new player.
            Scene("VideoCall", canvas => Add<VideoBabiCall>(canvas));
            Hold<VideoBabiCall>(c =>
            {
                c.playerPrefab = Prefab("VideoPlayer", typeof(VideoPlayer), typeof(RawImage));
                c.vpWait = Object("Intro", c.transform, typeof(VideoPlayer)).GetComponent<VideoPlayer>();
                // The intros that play while the lesson's video is fetched: the usual one and the trial lesson's.
                Set(c, "normalIntro", new VideoClip("Assets/Video/NormalIntro.mp4", 5, 30, 720, 1280));
                Set(c, "introL1New", new VideoClip("Assets/Video/IntroL1New.mp4", 5, 30, 720, 1280));
                foreach (var hidden in new[] { c.groupBtnQuit = Object("GroupBtnQuit", c.transform), c.btnSkip = Object("BtnSkip", c.transform), c.btnEndCall = Object("BtnEndCall", c.transform) })
                    hidden.SetActive(false);
            });
            // Speaking. The record button: its voice rings, its progress fill, the button (children 0, 1, 2).
            Hold<RecordButtonCtrl>(c =>
            {
                c.Voice = Object("Voice", c.transform, typeof(ProceduralImage));
                for (int i = 0; i < 4; i++) Object("Ring" + i, c.Voice, typeof(ProceduralImage));
                c.mImageProcess = Object("Fill", c.transform, typeof(ProceduralImage));
                c.mBtn = Object("Btn", c.transform, typeof(ProceduralImage));
                Object("Press", c.mBtn, typeof(Image), typeof(Button));
            });
            // The speak-again voice that a low first take plays (SoundManager.DOC_TO_RO_RANG, by language).
            Hold<SoundManager>(c => (c.clipFx ??= new List<AudioClip>()).AddRange(new[] { Sound("ConHayManhDanDocToVaRoRangHonNhe", 0.5f), Sound("can_you_say_that_louder", 0.5f) }));
            // GameType 8 (11 alike): the speaking step, its guide and its game panel (hidden until the step starts it).
            GameObject SpeakStep()
            {
                var step = Prefab<GameISpeakManager>("GameISpeak");
                step.gameObject.SetActive(false);
                step.guide = Object("Guide", step.transform);
                step.guide.SetActive(false);
                OnClick(Object("BtnStart", step.guide, typeof(Image), typeof(Button)), step, nameof(GameISpeakManager.StartFirstStep));
                step.gameplay = Add<GameSpeechController>(step.transform, "Gameplay", false).gameObject;
                return step.gameObject;
            }
            Step(8, SpeakStep);
            Step(11, SpeakStep);
            Hold<GameSpeechController>(c =>
            {
                // The mic's rings; the button: [0] its fill, [1] the mic, [2] the icon, [3] the three waiting dots, [4] the seven wave bars, [5] the ring.
                c.Voice = Object("Voice", c.transform);
                for (int i = 0; i < 3; i++) Object("Ring" + i, c.Voice, typeof(ProceduralImage));
                c.btnVoice = Object("BtnVoice", c.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                Object("Fill", c.btnVoice.gameObject, typeof(ProceduralImage));
                Object("Mic", c.btnVoice.gameObject);
                Object("Icon", c.btnVoice.gameObject);
                var dots = Object("Dots", c.btnVoice.gameObject);
                for (int i = 0; i < 3; i++) Object("Dot" + i, dots, typeof(ProceduralImage));
                var wave = Object("Wave", c.btnVoice.gameObject);
                for (int i = 0; i < 7; i++) Object("Bar" + i, wave);
                Object("Ring", c.btnVoice.gameObject);
                c.ConHayDocTo = Object("ConHayDocTo", c.transform, typeof(Text));
                c.ConHayDocTo.SetActive(false);
                c.Progress = Object("Progress", c.transform);
                for (int i = 0; i < 2; i++) Object("Bar" + i, c.Progress, typeof(Slider));
                // The result panel: [0] the stars' place (moved out when the game starts), [1] its frame, [2] the owl's start; the 100 badge with its glow.
                c.Panel100Diem = Object("Panel100Diem", c.transform);
                foreach (var child in new[] { "StarPoint", "Frame", "Owl" }) Object(child, c.Panel100Diem);
                c.Panel100Diem.SetActive(false);
                c.Obj100d = Object("Obj100d", c.transform).transform;
                Object("Glow", c.Obj100d, typeof(ProceduralImage));
                c.ParticleStarPrefab = Prefab("StarFx", typeof(starFxController));
                c.ParticlePhaoGiay = Prefab("Confetti");
                c.audioGood = Sound("Good", 0.5f); c.audioPerfect = Sound("Perfect", 0.5f); c.audioExcellent = Sound("Excellent", 0.5f); c.audioNotBad = Sound("NotBad", 0.5f); c.AudioRight = Sound("Right", 0.5f);
            });
            // speak.bundle: a mini-game whose one turn is said: its speaking action records, sends and scores the take (one retry below 30).
            Bundle("assets/speak/minigame.prefab", () =>
            {
                var game = GameAssets.MiniGame("red apple");
                Object("SoundPlayer", game.transform, typeof(AudioSource));
                var panel = Object("IspeakPanel", game.transform);
                Object("Frame", panel, typeof(Image));
                panel.SetActive(false);
                var speak = Object("Speak", game.transform, typeof(ActionSequence)).GetComponent<ActionSequence>();
                speak.mListAction.Add(new GameAction
                {
                    mComponentType = AnimComponentType.ISPEAK_TYPE,
                    mRunCondition = eComponentRunType.GAME_STATE_GAMEPLAY,
                    mIspeakAttribute = new IspeakAttribute
                    {
                        mIspeakText = "red apple", mISpeakVoice = Sound("RedApple", 0.5f), mRepeatVoice = Sound("SayAgain", 0.5f), mGoodJobAudio = Sound("GoodJob", 0.5f), mExellenAudio = Sound("Excellent", 0.5f),
                        mListConfestiAudio = new List<AudioClip>(), mIspeakPanel = panel, mRecordBtn = Add<RecordButtonCtrl>(game.transform, "Record", false),
                        ParticleStarPrefab = Prefab("StarFx", typeof(starFxController)), mStartPlaceHolder = Object("Stars", game.transform),
                    },
                });
                return game.gameObject;
            });
            // ispeak.bundle: the speak-along game: the teacher's turn on video, the model answer, then the child's take, which the
            // server scores as stars. Its speaking panel sits under its own canvas, with the record button, the picture and the owl.
            Bundle("assets/ispeak/minigame.prefab", () =>
            {
                var game = Prefab<NewIspeakGame.GameManager>("MiniGame");
                Set(game, "textResult", "red apple");
                Set(game, "voiceResult", Sound("RedApple", 0.5f));
                var ispeak = (NewIspeakGame.IspeakController)Field(game.GetType(), "ispeakController").GetValue(game);
                ispeak.mISpeakVoice = Sound("SayIt", 0.5f); ispeak.mRepeatVoice = Sound("SayAgain", 0.5f);
                return game.gameObject;
            });
            Hold<NewIspeakGame.GameManager>(g =>
            {
                g.gameObject.AddComponent<AudioSource>();
                Set(g, "eduMiniGame", Held(g.gameObject.AddComponent<EduMiniGame>()));
                Set(g, "highlightList", Enumerable.Range(0, 3).Select(i => Object("Highlight" + i, g.transform, typeof(Image)).GetComponent<Image>()).ToList());
                Set(g, "talkBoxXTarget", new List<float> { 0, 200, 400 });
                Set(g, "ispeakController", Add<NewIspeakGame.IspeakController>(Object("Canvas", g.transform, typeof(Canvas)).transform, "Ispeak", false));
            });
            Hold<NewIspeakGame.IspeakController>(c =>
            {
                c.audioSource = c.gameObject.AddComponent<AudioSource>();
                c.mRecordBtn = Add<RecordButtonCtrl>(c.transform, "Record");
                c.procedualImage = Object("ProceduralImage", c.transform);
                Object("Picture", c.procedualImage, typeof(Image));
                c.ParticleStarPrefab = Prefab("StarFx", typeof(starFxController));
                c.MrPink = Add<NewIspeakGame.MrPinkIspeak>(c.transform, "MrPink");
            });
            Hold<NewIspeakGame.MrPinkIspeak>(m =>
            {
                m.anim = m.gameObject.AddComponent<Animator>();
                m.gameObject.AddComponent<AudioSource>();
                m.InstructionVoice = Sound("Instruction", 0.5f); m.GuildingVoice = Sound("Guiding", 0.5f);
            });
            // live.bundle: the class's game, one turn whose pictures send a right or a wrong answer.
            Bundle("assets/live/minigame.prefab", () => GameAssets.ChooseGame("cat"));
        }
    }
}
