namespace Host
{
    /// <summary>The live class's files: its schedule, the live lesson, the video call, speaking and notifications.</summary>
    public static partial class SceneBuilder
    {
        static void LiveFiles()
        {
            Scene("LiveClassIxtaNix", canvas => Add<IxtaNix.HomeLiveClassController>(canvas));
        }
    }
}
