using System.IO;
using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class SupermarketTests
    {

        const string Config = @"{""_buyItemType"":""food"",""_maxItemBuy"":1,""_maxItemSellInRow"":2,""_hint_time"":30,""_bundlePath"":""market/"",""_levelConfig"":[
            {""_level"":1,""_itemFoodConfigList"":[{""_imagePath"":""bread.png"",""_audioPath"":""bread.wav"",""_name"":""Bread""}],""_itemDrinkConfigList"":[],""_itemFruitConfigList"":[]},
            {""_level"":2,""_itemFoodConfigList"":[{""_imagePath"":""apple.png"",""_audioPath"":""apple.wav"",""_name"":""Apple""}],
             ""_itemDrinkConfigList"":[{""_imagePath"":""milk.png"",""_audioPath"":""milk.wav"",""_name"":""Milk""}],
             ""_itemFruitConfigList"":[{""_imagePath"":""banana.png"",""_audioPath"":""banana.wav"",""_name"":""Banana"",""_isNeedPlate"":true}]}]}";

        /// <summary>The supermarket's "IBabiGame" prefab: the note, the stall, the cart and the checklist popup, with its JSON config.</summary>
        static GameObject MarketPrefab(Transform prefabs)
        {
            var root = World.Under(prefabs, "IBabiGame", typeof(AudioSource), typeof(BuyItemsGame));
            var game = root.GetComponent<BuyItemsGame>();
            World.Set(game, "_configFile", new TextAsset(Config));
            World.Set(game, "gameAudio", root.GetComponent<AudioSource>());
            World.Set(game, "bgMusic", World.Under(root.transform, "Music", typeof(AudioSource)).GetComponent<AudioSource>());
            World.Set(game, "gameAudioClip", Enumerable.Range(0, 8).Select(i => AudioClip.Create("v" + i, 100, 1, 1000, false)).ToList());
            World.Set(game, "gameCongratsClip", new System.Collections.Generic.List<AudioClip> { AudioClip.Create("yay", 100, 1, 1000, false) });
            foreach (var f in new[] { "itemFoodConfigList", "itemDrinkConfigList", "itemFruitConfigList" }) World.Set(game, f, new System.Collections.Generic.List<BuyItemConfig>());
            var buy = World.Under(prefabs, "ItemBuy", typeof(ParticleSystem), typeof(ItemBuy));
            World.Under(buy.transform, "item", typeof(Image));
            foreach (var n in new[] { "checkDone", "background" }) World.Under(buy.transform, n).SetActive(false);
            World.Under(buy.transform, "txt_name", typeof(Text));
            var sell = World.Under(prefabs, "Slot");
            World.Under(sell.transform, "Item", typeof(Image), typeof(Animator), typeof(Canvas), typeof(ItemSelling));
            var note = World.Under(root.transform, "Note", typeof(CheckNote)).GetComponent<CheckNote>();
            World.Set(note, "buyItemPrefab", buy);
            var stall = World.Under(root.transform, "Stall", typeof(Stall)).GetComponent<Stall>();
            World.Set(stall, "itemSellingPrefab", sell);
            stall.checkNote = note;
            World.Under(root.transform, "Cart", typeof(RectTransform), typeof(Canvas), typeof(Cart));
            World.Under(World.Under(root.transform, "ChecklistPopup", typeof(ChecklistPopup)).transform, "ChecklistItem");
            return root;
        }

        [Fact]
        public void Supermarket_TheLevelsListIsBoughtAWrongPickIsRefusedAndTheChecklistEndsTheGame()
        {
            using var w = new World();
            w.Add<APIRequest>();
            var loader = w.Add<BabiGameLoader>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prefab = MarketPrefab(prefabs.transform);
            var bundle = Path.Combine(w.DataFolder, "market");
            Directory.CreateDirectory(bundle);
            AssetBundle.AssetBuilder = (b, name, type) => name == "IBabiGame" ? prefab : null;
            Random.InitState(7);
            IBabiGame game;
            try { game = loader.LoadGame(bundle, 5, (eGamePlatform)200, new GameObject("GameRoot").transform).GetAwaiter().GetResult(); }
            finally { AssetBundle.AssetBuilder = null; }
            bool? done = null;
            game._gameId = 5;
            game.BindEndGameCallback((id, time, isDone) => done = isDone);
            game.InitGame(2).Forget();
            World.Frames(2);

            var goal = Object.FindObjectOfType<CheckNote>().GetListBuyItems().Single().GetComponent<ItemBuy>();
            Assert.Equal(("apple", "Apple"), (goal.name, goal.GetTxtName()));
            var shelf = Object.FindObjectOfType<Stall>().GetComponentsInChildren<ItemSelling>();
            Assert.Equal(6, shelf.Length);
            Assert.DoesNotContain(shelf, s => s.name == "bread");
            var cart = Object.FindObjectOfType<Cart>().transform;
            var checklist = game.transform.Find("ChecklistPopup/ChecklistItem");

            var wrong = shelf.First(s => s.name != "apple");
            wrong.OnButtonReleased();
            World.Frames(3);
            Assert.False(goal.IsBought());
            Assert.NotSame(cart, wrong.transform.parent);

            var right = shelf.First(s => s.name == "apple");
            right.OnButtonReleased();
            World.Frames(3);
            Assert.True(goal.IsBought() && goal.transform.Find("checkDone").gameObject.activeSelf);
            Assert.Same(cart, right.transform.parent);
            Assert.Null(done);
            World.RunUntil(() => checklist.childCount == 1, 120, "the checklist popup");
            Assert.Null(done);
            World.RunUntil(() => done != null, 600, "the checklist readout and the end of the game");
            Assert.True(done);
            World.Frames();
            Assert.True(game == null);
        }
    }
}
