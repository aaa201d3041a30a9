/*
 * Runs one turn of the runner game. Start picks a random word, splits it into letters with
 * matching letter clips, builds one collection-box slot and one pooled pickup per letter, and
 * starts the turn timer. Update spawns inactive pickups on an interval while the background allows
 * spawning, and shows a tapping hint after the scroll has been stopped too long. Each GetAnswear
 * counts down the letters still needed and animates the collection box. When the last letter is
 * credited, or LateUpdate's time limit runs out, NextTurn reports the result to the EduMiniGame
 * controller and plays the ending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MiniGameFrameWork;

namespace DinosourRun
{
    public class DinoRunManager : MonoBehaviour
    {
        [Header("number of content will have on the game")]
        public CollectType gameCollectType;
        
        public ContentInfo[] allContentData;
        public ContentInfo contentDataChoosed;

        /// <summary>
        /// One candidate answer: its text, the clip played in the intro popup, and the picture used
        /// for the intro and for the pickups.
        /// </summary>
        [System.Serializable]
        public class ContentInfo
        {
            public string content;
            public AudioClip audioContent;
            public Sprite contentSprites;
        }

        [System.Serializable]
        public class ContentInfoSentence
        {
            public string[] content;
            public AudioClip[] audioContent;
            public Sprite[] spriteContent;
        }

        public enum CollectType
        {
            Letter,
            Word
        }

        public ContentInfoSentence[] allContentSentences;
        public ContentInfoSentence contentSentencesChoosed;

        [SerializeField] private BgManager bgManager = default;
        [SerializeField] private DinoRunPlayer player = default;
        [SerializeField] private EduMiniGame eduGameController = default;

        [SerializeField] private int correctCoinGet;

        [Header("Time setup!")]
        [SerializeField] private float timeLimit;
        [SerializeField] private float startShowCountdownTime;
        [SerializeField] private float timeCoinFly = 1f;
        [SerializeField] private float timeShowBoxCollection = 1f;
        [SerializeField] private float hightBoxCollectionMove = 100f;
        [SerializeField] private float timeShowGuilding;
        public float timeBettwenPooling = default;

        public Transform answearSpawnPos;
        public Slider mLeftCountdown = default;
        public Slider mRightCountdown = default;
        public GameObject guildingHand;
        [SerializeField] private Text coinText = default;

        /// <summary>
        /// Contents of the pooled pickups, filled in RandomContent.
        /// </summary>
        private List<string> listContentWillSpwan = new List<string>(0);
        [SerializeField] private float gameTimer;
        private float timerShowGuiding;

        private float spawnTimer = default;

        [SerializeField] private float textWidthSize = 40;

        private float mTotalCountdownTime = 0f;

        /// <summary>
        /// Score shown in coinText. Both coin pickups and correct answers add to it.
        /// </summary>
        private int myCoin;
        private const string coinName = "jalnenix coin(Clone)";

        private Vector2 originBoxCollectionPos = default;

        private bool onPopup;
        private bool onTutorial;
        private bool isStarCounDownTimer;
        private bool countdownTimeShowed;

        /// <summary>
        /// One flag per letter of listContent, set when that slot is credited. It is handed to the
        /// leaderboard at the end.
        /// </summary>
        private List<bool> checkCollectionbox = new List<bool>();

        [Header("Particle effect")]
        public ParticleSystem correctPartical;

        public GameObject endingLeaderboard;

        [Header("Ending setup")]
        [SerializeField] private float timeEndingMoveBack =  default;
        [SerializeField] private float timeDelayShowLeaderboard = default;
        [SerializeField] private float endXPos = default;

        [Header("SerializeField for Dev check - done change!")]
        [SerializeField] private string[] listContent = default;
        [SerializeField] private AudioClip[] listAudioContent = default;
        [SerializeField] private Text[] collectText = default;
        [SerializeField] private Sprite correctSprites = default;
        [SerializeField] private RectTransform boxCollectionRect = default;
        [SerializeField] private Transform boxCollectionContent = default;

        [SerializeField] private GameObject answearPrefab = default;
        [SerializeField] private GameObject textCollectUiPrefab = default;
        [SerializeField] private Transform answearContainer = default;
        /// <summary>
        /// Pool of pickups that can still appear. A collected pickup is removed from it, so it
        /// never respawns.
        /// </summary>
        [SerializeField] private List<DinoRunAnswear> listAswear = default;
        /// <summary>
        /// Letters still needed this turn. It reaches 0 when all are collected.
        /// </summary>
        private int numberOfContentTurn;
        /// <summary>
        /// Makes the success report run once, even if several box animations finish after the count
        /// reaches zero.
        /// </summary>
        private bool turnFinished;

        [SerializeField] private GameObject popupIntro = default;
        [SerializeField] private GameObject popupImage = default;
        public Image imgContenIntro;
        public Text textContenIntro;
        public GameObject coinBox;

        public GameObject poolerObj;

        [Header("Audio effect")]
        public AudioSource footStepAudioSource;
        public AudioSource effectAudioSource;
        public AudioClip coin;
        public AudioClip correct;
        public AudioClip jump;
        public AudioClip oops;
        public AudioClip running;
        public AudioClip runinmud;
        public AudioClip runonwood;
        public AudioClip stunsnail;
        public AudioClip hurt;
        public AudioClip vavaodoi;
        public AudioClip showGuilding;
        public AudioClip eat;

        [Header("List Audio Letter")]
        public AudioClip[] listAudioLetter;

        bool chooseChar = false;

        void Awake()
        {
            if (bgManager == null)
            {
                // Each missing reference is filled from the hierarchy: children for the background
                // and player, parent for the game controller.
                bgManager = GetComponentInChildren<BgManager>();
            }
            if (player == null)
            {
                player = GetComponentInChildren<DinoRunPlayer>();
            }
            if (eduGameController == null)
            {
                eduGameController = GetComponentInParent<EduMiniGame>();
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            coinText.text = myCoin.ToString();
            RandomContent();

            // Pauses and resumes both audio sources with the game's pause events.
            EventDispatcherExtension.RegisterListener(this, EventID.OnPause, (param) =>
            {
                PauseSound();
            });
            EventDispatcherExtension.RegisterListener(this, EventID.OnUnPause, (param) =>
            {
                UnPauseSound();
            });

             // Widens the coin box to 200 on iPad, keeping its height.
             if(Define.IsIpad()) {
                RectTransform rect = coinBox.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(200, rect.sizeDelta.y);
            }
        }

        public DinoRunPlayer GetPlayer()
        {
            return player;
        }

        public void StartGameplay()
        {
            chooseChar = true;
        }

        public void RandomContent()
        {
            if (gameCollectType == CollectType.Letter)
            {
                // Choose uniformly among allContentData. An empty array leaves nothing to index.
                int randomIndex = Random.Range(0, allContentData.Length);
                contentDataChoosed = allContentData[randomIndex];

                char[] letterContent = contentDataChoosed.content.ToCharArray();
                List<string> letter = new List<string>();
                for (int i = 0; i < letterContent.Length; i++)
                {
                    letter.Add(letterContent[i].ToString());
                }
                listContent = letter.ToArray();

                List<AudioClip> audioletter = new List<AudioClip>();
                AudioClip pickAduieLetter;
                for (int i = 0; i < letterContent.Length; i++)
                {
                    int numberAudioIndex = 0;
                    // Lower-case letters map by character code, so 'a' gives 0 and 'c' gives 2.
                    // The content must hold only letters a to z, and listAudioLetter must be in
                    // alphabetical order.
                    numberAudioIndex = char.ToLower(letterContent[i]) - 97;
                    pickAduieLetter = listAudioLetter[numberAudioIndex];
                    audioletter.Add(pickAduieLetter);
                }
                listAudioContent = audioletter.ToArray();
                correctSprites = contentDataChoosed.contentSprites;
                // Records the chosen word as the controller's first turn content.
                eduGameController.mListTurnContents[0] = contentDataChoosed.content;

                for (int i = 0; i < listAudioContent.Length; i++)
                {
                    // One slot in the collection box per letter.
                    Instantiate(textCollectUiPrefab, boxCollectionContent);
                }
                Vector2 newSize = boxCollectionRect.sizeDelta;
                // Width grows with word length. With textWidthSize 40, "cat" gives a box 120 wide.
                newSize = new Vector2(textWidthSize * listContent.Length, newSize.y);
                boxCollectionRect.sizeDelta = newSize;

                List<Text> answearBoxtext = new List<Text>();
                // Texts are gathered in hierarchy order, so collectText[i] lines up with
                // listContent[i] when each slot prefab holds one Text.
                answearBoxtext = boxCollectionContent.GetComponentsInChildren<Text>().ToList();
                collectText = answearBoxtext.ToArray();

                //Setup popup intro
                imgContenIntro.sprite = correctSprites;
                imgContenIntro.SetNativeSize();
                textContenIntro.text = contentDataChoosed.content;
            }

            //answear setup
            for (int i = 0; i < collectText.Length; i++)
            {
                collectText[i].text = listContent[i];
                GameObject newAnswear = Instantiate(answearPrefab, Vector3.zero, Quaternion.identity, answearContainer);
                // Pickups start hidden. SpwamAnswear activates them later.
                newAnswear.SetActive(false);

                DinoRunAnswear poolAnswear = newAnswear.GetComponent<DinoRunAnswear>();

                if (gameCollectType == CollectType.Letter)
                {
                    // Every letter pickup shows the word's picture, not the letter itself. The
                    // letter is carried in content.
                    poolAnswear.CollectLetterSetup(listContent[i], correctSprites, bgManager);
                }

                listAswear.Add(poolAnswear);
                listContentWillSpwan.Add(poolAnswear.content);
            }

            // Starts the turn's timer and hides the box only after the slots exist.
            TurnLoad();
        }

        void SpwamAnswear()
        {
            int poolIndex = 0;
            bool foundAswear = false;


            // Takes the first hidden pickup in the pool.
            for (int i = 0; i < listAswear.Count; i++)
            {
                if (listAswear[i].gameObject.active == false)
                {
                    foundAswear = true;
                    poolIndex = i;
                    break;
                }
            }

            if (foundAswear == false)
            {
                // The timer is not reset when nothing is free. Update then tries again every frame
                // until a pickup is hidden again.
                return;
            }

            spawnTimer = 0;
            // Places the pickup in world space at the spawn point. After that its own Update moves
            // it by anchored position.
            listAswear[poolIndex].gameObject.transform.position = answearSpawnPos.position;
            listAswear[poolIndex].gameObject.SetActive(true);
        }

        public void PauseSound()
        {
            effectAudioSource.Pause();
            footStepAudioSource.Pause();
        }
        public void UnPauseSound()
        {
            effectAudioSource.UnPause();
            footStepAudioSource.UnPause();
        }

        public void TurnLoad()
        {
            // One false flag per letter, rebuilt each turn.
            checkCollectionbox.Clear();
            for (int i = 0; i < listContent.Length; i++)
            {
                checkCollectionbox.Add(false);
            }

            // Arms LateUpdate's time limit from zero.
            isStarCounDownTimer = true;
            gameTimer = 0;
            numberOfContentTurn = listContent.Length;

            //collect box reset
            originBoxCollectionPos = boxCollectionRect.anchoredPosition;
            boxCollectionRect.anchoredPosition = new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove);
        }

        public void CoinColectionUpdate(GameObject coin)
        {
            StartCoroutine(CoinUpdate(coin, coinText));
        }

        IEnumerator CoinUpdate(GameObject coin, Text coinText)
        {
            // The coin flies to the score text while shrinking to zero over timeCoinFly. It is
            // moved only, not destroyed.
            coin.transform.DOMove(coinText.transform.position, timeCoinFly);
            coin.transform.DOScale(Vector3.zero, timeCoinFly);
            yield return new WaitForSeconds(timeCoinFly);

            // Pops the score text to 1.2 scale, adds one coin, and then scales it back.
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            myCoin += 1;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);
        }

        IEnumerator CorrectAnswearCoinUpdate()
        {
            coinText.gameObject.transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);
            yield return new WaitForSeconds(0.25f);
            // A correct answer adds correctCoinGet rather than one coin.
            myCoin += correctCoinGet;
            coinText.text = myCoin.ToString();
            coinText.gameObject.transform.DOScale(Vector2.one, 0.25f);
        }

        public void PauseBG()
        {
            bgManager.cloudMove = false;
        }

        public void UnpauseBG()
        {
            bgManager.cloudMove = true;
            // Restarts the idle count that leads to the hint and hides the hint hand.
            timerShowGuiding = 0;
            player.isMoving = true;
            if (guildingHand.activeSelf == true && guildingHand != null)
            {
                guildingHand.SetActive(false);
            }

        }

        public void GetAnswear(DinoRunAnswear info)
        {
            // Pickups that arrive after all letters are counted are ignored.
            if (numberOfContentTurn > 0)
            {
                StartCoroutine(CorrectAnswearCoinUpdate());

                numberOfContentTurn--;

                if (numberOfContentTurn == 0)
                {
                    // Once the last letter is in, spawning stops, the time-limit count restarts,
                    // and every cactus collider under the pooler is turned off. Both the wrapper's
                    // collider and its inner object's collider are disabled.
                    bgManager.canSpawn = false;
                    gameTimer = 0;
                    Collider2D[] cols = poolerObj.GetComponentsInChildren<Collider2D>();
                    foreach (Collider2D col in cols)
                    {
                        if (col.gameObject.GetComponent<ObjGroundController>() != null)
                        {
                            if (col.gameObject.GetComponent<ObjGroundController>().myObj != null)
                            {
                                if (col.gameObject.GetComponent<ObjGroundController>().myObj.groundType == ObjGround.GroundType.Cactus)
                                {
                                    col.enabled = false;
                                    col.gameObject.GetComponent<ObjGroundController>().myObj.gameObject.GetComponent<Collider2D>().enabled = false;
                                }
                            }
                        }
                    }
                }

                int index = 0;
                if (gameCollectType == CollectType.Letter)
                {
                    // Letter mode credits slots left to right in pickup order, whatever letter
                    // info holds. For "cat", the first pickup leaves 2 needed, giving index 3 - 2
                    // - 1 = 0.
                    index = (listContent.Length - numberOfContentTurn) - 1;
                    if (checkCollectionbox[index] == false)
                    {
                        checkCollectionbox[index] = true;
                    }

                    StartCoroutine(BoxcollectionUpdate(index));
                    listAswear.Remove(info);
                }
                else
                {
                    // Word mode credits the first slot whose text matches and is not yet set. It
                    // then drops the first pool entry with the same content, which is not
                    // necessarily info itself.
                    for (int i = 0; i < listContent.Length; i++)
                    {
                        if (info.content == listContent[i])
                        {
                            if (checkCollectionbox[i] == false)
                            {
                                checkCollectionbox[i] = true;
                                StartCoroutine(BoxcollectionUpdate(i));
                                break;
                            }
                        }
                    }

                    for(int i = 0; i < listAswear.Count; i++)
                    {
                        if(info.content == listAswear[i].content)
                        {
                            listAswear.RemoveAt(i);
                            break;
                        }
                    }
                }

                // Hides the collected pickup. It was already removed from the pool, so it stays
                // out of play.
                info.gameObject.SetActive(false);
            }
        }

        public void NextTurn(bool timeOut)
        {
            timerShowGuiding = 0;
            if (timeOut)
            {
                // A timeout reports a wrong answer and completion reports a right one. Either way
                // the ending follows.
                eduGameController.OnRecievePlayerAnswer(false, Vector3.zero);
            }
            else
            {
                eduGameController.OnRecievePlayerAnswer(true, Vector3.zero);
            }

            EndGame();
        }

        public void EndGame()
        {
            StartCoroutine(DelayEnding());
            Debug.Log("End game!");
        }
        IEnumerator DelayEnding()
        {
            // Hides the obstacles and pickups at once. The player then loses jumping after
            // timeDelayShowLeaderboard and stops the scroll after a further timeEndingMoveBack.
            poolerObj.SetActive(false);
            answearContainer.gameObject.SetActive(false);
            yield return new WaitForSeconds(timeDelayShowLeaderboard);
            player.CantJump();

            yield return new WaitForSeconds(timeEndingMoveBack);
            bgManager.cloudMove = false;
            player.JumToTheBoad();
            footStepAudioSource.Pause();
        }

        public void ShowLeaderboard()
        {
            StartCoroutine(DelayShowLeaderboard());
        }
        IEnumerator DelayShowLeaderboard()
        {
            // Restarts the scroll while the leaderboard waits to appear.
            bgManager.cloudMove = true;
            yield return new WaitForSeconds(timeDelayShowLeaderboard);
            endingLeaderboard.SetActive(true);
            if (gameCollectType == CollectType.Letter)
            {
                // Passes the score, the letters with their clips and the per-letter flags. The
                // final flag is true only in letter mode.
                endingLeaderboard.GetComponent<EndingGame>().ShowLeaderboard(myCoin, this, textCollectUiPrefab, listAudioContent, listContent, checkCollectionbox, true);
            }
            else
            {
                endingLeaderboard.GetComponent<EndingGame>().ShowLeaderboard(myCoin, this, textCollectUiPrefab, listAudioContent, listContent, checkCollectionbox, false);
            }
        }

        IEnumerator BoxcollectionUpdate(int index)
        {
            Vector2 oldScale = collectText[index].transform.localScale;
            effectAudioSource.PlayOneShot(correct);
            // Drops the box into view, plays the credited letter's clip, pulses the letter, turns
            // it red and bursts particles there. It holds for timeShowBoxCollection, then lifts
            // the box away again.
            boxCollectionRect.DOAnchorPos(originBoxCollectionPos, 0.5f);

            yield return new WaitForSeconds(0.5f);
            effectAudioSource.PlayOneShot(listAudioContent[index]);
            collectText[index].transform.DOScale(new Vector2(1.2f, 1.2f), 0.25f);

            yield return new WaitForSeconds(0.25f);
            collectText[index].color = Color.red;
            collectText[index].transform.DOScale(oldScale, 0.25f);
            if (correctPartical != null)
            {
                correctPartical.gameObject.transform.position = collectText[index].gameObject.transform.position;
                correctPartical.Play();
            }

            yield return new WaitForSeconds(timeShowBoxCollection);
            boxCollectionRect.DOAnchorPos(new Vector2(originBoxCollectionPos.x, originBoxCollectionPos.y + hightBoxCollectionMove), 0.5f);

            yield return new WaitForSeconds(0.5f);
            // Only the box animation that finishes after the final credit ends the turn.
            if (numberOfContentTurn == 0 && !turnFinished)
            {
                turnFinished = true;
                NextTurn(false);
            }
        }

        public void StartSpawnObj()
        {
            bgManager.canSpawn = true;
        }

        public void StopSpawnObj()
        {
            bgManager.canSpawn = false;
        }

        public void ShowIntroPopup(float time)
        {
            StartCoroutine(ShowPopup(time));
        }

        public IEnumerator ShowPopup(float time)
        {
            // onPopup blocks ShowGuilding while the intro is on screen.
            onPopup = true;
            popupIntro.SetActive(true);
            Debug.Log("show popup");
            popupImage.transform.localScale = Vector3.zero;
            popupImage.transform.DOScale(Vector3.one, 0.5f);
            yield return new WaitForSeconds(0.5f);
            
            effectAudioSource.PlayOneShot(contentDataChoosed.audioContent);

            // Waits the full length of the word's clip before closing the popup. Then it waits the
            // extra time before offering the hint.
            yield return new WaitForSeconds(contentDataChoosed.audioContent.length);
            popupImage.transform.DOScale(Vector3.zero, 0.5f);
            yield return new WaitForSeconds(0.5f);
            popupIntro.SetActive(false);
            onPopup = false;
            yield return new WaitForSeconds(time);
            ShowGuilding();
        }

        public void ShowGuilding()
        {
            // The hint appears only in gameplay state and outside the popup. It stops footsteps,
            // spawning, player movement and the scroll until the next tap.
            if (guildingHand.activeSelf == false && guildingHand != null)
            {
                if (eduGameController.GetGameState() == GameState.State_GamePlay && !onPopup)
                {
                    StopFoodStep();
                    bgManager.canSpawn = false;
                    player.isMoving = false;
                    bgManager.cloudMove = false;
                    player.PlayAnim("idle");
                    onTutorial = true;
                    guildingHand.SetActive(true);
                    PlayAudio("showGuilding");
                }
            }
        }

        public void PlayAudio(string name)
        {
            // Names without a case play nothing.
            switch (name)
            {
                case "coin":
                    {
                        effectAudioSource.PlayOneShot(coin);
                        break;
                    }
                case "jump":
                    {
                        effectAudioSource.PlayOneShot(jump);
                        break;
                    }
                case "oops":
                    {
                        effectAudioSource.PlayOneShot(oops);
                        break;
                    }
                case "stunsnail":
                    {
                        effectAudioSource.PlayOneShot(stunsnail);
                        break;
                    }
                case "hurt":
                    {
                        effectAudioSource.PlayOneShot(hurt);
                        break;
                    }
                case "vavaodoi":
                    {
                        effectAudioSource.PlayOneShot(vavaodoi);
                        break;
                    }
                case "showGuilding":
                    {
                        effectAudioSource.PlayOneShot(showGuilding);
                        break;
                    }
                case "eat":
                    {
                        effectAudioSource.PlayOneShot(eat);
                        break;
                    }
            }
        }
        public void PlayFoodStep(string name)
        {
            // Names without a case leave the footstep source untouched.
            switch (name)
            {
                case "running":
                    {
                        footStepAudioSource.Stop();
                        footStepAudioSource.clip = running;
                        footStepAudioSource.Play();
                        break;
                    }
                case "runinmud":
                    {
                        footStepAudioSource.Stop();
                        footStepAudioSource.clip = runonwood;

                        footStepAudioSource.PlayOneShot(runinmud);
                        break;
                    }
                case "runonwood":
                    {
                        footStepAudioSource.Stop();
                        footStepAudioSource.clip = runonwood;
                        footStepAudioSource.PlayOneShot(runonwood);
                        break;
                    }
            }
        }

        public void StopFoodStep()
        {
            footStepAudioSource.Stop();
        }
        void Update()
        {
            //tutorial popup 
            if (bgManager.cloudMove == false && chooseChar == true)
            {
                timerShowGuiding += Time.deltaTime;
                if (timerShowGuiding > timeShowGuilding)
                {
                    ShowGuilding();
                }
            }
            if (onTutorial == true)
            {
                // The first click during the hint resumes movement and spawning, makes the player
                // jump and clears the hint.
                if (Input.GetMouseButtonDown(0))
                {
                    onTutorial = false;
                    player.isMoving = true;
                    bgManager.canSpawn = true;
                    player.Jump();

                    UnpauseBG();
                }
            }

            // The spawn timer only advances while spawning is allowed. Once it reaches
            // timeBettwenPooling, a pickup is spawned and the timer resets, unless the pool had
            // none free.
            if (spawnTimer < timeBettwenPooling)
            {
                if (bgManager.canSpawn == true)
                {
                    spawnTimer += Time.deltaTime;
                }
            }
            else
            {
                if (bgManager.canSpawn == true)
                {
                    SpwamAnswear();
                }
            }
        }

        public void GameTimeOut()
        {
            countdownTimeShowed = false;
            mLeftCountdown.gameObject.SetActive(false);
            mRightCountdown.gameObject.SetActive(false);

            // Zeroing the timer stops LateUpdate from timing out again on the next frame.
            gameTimer = 0;
            NextTurn(true);
        }

        void LateUpdate()
        {
            // A timeLimit of 0 or less turns the time limit off. The timer only advances in
            // gameplay state.
            if (isStarCounDownTimer == true && timeLimit > 0)
            {

                if (gameTimer < timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    gameTimer += Time.deltaTime;
                }
                if (gameTimer >= timeLimit && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    GameTimeOut();
                }

                if (gameTimer >= startShowCountdownTime && eduGameController.GetGameState() == GameState.State_GamePlay)
                {
                    if (countdownTimeShowed == false)
                    {
                        // Sliders cover only the last stretch. With timeLimit 60 and
                        // startShowCountdownTime 45, they start full at 15 and drain to 0 as time
                        // runs out.
                        mTotalCountdownTime = timeLimit - startShowCountdownTime;
                        countdownTimeShowed = true;
                        mRightCountdown.maxValue = mTotalCountdownTime;
                        mRightCountdown.value = mTotalCountdownTime;
                        mLeftCountdown.maxValue = mTotalCountdownTime;
                        mLeftCountdown.value = mTotalCountdownTime;
                        mLeftCountdown.gameObject.SetActive(true);
                        mRightCountdown.gameObject.SetActive(true);
                    }

                    UpdateCountdownSlider();
                }
            }
        }

        void UpdateCountdownSlider()
        {
            // Both sliders drain by frame time and are clamped between 0 and the span, so they
            // never go negative.
            float updateCountdownTime = mLeftCountdown.value;
            updateCountdownTime -= Time.deltaTime;
            updateCountdownTime = Mathf.Clamp(updateCountdownTime, 0f, mTotalCountdownTime);
            mLeftCountdown.value = updateCountdownTime;
            mRightCountdown.value = updateCountdownTime;
        }
    }
}
