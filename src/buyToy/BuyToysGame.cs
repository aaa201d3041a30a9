using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ToyConfig = BuyItemConfig;

namespace buyToy
{
    /// <summary>
    /// The toy shop's settings and end: how many toys to buy, how many stand in a row, how fast
    /// they pass and when the hint shows. The shop is done once every toy on the list is bought.
    /// </summary>
    public class BuyToysGame : IBabiGame
    {
        public static BuyToysGame Instance { get; private set; }

        public int maxToySellInRow = 6;
        public int maxToyBuy = 5;
        public float HINT_TIMER = 30f;
        public float speed = 1f;

        [SerializeField] private List<ToyConfig> toyConfigList = new List<ToyConfig>();
        [SerializeField] private ToyController toyController;
        [SerializeField] private ToyCart toyCart;
        [SerializeField] private ProgressBar progressBar;
        private bool isDone;
        private int boughtCount;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            StartGame();
        }

        public List<ToyConfig> GetToyConfigsList()
        {
            return toyConfigList;
        }

        public bool IsGameDone()
        {
            return toyController != null && toyController.IsBuyComplete();
        }

        protected override bool IsGameFinished()
        {
            return IsGameDone();
        }

        /// <summary>
        /// A picked shelf toy named as the current goal is bought: the goal is ticked, the toy jumps
        /// into the cart, the bar grows and the turn's point goes out. Every pick leaves the
        /// selection, right or wrong.
        /// </summary>
        private void CheckToyToBuy(GameObject toy)
        {
            GameObject goal = toyController.GetListBuyToys().LastOrDefault();
            if (goal != null && !goal.GetComponent<ToyBuy>().IsBought() && toy.name == goal.name)
            {
                toyController.ResetTimeRemainHint();
                toyController.SetToyBought(goal);
                toy.GetComponent<ToySelling>().DoBuySuccess(toyCart.transform.position);
                toyCart.AddBoughtItem(toy);
                progressBar.SetVaLue(++boughtCount);
                progressBar.PlayProgressBarIncreaseAnimation();
                UpTurnPoint(boughtCount - 1, goal.name, 100);
            }
            toyController.CancelSelectItem(toy);
        }

        private void LateUpdate()
        {
            if (!isDone && toyController != null)
            {
                foreach (GameObject toy in toyController.GetListToySelected().ToArray())
                {
                    CheckToyToBuy(toy);
                }
            }
            if (!isDone && IsGameDone())
            {
                isDone = true;
                DoneGame();
            }
        }
    }
}
