/*
 * Holds prefab, row-size and hint-timer settings for a shelf of selling toys. Start creates the
 * selection list and then calls LoadListToySelling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace buyToy
{
    public class ToyStall : MonoBehaviour
    {
        [SerializeField]
        private GameObject toySellingPrefab;

        [SerializeField]
        private int maxToyInRow = 10;

        private List<ToySelling> toySellingList = new List<ToySelling>();

        public CheckNote checkNote;

        private List<ToySelling> toySelected;

        /// <summary>
        /// A public 30-second constant that also sets the starting value of timeRemainToHint.
        /// </summary>
        public const float HINT_TIMER = 30;
        float timeRemainToHint = HINT_TIMER;
        bool isShowHint;
        bool canRunHint;

        private void Start()
        {
            toySelected = new List<ToySelling>();
            LoadListToySelling();
        }

        private void LoadListToySelling()
        {

        }
    }
}
