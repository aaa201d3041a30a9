using System.Collections.Generic;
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
        private bool isDone;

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

        private void LateUpdate()
        {
            if (!isDone && IsGameDone())
            {
                isDone = true;
                DoneGame();
            }
        }
    }
}
