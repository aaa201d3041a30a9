namespace MiniGameFrameWork
{
    public partial class EduMiniGame
    {
        /// <summary>The local speech scorer the speaking steps use when the VoiceKids API is off.</summary>
        public LorrorixSmartTeacherCtrl mIspeakHandler;
    }
}
