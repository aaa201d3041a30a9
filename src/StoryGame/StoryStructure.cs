using Newtonsoft.Json;
namespace StoryGame
{
    /// <summary>
    /// A storybook's config: the full-screen story's fields plus the image of its last page.
    /// </summary>
    public class StoryStructure : FullScreenStoryStructure
    {
        [JsonProperty(Required = Required.Default)]
        public string EndpageImage { get; set; }
    }
}
