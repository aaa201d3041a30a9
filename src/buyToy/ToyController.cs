/*
 * Drives the buy-toy round. It keeps a growing list of target toys (ToyBuy) and spawns moving
 * shelf toys (ToySelling) into each child row. Start seeds one target and fills every row. Each
 * Update then adds the next target once the newest is bought, spawns a shelf toy per row on a
 * timer scaled by BuyToysGame speed, records selected shelf toys, destroys toys past the edge
 * markers, and after the hint timer runs out pulses the shelf toys that match the newest target.
 * It relies on the BuyToysGame singleton already being set when Start runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ToyConfig = BuyItemConfig;

namespace buyToy
{
    public class ToyController : MonoBehaviour
    {
        [SerializeField]
        private GameObject toyBuyPrefabs;

        [SerializeField]
        private GameObject toySellPrefabs;

        [SerializeField]
        private GameObject screenLeft;

        [SerializeField]
        private GameObject screenRight;

        /// <summary>
        /// Taken from BuyToysGame in Start. Both GetRandomToy and the goal lookup read it, so it
        /// has to be non-empty.
        /// </summary>
        private List<ToyConfig> toyConfigList;
        private List<GameObject> buyToyList = new List<GameObject>();
        private List<GameObject> toySelectedList = new List<GameObject>();

        /// <summary>
        /// Seconds between timed spawn waves at speed 1. Update divides this by BuyToysGame speed,
        /// so speed 2 gives a wave every 1.4 s.
        /// </summary>
        private float spawnDelay = 2.8f;
        private float spawnTime;

        /// <summary>
        /// Number of random shelf spawns between guaranteed goal spawns; SpawnToySell counts them
        /// down.
        /// </summary>
        private int difficultyLevel = 8;
        int countdownSpawn;

        float spaceToy;

        public static ToyController Instance
        {
            get;
            private set;
        }
        public List<GameObject> GetListBuyToys()
        {
            return buyToyList;
        }

        public List<GameObject> GetListToySelected()
        {
            return toySelectedList;
        }

        /// <summary>
        /// True only when the list holds maxToyBuy targets and the newest one is bought. Earlier
        /// targets are not checked because Update adds a new target only after the newest is
        /// bought.
        /// </summary>
        public bool IsBuyComplete()
        {
            bool isComplete = false;
            if (buyToyList.Count == BuyToysGame.Instance.maxToyBuy && buyToyList.Last().GetComponent<ToyBuy>().IsBought())
            {
                isComplete = true;
            }

            return isComplete;
        }

        /// <summary>
        /// Restarts the hint countdown and clears both hint flags, so no hint shows until the timer
        /// runs out again.
        /// </summary>
        public void ResetTimeRemainHint()
        {
            timeRemainToHint = BuyToysGame.Instance.HINT_TIMER;
            isShowHint = false;
            canRunHint = false;
        }
        /// <summary>
        /// Scans two levels of children, rows and then their toys, for a ToySelling whose name
        /// equals the newest target's name, and pulses every match. ToySelling itself skips the
        /// pulse while the toy is selected or a pulse is already running.
        /// </summary>
        private void ShowHint()
        {
            if (isShowHint)
                return;

            ToySelling toyBeHint = null;
            var lastToy = buyToyList.Last();
            string goalToy = lastToy.name;

            foreach (Transform row in transform)
            {
                foreach (Transform shelfToy in row.transform)
                {
                    // GetComponentInChildren also checks shelfToy itself, which is where
                    // SpawnToySell puts the ToySelling component.
                    toyBeHint = shelfToy.GetComponentInChildren<ToySelling>();
                    if (toyBeHint != null)
                    {
                        if (toyBeHint.gameObject.name == goalToy)
                        {
                            canRunHint = true;
                            toyBeHint.ShowHint();
                        }
                    }
                }
            }
        }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        void OnDestroy()
        {
            // Destroys the component held in Instance only when it is this one, so a duplicate that
            // was destroyed in Awake leaves the live controller alone.
            if (Instance == this)
                Destroy(Instance);
        }

        private void Start()
        {
            countdownSpawn = difficultyLevel;
            timeRemainToHint = BuyToysGame.Instance.HINT_TIMER;
            // Spacing for the initial layout is the horizontal distance between the edge markers
            // divided by maxToySellInRow. For example, edges at -9 and 9 with 6 toys per row give
            // 3 units.
            spaceToy = Mathf.Abs((screenLeft.transform.position - screenRight.transform.position).x / BuyToysGame.Instance.maxToySellInRow);

            toyConfigList = BuyToysGame.Instance.GetToyConfigsList();

            // Seeds the first target before any Update runs, because Update calls Last on
            // buyToyList and Last throws on an empty list.
            SpawnToyBuy();
            
            // Fills each child row with maxToySellInRow evenly spaced toys. These spawns use up
            // the goal countdown like any other spawn.
            foreach (Transform transformChild in transform)
            {
                for (int i = 0; i < BuyToysGame.Instance.maxToySellInRow; i++)
                {
                    SpawnToySell(transformChild, i);
                }
            }
        }

        float timeRemainToHint;
        bool isShowHint;
        bool canRunHint;

        private void Update()
        {
            // Once the round is complete this stops all spawning, selection handling, edge cleanup
            // and hint timing.
            if (IsBuyComplete())
                return;

            // Adds the next target only after the newest one is bought, so targets come one at a
            // time until maxToyBuy is reached.
            if (buyToyList.Count < BuyToysGame.Instance.maxToyBuy && buyToyList.Last().GetComponent<ToyBuy>().IsBought())
            {
                SpawnToyBuy();
            }

            // Each wave adds one toy per row at the row's origin (index 0). SpawnToySell also
            // resets spawnTime, so the initial fill in Start delays the first wave.
            if (Time.time > spawnTime + spawnDelay / BuyToysGame.Instance.speed && !IsBuyComplete())
            {
                foreach (Transform transformChild in transform)
                {
                    SpawnToySell(transformChild);
                }

                spawnTime = Time.time;
            }

            // Enumerating a Transform yields untyped objects, so each row arrives as object and is
            // cast to Transform for the inner loop.
            foreach (var transformChild in transform)
            {
                foreach(Transform transformer in (Transform)transformChild)
                {
                    ToySelling toySell = transformer.GetComponent<ToySelling>();

                    if (toySell != null && toySell.IsSelected())
                    {
                        // Copies the selection into toySelectedList and clears the flag, so one
                        // release adds the toy only once.
                        DoSelectItem(transformer.gameObject);
                        toySell.SetSelected(false);
                    }

                    // Destroys toys at or beyond either edge marker. Destroy takes effect at the
                    // end of the frame, so calling it during this loop does not change the
                    // children being enumerated.
                    if (transformer.position.x <= screenLeft.transform.position.x || transformer.position.x >= screenRight.transform.position.x)
                    {
                        Destroy(transformer.gameObject);
                    }
                }
            }

            //handle hint
            if (timeRemainToHint > 0)
            {
                // Counts down by frame time and returns early, so the hint scan runs only on
                // frames after the timer has reached zero or below.
                timeRemainToHint -= Time.deltaTime;
                return;
            }
            ShowHint();
        }

        private void DoSelectItem(GameObject obj)
        {
            toySelectedList.Add(obj);
        }

        public void CancelSelectItem(GameObject obj)
        {
            toySelectedList.Remove(obj);
        }

        public void SetToyBought(GameObject toy)
        {
            if (toy == null)
            {
                return;
            }

            toy.GetComponent<ToyBuy>().SetBought(true);
            // Hides the target instead of destroying it, so it stays in buyToyList for
            // IsBuyComplete and for the next-target check.
            toy.SetActive(false);
        }

        private void SpawnToyBuy()
        {
            ToyConfig toy = GetRandomToy();
            // The path NoteBox/ToyBuy must exist under this object's parent, because
            // Transform.Find returns null when a name is missing.
            var parent = transform.parent.Find("NoteBox").Find("ToyBuy");
            var spawnToy = Instantiate(toyBuyPrefabs, parent);
            spawnToy.GetComponent<ToyBuy>().InitToyBuy(toy.sprite, toy.audio, toy.itemName);
            buyToyList.Add(spawnToy);
        }

        private void SpawnToySell(Transform parent, int index = 0)
        {
            ToyConfig toy = GetRandomToy();
            var gameObj = Instantiate(toySellPrefabs, transform);

            Vector3 pos = parent.position;
            // Rows left of x 0 lay toys out rightward from the row's origin and keep them moving
            // right. Other rows lay them out leftward and set them to move left. For example,
            // index 2 with spaceToy 3 on a row at -9 puts the toy at -3.
            if (pos.x < 0)
            {
                pos.x += (index * spaceToy);
            }
            else
            {
                pos.x -= (index * spaceToy);
                gameObj.GetComponent<ToySelling>().SetMoveRight(false);
            }

            // Once difficultyLevel random spawns have run the countdown down to 0, the next spawn
            // is forced to be the newest target. Starting from 8, spawns 1 to 8 are random and the
            // 9th is the goal, counted across all rows together.
            if (countdownSpawn <= 0)
            {
                var lastGoal = buyToyList.Last();
                // Matches the config by itemName against the target's GameObject name, which
                // InitToyBuy set to that same itemName.
                var goalToy = toyConfigList.Find(config => config.itemName == lastGoal.name);
                gameObj.GetComponent<ToySelling>().InitToySell(goalToy);

                countdownSpawn = difficultyLevel;
            }
            else
            {
                gameObj.GetComponent<ToySelling>().InitToySell(toy);
                countdownSpawn--;
            }

            // The toy is instantiated under this controller first, then reparented to the row and
            // placed in world space.
            gameObj.transform.SetParent(parent);
            gameObj.transform.position = pos;
            spawnTime = Time.time;
        }

        ///<summary>
        ///Generate random toy from config list
        ///</summary>
        public ToyConfig GetRandomToy()
        {
            // The int overload of Random.Range excludes its upper bound, so each config is equally
            // likely.
            int index = UnityEngine.Random.Range(0, toyConfigList.Count);
            return toyConfigList.ElementAt(index);
        }
    }
}
