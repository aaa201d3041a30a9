using System.Collections.Generic;
using MiniGameFrameWork;
using Newtonsoft.Json;
using UnityEngine;
namespace StoryGame
{
    public class FullScreenStoryStructure
    {
        // int index Value
        public int GameID { get; set; }
        // String Name Value
        [JsonProperty(Required = Required.Default)]
        public string StoryName { get; set; }
        // String Author Value
        [JsonProperty(Required = Required.Default)]
        public string Author { get; set; }
        //List data page for each page
        public List<FullScreenStoryPageStructure> mListPage { get; set; }
    }
    public class FullScreenStoryPageStructure
    {
        //index page
        [JsonProperty(Required = Required.Default)]
        public int PageIndex { get; set; }
        //Path image of Back Page
        [JsonProperty(Required = Required.Default)]
        public string BackPageImagePath { get; set; }
        //Path audio of Front Page
        [JsonProperty(Required = Required.Default)]
        public string FrontPageAudioPath { get; set; }
        //Text Of Front Page
        [JsonProperty(Required = Required.Default)]
        public string FrontPageText { get; set; }
        /// <summary>
        /// Path to the timing config; it is passed to TextFocusCtrl.Init, where the literal "Empty"
        /// turns off manual timing.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public string FocusConfigPath { get; set; }
    }
    public class FullScreenStoryCtrl : MonoBehaviour
    {

    }
}
