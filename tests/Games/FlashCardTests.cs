using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests.Games
{
    public class FlashCardTests
    {

        /// <summary>
        /// Step 55 of a lesson, three questions with a picture and a voice each (the step's data and
        /// downloaded resources as the lesson player leaves them), shown by the flash card step.
        /// </summary>
        [Fact]
        public void FlashCards_ShowEachCardWithItsVoiceAdvanceEveryFiveSecondsAndRestAtTheLast()
        {
            using var w = new World(online: false);
            w.Add<APIRequest>();
            APIRequest.instance.dicData["55"] = new global::Data { id = 55, questions = new[] { 1, 2, 3 }.Select(i => new Question { id = i }).ToList() };
            Sprite Pic(string n) { var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero); s.name = n; return s; }
            GameDataPool.resources = new Dictionary<string, ResourceGame>
            {
                ["55"] = new ResourceGame
                {
                    allSprite = new Dictionary<string, List<Sprite_Details>> { ["quesImg"] = new[] { "3", "1", "2" }.Select(n => new Sprite_Details { resourceName = n, sprite = Pic("pic" + n) }).ToList() },
                    allAudio = new Dictionary<string, List<Audio_Details>> { ["audio"] = new[] { "2", "3", "1" }.Select(n => new Audio_Details { resourceName = n, audio = AudioClip.Create("voice" + n, 1000, 1, 1000, false) }).ToList() },
                },
            };
            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var card = World.Under(prefabs, "Card", typeof(RectTransform));
            World.Under(card.transform, "Picture", typeof(Image), typeof(AudioSource));

            var step = new GameObject("FlashCard");
            step.SetActive(false);
            var game = step.AddComponent<GameFlashCardManager>();
            var scroll = World.Under(step.transform, "Scroll", typeof(ScrollRect));
            var content = World.Under(scroll.transform, "Content", typeof(RectTransform));
            scroll.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            var snap = scroll.AddComponent<ScrollSnap>();
            game.imageContentPrefab = card;
            game.ParentImagesContent = content;
            game.btnPrev = World.Under(step.transform, "Prev", typeof(Image), typeof(Button));
            game.gameID = 55;
            step.SetActive(true);
            World.Frames(1);

            AudioSource Voice(int i) => content.transform.GetChild(i).GetChild(0).GetComponent<AudioSource>();
            Assert.Equal("pic1,pic2,pic3", string.Join(",", Enumerable.Range(0, 3).Select(i => content.transform.GetChild(i).GetComponentInChildren<Image>().sprite.name)));
            Assert.Equal("voice1,voice2,voice3", string.Join(",", Enumerable.Range(0, 3).Select(i => Voice(i).clip.name)));
            Assert.True(Voice(0).isPlaying);
            var prev = game.btnPrev.GetComponent<Button>();

            World.Frames(140);
            Assert.Equal(0, snap.CurrentPage());
            World.RunUntil(() => Voice(1).isPlaying, 40, "the second card");
            Assert.Equal(1, snap.CurrentPage());
            Assert.True(prev.interactable);
            World.RunUntil(() => Voice(2).isPlaying, 170, "the last card");
            World.Frames(400);
            Assert.Equal(2, snap.CurrentPage()); // it rests at the last card

            game.OnClickNext(); // past the last card: back to the first
            World.Frames(20);
            Assert.Equal(0, snap.CurrentPage());
            Assert.False(prev.interactable);
            Assert.True(Voice(0).isPlaying);
            game.OnClickPrev();
            World.Frames(20);
            Assert.Equal(0, snap.CurrentPage());
        }
    }
}
