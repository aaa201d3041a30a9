using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class SupermarketTests
    {
        /// <summary>
        /// From the home's categories tab the supermarket opens; its loader starts the lobby and
        /// finishes loading. A stall's game (the supermarket bundle's IBabiGame) is then opened as
        /// the app opens an IBabiGame, through BabiGameLoader and InitGame (src holds no lobby code
        /// that opens one): a wrong pick is refused, the right one fills the cart and the checklist
        /// ends the game, whose point reaches the server.
        /// </summary>
        [Fact]
        public void Supermarket_FromTheCategoriesTheLobbyStartsAndAStallsGameIsBoughtToItsEnd()
        {
            using var w = new World();
            var kid = World.User("market-" + System.Guid.NewGuid().ToString("N").Substring(0, 6));
            w.Start("HomeIxtaNix", kid);
            World.RunUntil(() => Object.FindObjectsOfType<IxtaNix.LessonClass>().Any(l => l._lessonData != null), 600, "the home's lessons");
            World.Find<IxtaNix.MenuBottomController>().OnClickCategory();
            World.Reach("Class_Categories");
            World.Find<CategoriesManager>().ShowSuperMarket();
            World.Reach("SupperMarketGame");
            w.Faults.Clear(); // the home's and the categories' own faults are their parts' tests' business
            var loader = World.Find<MarketGamesLoader>();
            World.RunUntil(() => !loader.panelLoading.gameObject.activeSelf, 300, "the market's loading");
            Assert.True((bool)World.Get(World.Find<SupermarketLobyGame>(), "_isGameStarted"));

            var bundle = Path.Combine(World.Server.DataFolder, "static", "bundle", "supermarket.bundle");
            var game = World.Await(BabiGameLoader.Instance.LoadGame(bundle, 5, eGamePlatform.G_PLATFORM_LVL4_G1, loader.getCanvasPopup()), "the stall's game");
            bool? done = null;
            game.BindEndGameCallback((id, time, isDone) => done = isDone);
            game.InitGame(0).Forget();
            World.Frames(2);
            var goal = Object.FindObjectOfType<CheckNote>().GetListBuyItems().Single().GetComponent<ItemBuy>();
            Assert.Equal("Apple", goal.GetTxtName());
            var shelf = Object.FindObjectOfType<Stall>().GetComponentsInChildren<ItemSelling>();
            var cart = Object.FindObjectOfType<Cart>().transform;

            var wrong = shelf.First(s => s.name != "apple");
            wrong.OnButtonReleased();
            World.Frames(3);
            Assert.False(goal.IsBought());
            Assert.NotSame(cart, wrong.transform.parent);
            var right = shelf.First(s => s.name == "apple");
            right.OnButtonReleased();
            World.Frames(3);
            Assert.True(goal.IsBought());
            Assert.Same(cart, right.transform.parent);
            World.RunUntil(() => done != null, 900, "the checklist readout and the end of the game");
            Assert.True(done);
            World.RunUntil(() => World.Server.State.PointsOf(kid.ProfileId).Any(p => p.Kind == "category" && p["point"] == "100"), 300, "the stall's point");
            Assert.Empty(w.Faults);
        }
    }
}
