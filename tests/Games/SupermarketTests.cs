using System.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class SupermarketTests
    {
        /// <summary>
        /// From the home's categories tab the supermarket opens; its loader downloads the stall games on
        /// the server's list, hands them to the lobby, starts it and finishes loading. A stall tapped in
        /// the lobby opens its game (one at a time): a wrong pick is refused, the right one fills the
        /// cart and the checklist ends the game, whose point reaches the server, and the child is back
        /// in the lobby; the game opened again and closed with a second tap while its quit voice plays
        /// ends once.
        /// </summary>
        [Fact]
        public void Supermarket_AStallTappedInTheLobbyOpensItsGameBoughtToItsEndThenBackInTheLobby()
        {
            using var w = new World();
            var kid = OpenCategories(w);
            World.Find<CategoriesManager>().ShowSuperMarket();
            World.Reach("SupperMarketGame");
            w.Faults.Clear(); // the home's and the categories' own faults are their parts' tests' business
            var loader = World.Find<MarketGamesLoader>();
            World.RunUntil(() => !loader.panelLoading.gameObject.activeSelf, 300, "the market's loading");
            var lobby = World.Find<SupermarketLobyGame>();
            Assert.True((bool)World.Get(lobby, "_isGameStarted"));

            var stall = lobby.GetComponentInChildren<Button>();
            stall.onClick.Invoke();
            stall.onClick.Invoke();
            World.Frames(2);
            var game = Assert.Single(Object.FindObjectsOfType<BuyItemsGame>());
            bool? done = null;
            game.BindEndGameCallback((id, time, isDone) => done = isDone);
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
            Assert.Null(Object.FindObjectOfType<BuyItemsGame>());
            stall.onClick.Invoke();
            World.Frames(2);
            Assert.NotNull(Object.FindObjectOfType<CheckNote>());
            var again = Object.FindObjectOfType<BuyItemsGame>();
            int ends = 0;
            again.BindEndGameCallback((id, time, isDone) => ends++);
            again.OnCloseButtionPressed();
            World.Frames(5);
            again.OnCloseButtionPressed();
            World.RunUntil(() => ends > 0, 300, "the close");
            World.Frames(300);
            Assert.Equal(1, ends);
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// Opened offline, the supermarket's loader gets no game list: it still starts the lobby, with no
        /// stall games, and finishes loading instead of staying on its loading screen.
        /// </summary>
        [Fact]
        public void Supermarket_OpenedOfflineStartsItsLobbyWithoutStallGames()
        {
            using var w = new World();
            OpenCategories(w);
            UnityWebRequest.ServerOverride = null;
            World.Find<CategoriesManager>().ShowSuperMarket();
            World.Reach("SupperMarketGame");
            var loader = World.Find<MarketGamesLoader>();
            World.RunUntil(() => !loader.panelLoading.gameObject.activeSelf, 300, "the market's loading");
            Assert.True((bool)World.Get(World.Find<SupermarketLobyGame>(), "_isGameStarted"));
        }

        /// <summary>A new child signs in and opens the categories from the home's menu; the child is returned.</summary>
        private static Server.ServerUser OpenCategories(World w)
        {
            var kid = World.User("market-" + System.Guid.NewGuid().ToString("N").Substring(0, 6));
            w.Start("HomeIxtaNix", kid);
            World.RunUntil(() => Object.FindObjectsOfType<IxtaNix.LessonClass>().Any(l => l._lessonData != null), 600, "the home's lessons");
            World.Find<IxtaNix.MenuBottomController>().OnClickCategory();
            World.Reach("Class_Categories");
            return kid;
        }
    }
}
