using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    /// <summary>The start's files: the splash, the lesson player (GameIxtaNix), the part's result and the popups spawned from Resources.</summary>
    public static partial class SceneBuilder
    {
        static void StartFiles()
        {
            Scene("SplashScene", canvas =>
            {
                Root<AppConfig>().mServer = EServerDefine.E_SERVER_PRO;
                Add(null, "DataManager", typeof(DataManager), typeof(IxtaNix.IxtaNixBannerController), typeof(IxtaNix.IxtaNixDownloadMHBLForce));
                Root<APIRequest>();
                Add(null, "Firebase", typeof(UsingFirebaseAnalytic), typeof(UsingFirebaseAuth));
                Root<SoundManager>();
                Root<CasePushNotificationCtrls>();
                Root<GameLoader>();
                Root<EventISpeekManager>();
                Add<SplashController>(canvas);
            });

            Scene("GameIxtaNix", canvas => LessonPlayer<StatusManagerWhilePlayingGame>(canvas));
            Hold<StatusManagerWhilePlayingGame>(player =>
            {
                player.buttonPause = Object("ButtonPause", player.transform, typeof(Image), typeof(Button));
                player.btnBack = Object("BtnBack", player.transform, typeof(Image), typeof(Button));
                Object("Icon", player.btnBack);
                player.videoTexture = new RenderTexture(16, 16, 0);
                player.GameType = StepPrefabs();
                var loading = Add<LoadingPanelController>(player.transform, "LoadingPanel");
                loading.gameplayController = player;
                player.loadingPanelController = loading;
            });
            Hold<LoadingPanelController>(c => c.panelLoading = Add<IxtaNix.PanelLoadingGameController>(c.transform, "PanelLoading"));
            Hold<IxtaNix.PanelLoadingGameController>(c => c.FillFake = Object("FillFake", c.transform, typeof(Image)));
            // GameType 7: a video step, its plane a VideoPlayer drawing into a RawImage, with its length text;
            // GameType 16, the karaoke, is the same VideoGame (the player sets its typeVideo 2).
            GameObject VideoStep()
            {
                var video = Prefab<VideoGame>();
                // Saved hidden: the player shows a step when its turn comes.
                video.gameObject.SetActive(false);
                video.playerPrefab = Object("VideoPlane", video.transform, typeof(VideoPlayer), typeof(RawImage));
                video.playerPrefab.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(16, 16, 0);
                Object("Length", video.playerPrefab, typeof(Text));
                return video.gameObject;
            }
            Step(7, VideoStep);
            Step(16, VideoStep);

            Scene("PartRating", canvas => Add<IxtaNix.PartResultController>(canvas, "PartResult"));
            Hold<IxtaNix.PartResultController>(c => Set(c, "AnimationStar", Object("AnimationStar", c.transform, typeof(starFxController))));

            Resource<PopupManager>("PopupManager");
            Resource<WaitingCycle>("CircleLoading");
        }

        /// <summary>A lesson player's scene root, drawing with the scene's camera and canvas.</summary>
        static T LessonPlayer<T>(Transform canvas) where T : StatusManagerWhilePlayingGame
        {
            var player = Add<T>(canvas, "GameManager");
            player.mDefaultCamera = SceneCamera.gameObject;
            player.mDefaultCanvas = canvas.gameObject;
            return player;
        }
    }
}
