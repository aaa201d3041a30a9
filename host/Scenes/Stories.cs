namespace Host
{
    /// <summary>The categories' files: stories, songs, category exercises, stickers and the holiday event.</summary>
    public static partial class SceneBuilder
    {
        static void StoryFiles()
        {
            Scene("Class_Categories", canvas => Add<CategoriesManager>(canvas));
        }
    }
}
