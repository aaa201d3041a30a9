using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class DragDropTests
    {
        /// <summary>Records what a step hands to the lesson player (held disabled, so its own start doesn't run).</summary>
        class LessonPlayer : StatusManagerWhilePlayingGame
        {
            public readonly List<(int game, int turn, int score)> Points = new List<(int, int, int)>();
            public int? Final, Next;
            public override void SetGamePointObject(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut) => Points.Add((gameId, turn, score));
            public override void SetFinalGameScore(int gameId, int finalScore, int time, string typeGame, string rateTimeOut) => Final = finalScore;
            public override void NextStep(int idGame) => Next = idGame;
        }


        static Sprite Pic() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

        [Fact]
        public void DragDrop_ARightCardScoresTheRoundHalvedAfterAWrongDropAndTheLastRoundEndsTheStep()
        {
            using var w = new World(online: false);
            SoundManager.instance = null;
            w.Add<SoundManager>().fxSource = new GameObject("Fx").AddComponent<AudioSource>();
            var player = w.Add<LessonPlayer>("GamePlay");
            player.enabled = false;
            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var card = World.Under(prefabs, "Item", typeof(RectTransform), typeof(Image), typeof(BoxCollider2D), typeof(CanvasGroup), typeof(ItemDragDropGameKeoTha));
            World.Under(card.transform, "Text", typeof(Text));
            var zone = World.Under(prefabs, "VungChon", typeof(Image), typeof(BoxCollider2D), typeof(VungChonGameKeoThaMoi));
            World.Under(zone.transform, "Text", typeof(Text));

            var root = World.Under(player.transform, "GameKeoTha", typeof(Canvas));
            root.SetActive(false);
            var game = root.AddComponent<GameKeoThaController>();
            game.gameId = 31;
            game.Round = World.Under(root.transform, "Round", typeof(Text)).GetComponent<Text>();
            game.spriteQues = World.Under(root.transform, "Question", typeof(Image)).GetComponent<Image>();
            game.Item = card; game.VungChon = zone;
            game.ParentItem = World.Under(root.transform, "Items").transform;
            game.ParentVungChon = World.Under(root.transform, "Zones").transform;
            game.LopPhu = World.Under(root.transform, "Cover"); game.Guides = World.Under(root.transform, "Guides");
            var place = World.Under(root.transform, "Place", typeof(RectTransform), typeof(PlaceDropGameKeoTha));
            game.PlaceVungChon = place.transform;
            game.delayNextRound = 0.2f;
            for (int r = 0; r < 2; r++)
                game.listDataGameKeoThaNew.Add(new DataGameKeoThaNew
                {
                    voiceQues = AudioClip.Create("q" + r, 100, 1, 1000, false), spriteQues = Pic(),
                    spriteItem = { Pic(), Pic() }, textItem = { "false", "true" }, localPosItem = { Vector3.left, Vector3.right },
                    spriteVungChon = { Pic() }, textVungChon = { "zone" }, localPosVungChon = { Vector3.up },
                });
            root.SetActive(true);
            World.Frames(2);

            void Drop(int index)
            {
                var dragged = game.ParentItem.GetChild(index).gameObject;
                dragged.GetComponent<ItemDragDropGameKeoTha>().idInRound = index;
                var e = new PointerEventData(null) { pointerDrag = dragged };
                dragged.GetComponent<ItemDragDropGameKeoTha>().OnPointerDown(e);
                place.GetComponent<PlaceDropGameKeoTha>().OnDrop(e);
                dragged.GetComponent<ItemDragDropGameKeoTha>().OnEndDrag(e);
            }

            Assert.Equal(2, game.ParentItem.childCount);
            Assert.Equal("0/2", game.Round.text);
            Drop(0);
            Assert.True(game.LopPhu.activeSelf && game.checkNuaDiem);
            World.RunUntil(() => !game.LopPhu.activeSelf, 60, "the wrong card's sound");
            Assert.Empty(player.Points);
            Assert.True(game.ParentItem.GetChild(0).GetComponent<Image>().enabled);
            Drop(1);
            Assert.False(game.ParentItem.GetChild(1).GetComponent<Image>().enabled);
            Assert.Equal(new[] { (31, 0, 50) }, player.Points);
            World.RunUntil(() => game.cauHoiHienTai == 1, 60, "the next round");
            World.Frames();
            Assert.Equal("1/2", game.Round.text);
            Assert.Equal(2, game.ParentItem.childCount);

            Drop(1);
            Assert.Equal((31, 1, 100), player.Points[1]);
            World.RunUntil(() => player.Next != null, 60, "the end of the step");
            Assert.Equal((75, 31), (player.Final, player.Next));
        }
    }
}
