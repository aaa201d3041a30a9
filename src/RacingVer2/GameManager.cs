/*
 * Runs a scrolling runner race in which the player stays in place while a parent object holding
 * all terrain pieces moves along negative Z each frame. Update ramps the scroll speed toward a
 * target chosen by the current move type. Terrain pieces spawn in a repeating loop from a prefab
 * list, and each answer rewrites the next list entry with a correct or wrong branch placed on the
 * chosen side of a fork. The obstacle, question, answer and ending handlers run as coroutines that
 * block input, play sounds and animator triggers, change speed, then resume. The gameplay prefab
 * must be supplied before Start runs, and the player, prefab manager and mini-game objects before
 * the handlers that use them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using MiniGameFrameWork;

namespace RacingVer2
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Terrain prefabs spawned in order and repeated from the start; entry 0 is placed at
        /// start, and entries are overwritten with branch or end terrains as answers arrive.
        /// </summary>
        [SerializeField] private List<GameObject> terrainList;
        [SerializeField] private Canvas canvas;
        /// <summary>
        /// Parent of every spawned terrain piece, so moving it scrolls the whole track.
        /// </summary>
        [SerializeField] private GameObject runAllTerrain;
        /// <summary>
        /// Switched off when the countdown ends, and switched on again during crashes, questions,
        /// fork turns and the ending, while driving input must be blocked.
        /// </summary>
        [SerializeField] private GameObject blockDriveButton;
        [SerializeField] private GameObject correctTerrain;
        [SerializeField] private GameObject wrongTerrain;
        [SerializeField] private GameObject endGameTerrain;
        [SerializeField] private GameObject coinFlyTarget;
        [SerializeField] private GameObject coinCountText;
        [SerializeField] private GameObject guildingHand;
        [SerializeField] private GameObject resumeButton;
        [SerializeField] private GameObject iceBallAnimObject;
        [SerializeField] private GameObject rankingGroup;
        [SerializeField] private GameObject rankingOrder;
        [SerializeField] private GameObject countOnStartGroup;
        /// <summary>
        /// World Z for the first terrain piece; its X and Y come from the prefab itself.
        /// </summary>
        [SerializeField] private float firstTerrainPositionZ;
        /// <summary>
        /// Configured cruise speed; Awake copies it into beginRunAllTerrainSpeed and resets this
        /// field to 0, after which it holds the current scroll speed.
        /// </summary>
        [SerializeField] private float runAllTerrainSpeed;
        [SerializeField] private float changeRunAllTerrainSpeedSpeed;
        [SerializeField] private float changeRunAllTerrainSpeedSpeed2;
        [SerializeField] private float maxRunAllTerrainSpeed;
        [SerializeField] private float changeToMaxSpeedSpeed;
        [SerializeField] private float speedWhenCollideObstacle;
        [SerializeField] private float delayWhenCollideObstacle;
        [SerializeField] private float delayWhenCollideObstacle2;
        [SerializeField] private float delayBeforeWaveHand;
        [SerializeField] private float delayWhenPlayerWaveHand;
        /// <summary>
        /// Z thresholds handed out through the getters below, so other code can decide when to
        /// spawn or remove terrain.
        /// </summary>
        [SerializeField] private float instantiateTerrainPointZ;
        [SerializeField] private float destroyTerrainPointZ;
        /// <summary>
        /// Side offset of the fork: branch prefabs are moved to plus or minus this X, and the track
        /// is shifted back by the same amount when turning.
        /// </summary>
        [SerializeField] private float forkBranchPositionX;
        [SerializeField] private float turnForkTime;
        [SerializeField] private float playerSpeedOnEndGame;
        [SerializeField] private float delayFinishGame;
        [SerializeField] private float timeCountOnStart;
        [SerializeField] private Color correctColor;
        [SerializeField] private Color wrongColor;
        [SerializeField] private AudioClip treeTrunkCollideSound;
        [SerializeField] private AudioClip treeCollideSound;
        [SerializeField] private AudioClip tapItVoice;
        [SerializeField] private AudioClip snowmanCollideSound;
        [SerializeField] private AudioClip correctBGM;
        [SerializeField] private AudioClip wrongBGM;
        [SerializeField] private AudioClip confettiSound;
        [SerializeField] private AudioClip moveRankCharacterSound;
        [SerializeField] private AudioClip countOnStartVoice;
        [SerializeField] private AudioSource BGMAudioSource;
        [SerializeField] private ParticleSystem endingConfetti;
        [SerializeField] private ParticleSystem endingConfetti1;
        [SerializeField] private ParticleSystem endingConfetti2;
        private CreatePrefabManager createPrefabManager;
        private EduMiniGame eduMiniGame;
        private Gameplay gamePlayPrefab;
        private Gameplay gamePlay;
        private GameObject player;
        private int coinCount;
        private float beginRunAllTerrainSpeed;
        /// <summary>
        /// Selects which speed ramp Update applies; NORMAL, MAX and STOP are not handled there, so
        /// in those modes the speed is left as it is.
        /// </summary>
        private RunAllTerrainMoveType runAllTerrainMoveType;
        private bool isTurnRight;
        private bool isLastRound;
        private bool isPlayerRunForwardOnEndGame;
        /// <summary>
        /// Whether the last question was answered correctly, held until the ending sequence reports
        /// it.
        /// </summary>
        private bool answerLastRound;
        private AudioSource audioSource;
        /// <summary>
        /// Index of the next terrain prefab to spawn; it starts at 1 because OnStartGameplay spawns
        /// entry 0 directly.
        /// </summary>
        private int nextTerrainListIndex = 1;

        private void Awake()
        {
            canvas.worldCamera = Camera.main;
            audioSource = GetComponent<AudioSource>();
            BGMAudioSource.clip = correctBGM;
            // Keep the configured speed as the cruise target and start at zero, so the track holds
            // still during the countdown.
            beginRunAllTerrainSpeed = runAllTerrainSpeed;
            runAllTerrainSpeed = 0;
        }

        private void Start()
        {
            StartCoroutine(OnStartGameplay());
        }

        IEnumerator OnStartGameplay()
        {
            // Keep the prefab's X and Y but place it at the configured starting Z, parented under
            // the scrolling track.
            Vector3 firstTerrainPosition = new Vector3(terrainList[0].transform.position.x, terrainList[0].transform.position.y,
                firstTerrainPositionZ);
            Instantiate(terrainList[0], firstTerrainPosition, Quaternion.identity, runAllTerrain.transform);

            // spawn brand new gameplay prefab
            gamePlay = Instantiate(gamePlayPrefab, canvas.transform);
            // Gives the question UI a back-reference so it can call into this manager.
            gamePlay.SetGameManager(this);

            yield return new WaitForSeconds(1f);
            BGMAudioSource.Play();
            // Music starts one second in and fades to full volume over one second; the countdown
            // begins one second after that.
            BGMAudioSource.DOFade(1f, 1f);

            yield return new WaitForSeconds(1f);
            audioSource.PlayOneShot(countOnStartVoice);
            if (countOnStartGroup != null)
            {
                // Shows the countdown children one at a time and hides the previous one. Each
                // child stays for timeCountOnStart, and the whole group is hidden after the last
                // one.
                for (int i = 0; i < countOnStartGroup.transform.childCount; i++)
                {
                    countOnStartGroup.transform.GetChild(i).gameObject.SetActive(true);
                    if (i > 0)
                    {
                        countOnStartGroup.transform.GetChild(i - 1).gameObject.SetActive(false);
                    }
                    yield return new WaitForSeconds(timeCountOnStart);
                }
                countOnStartGroup.SetActive(false);
            }
            // Countdown finished: ramp the track up to cruise speed and unlock input.
            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL;
            blockDriveButton.SetActive(false);

            // Requires SetPlayer to have been called by now.
            player.GetComponent<Animator>().SetTrigger("run normal");
            player.GetComponent<Player>().GetRunAudioSource().Play();
        }

        void Update()
        {
            // Only one ramp runs per frame. Each ramp changes speed by its rate times deltaTime,
            // and once it passes its target it clamps to the target and switches to a settled
            // type. Example: with a cruise speed of 10 and a rate of 5, ACCELERATE_TO_NORMAL from
            // 0 reaches full speed in 2 seconds.
            if (runAllTerrainMoveType == RunAllTerrainMoveType.DECELERATE_TO_0 && runAllTerrainSpeed > 0)
            {
                runAllTerrainSpeed -= changeRunAllTerrainSpeedSpeed * Time.deltaTime;
                if (runAllTerrainSpeed < 0)
                {
                    runAllTerrainSpeed = 0;
                    // During the ending the player keeps running forward, so the switch to idle
                    // and the sound stop are skipped.
                    if (!isPlayerRunForwardOnEndGame)
                    {
                        player.GetComponent<Animator>().SetTrigger("idle");
                        player.GetComponent<Player>().GetRunAudioSource().Stop();
                    }
                    runAllTerrainMoveType = RunAllTerrainMoveType.STOP;
                }
            }
            else if (runAllTerrainMoveType == RunAllTerrainMoveType.ACCELERATE_TO_NORMAL
                && runAllTerrainSpeed < beginRunAllTerrainSpeed)
            {
                runAllTerrainSpeed += changeRunAllTerrainSpeedSpeed * Time.deltaTime;
                if (runAllTerrainSpeed > beginRunAllTerrainSpeed)
                {
                    runAllTerrainSpeed = beginRunAllTerrainSpeed;
                    runAllTerrainMoveType = RunAllTerrainMoveType.NORMAL;
                }
            }
            else if (runAllTerrainMoveType == RunAllTerrainMoveType.ACCELERATE_TO_NORMAL_2
                && runAllTerrainSpeed < beginRunAllTerrainSpeed)
            {
                runAllTerrainSpeed += changeRunAllTerrainSpeedSpeed2 * Time.deltaTime;
                if (runAllTerrainSpeed > beginRunAllTerrainSpeed)
                {
                    runAllTerrainSpeed = beginRunAllTerrainSpeed;
                    runAllTerrainMoveType = RunAllTerrainMoveType.NORMAL;
                }
            }
            else if (runAllTerrainMoveType == RunAllTerrainMoveType.DECELERATE_TO_NORMAL
                && runAllTerrainSpeed > beginRunAllTerrainSpeed)
            {
                runAllTerrainSpeed -= changeToMaxSpeedSpeed * Time.deltaTime;
                if (runAllTerrainSpeed < beginRunAllTerrainSpeed)
                {
                    runAllTerrainSpeed = beginRunAllTerrainSpeed;
                    runAllTerrainMoveType = RunAllTerrainMoveType.NORMAL;
                }
            }
            else if (runAllTerrainMoveType == RunAllTerrainMoveType.ACCELERATE_TO_MAX
                && runAllTerrainSpeed < beginRunAllTerrainSpeed * 3)
            {
                runAllTerrainSpeed += changeToMaxSpeedSpeed * Time.deltaTime;
                if (runAllTerrainSpeed > maxRunAllTerrainSpeed)
                {
                    runAllTerrainSpeed = maxRunAllTerrainSpeed;
                    runAllTerrainMoveType = RunAllTerrainMoveType.MAX;
                }
            }

            // Moves the track toward negative Z by speed times frame time, so the stationary
            // player appears to advance.
            runAllTerrain.transform.Translate(0, 0, -runAllTerrainSpeed * Time.deltaTime);

            if (isPlayerRunForwardOnEndGame)
            {
                // In the ending the player itself moves forward at a fixed speed while the track
                // slows.
                player.transform.position += new Vector3(0, 0, playerSpeedOnEndGame * Time.deltaTime);
            }
        }

        public void CollideObstacle1(GameObject other)
        {
            StartCoroutine(CollideObstacle1_(other));
        }

        /// <summary>
        /// Tree-trunk crash: block input and drop the track to speedWhenCollideObstacle. After
        /// delayWhenCollideObstacle, unlock input and ramp back up with the second rate.
        /// </summary>
        IEnumerator CollideObstacle1_(GameObject other)
        {
            blockDriveButton.SetActive(true);
            audioSource.PlayOneShot(treeTrunkCollideSound);

            player.GetComponent<Player>().GetRunAudioSource().Stop();
            player.GetComponent<Animator>().SetTrigger("crash 1");
            other.GetComponent<Animator>().SetTrigger("break");
            // Set directly, so the drop is immediate rather than ramped.
            runAllTerrainSpeed = speedWhenCollideObstacle;
            yield return new WaitForSeconds(delayWhenCollideObstacle);

            blockDriveButton.SetActive(false);
            player.GetComponent<Animator>().SetTrigger("run ice");
            player.GetComponent<Player>().GetRunAudioSource().Play();
            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL_2;
        }

        public void CollideObstacle2(GameObject other)
        {
            StartCoroutine(CollideObstacle2_(other));
        }

        /// <summary>
        /// Tree crash: the track stops dead. After delayBeforeWaveHand the user is prompted to tap,
        /// and running resumes on the tap or automatically after delayWhenPlayerWaveHand.
        /// </summary>
        IEnumerator CollideObstacle2_(GameObject other)
        {
            blockDriveButton.SetActive(true);
            audioSource.PlayOneShot(treeCollideSound);

            player.GetComponent<Player>().GetRunAudioSource().Stop();
            player.GetComponent<Animator>().SetTrigger("crash 1");
            other.GetComponent<Animator>().SetTrigger("break");
            runAllTerrainSpeed = 0f;
            yield return new WaitForSeconds(delayBeforeWaveHand);
            
            audioSource.PlayOneShot(tapItVoice);
            player.GetComponent<Animator>().SetTrigger("wave hand");
            guildingHand.SetActive(true);
            resumeButton.SetActive(true);
            yield return new WaitForSeconds(delayWhenPlayerWaveHand);
            // A tap has already run ResumeButton and hidden the button, so this check keeps the
            // resume from running twice.
            if (resumeButton.activeSelf)
            {
                ResumeButton();
            }
        }

        /// <summary>
        /// Restarts running after a full stop, hides the prompt and unlocks input. It runs either
        /// from the button or from the timeout in CollideObstacle2_.
        /// </summary>
        public void ResumeButton()
        {
            player.GetComponent<Player>().GetRunAudioSource().Play();
            player.GetComponent<Animator>().SetTrigger("run ice");
            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL_2;
            guildingHand.SetActive(false);
            resumeButton.SetActive(false);
            blockDriveButton.SetActive(false);
        }

        public void CollideObstacle3(GameObject other)
        {
            StartCoroutine(CollideObstacle3_(other));
        }

        /// <summary>
        /// Snowman crash: like the trunk crash, but shows the ice ball overlay, if one is assigned,
        /// for the length of the slowdown. The reaction starts one frame after the call.
        /// </summary>
        IEnumerator CollideObstacle3_(GameObject other)
        {
            yield return null;
            blockDriveButton.SetActive(true);
            audioSource.PlayOneShot(snowmanCollideSound);

            player.GetComponent<Player>().GetRunAudioSource().Stop();
            if (iceBallAnimObject != null)
            {
                iceBallAnimObject.SetActive(true);
            }
            player.GetComponent<Animator>().SetTrigger("rub eyes");
            other.GetComponent<Animator>().SetTrigger("break");
            runAllTerrainSpeed = speedWhenCollideObstacle;
            yield return new WaitForSeconds(delayWhenCollideObstacle);
            
            player.GetComponent<Animator>().SetTrigger("run ice");
            blockDriveButton.SetActive(false);
            if (iceBallAnimObject != null)
            {
                iceBallAnimObject.SetActive(false);
            }

            player.GetComponent<Player>().GetRunAudioSource().Play();
            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL_2;
        }

        public void CollideObstacle4(GameObject other)
        {
            StartCoroutine(CollideObstacle4_(other));
        }

        /// <summary>
        /// Stops the track, waits delayWhenCollideObstacle2, then ramps back with the second rate;
        /// no break trigger is sent to the obstacle here.
        /// </summary>
        IEnumerator CollideObstacle4_(GameObject other)
        {
            yield return null;
            blockDriveButton.SetActive(true);
            audioSource.PlayOneShot(snowmanCollideSound);

            player.GetComponent<Player>().GetRunAudioSource().Stop();
            player.GetComponent<Animator>().SetTrigger("crash 2");
            runAllTerrainSpeed = 0f;
            yield return new WaitForSeconds(delayWhenCollideObstacle2);

            blockDriveButton.SetActive(false);
            player.GetComponent<Player>().GetRunAudioSource().Play();
            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL_2;
        }

        public void QuestionTime()
        {
            StartCoroutine(QuestionTime_());
        }

        /// <summary>
        /// Shows the question, locks input and lets Update slow the track to a stop. After 2
        /// seconds the music begins a 2-second linear fade-out.
        /// </summary>
        IEnumerator QuestionTime_()
        {
            gamePlay.ShowQuestion();
            blockDriveButton.SetActive(true);
            runAllTerrainMoveType = RunAllTerrainMoveType.DECELERATE_TO_0;

            yield return new WaitForSeconds(2f);
            BGMAudioSource.DOFade(0f, 2f).SetEase(Ease.Linear);
        }

        public void ReceiveAnswer(bool isCorrect, bool isTurnRight, float delayAfterAnswer)
        {
            StartCoroutine(ReceiveAnswerCoroutine(isCorrect, isTurnRight, delayAfterAnswer));
        }

        /// <summary>
        /// On the last round the answer is stored and the end terrain is appended to the list; on
        /// other rounds it is reported right away. The entry to spawn next is then replaced with
        /// the correct or wrong branch, and both branch prefabs are moved to the side the user
        /// chose.
        /// </summary>
        IEnumerator ReceiveAnswerCoroutine(bool isCorrect, bool isTurnRight_, float delayAfterAnswer)
        {
            if (isLastRound)
            {
                answerLastRound = isCorrect;
                terrainList.Add(endGameTerrain);
            }
            else
            {
                eduMiniGame.OnRecievePlayerAnswer(isCorrect, Vector3.zero, false);
            }

            isTurnRight = isTurnRight_;
            if (isCorrect)
            {
                // Replaces the list entry that InstantiateNextTerrain will spawn next.
                terrainList[nextTerrainListIndex] = correctTerrain;
                player.GetComponent<Animator>().SetTrigger("happy");
                yield return new WaitForSeconds(delayAfterAnswer);
                BGMAudioSource.DOFade(1f, 2f);
            }
            else
            {
                terrainList[nextTerrainListIndex] = wrongTerrain;
                player.GetComponent<Animator>().SetTrigger("sad");
                yield return new WaitForSeconds(delayAfterAnswer);
                // A wrong answer switches to the other music track; ChangeToCorrectBGM switches
                // back.
                BGMAudioSource.clip = wrongBGM;
                BGMAudioSource.Play();
                BGMAudioSource.DOFade(1f, 2f);
            }

            // The prefabs' own X decides where their copies appear, because InstantiateNextTerrain
            // spawns each copy at its prefab's position.
            if (isTurnRight)
            {
                correctTerrain.transform.position = new Vector3(forkBranchPositionX, correctTerrain.transform.position.y,
                    correctTerrain.transform.position.z);
                wrongTerrain.transform.position = new Vector3(forkBranchPositionX, wrongTerrain.transform.position.y,
                    wrongTerrain.transform.position.z);
            }
            else
            {
                correctTerrain.transform.position = new Vector3(-forkBranchPositionX, correctTerrain.transform.position.y,
                    correctTerrain.transform.position.z);
                wrongTerrain.transform.position = new Vector3(-forkBranchPositionX, wrongTerrain.transform.position.y,
                    wrongTerrain.transform.position.z);
            }

            runAllTerrainMoveType = RunAllTerrainMoveType.ACCELERATE_TO_NORMAL;
            player.GetComponent<Animator>().SetTrigger("run normal");
            player.GetComponent<Player>().GetRunAudioSource().Play();
        }

        public void TurnWhenOnFork()
        {
            StartCoroutine(TurnWhenOnFork_());
        }

        /// <summary>
        /// Shifts the track away from the chosen side by forkBranchPositionX over turnForkTime,
        /// cancelling the branch offset, while the player slides to its lane position. Input
        /// unlocks when the turn ends. Example: with an offset of 8, a right turn moves the track 8
        /// toward negative X.
        /// </summary>
        IEnumerator TurnWhenOnFork_()
        {
            if (isTurnRight)
            {
                runAllTerrain.transform.DOMoveX(runAllTerrain.transform.position.x - forkBranchPositionX, turnForkTime)
                    .SetEase(Ease.InOutCubic);
                player.GetComponent<Animator>().SetTrigger("turn right 3s");
                player.transform.DOMoveX(player.GetComponent<Player>().GetChangeLanePosition(), turnForkTime);
            }
            else
            {
                runAllTerrain.transform.DOMoveX(runAllTerrain.transform.position.x + forkBranchPositionX, turnForkTime)
                    .SetEase(Ease.InOutCubic);
                player.GetComponent<Animator>().SetTrigger("turn left 3s");
                player.transform.DOMoveX(-player.GetComponent<Player>().GetChangeLanePosition(), turnForkTime);
            }

            yield return new WaitForSeconds(turnForkTime);
            blockDriveButton.SetActive(false);
        }

        public void InstantiateNextTerrain()
        {
            // Wraps back to the start once every entry has been spawned, so the list repeats.
            if (nextTerrainListIndex == terrainList.Count)
            {
                nextTerrainListIndex = 0;
            }

            // Spawned at the prefab's own world position, under the scrolling track.
            Instantiate(terrainList[nextTerrainListIndex], terrainList[nextTerrainListIndex].transform.position,
                Quaternion.identity, runAllTerrain.transform);
            nextTerrainListIndex++;
        }

        public float GetInstantiateTerrainPointZ()
        {
            return instantiateTerrainPointZ;
        }

        public float GetDestroyTerrainPointZ()
        {
            return destroyTerrainPointZ;
        }

        public void EndGame()
        {
            StartCoroutine(EndGameCoroutine());
        }

        /// <summary>
        /// Ending: centre the player and slow the track, then let the player run forward while its
        /// running sound fades, and fire the confetti. After that the ranking board is filled and
        /// animated, and the stored last-round answer is reported at the very end.
        /// </summary>
        IEnumerator EndGameCoroutine()
        {
            blockDriveButton.SetActive(true);
            player.transform.DOMoveX(0f, 1f);
            runAllTerrainMoveType = RunAllTerrainMoveType.DECELERATE_TO_0;
            yield return new WaitForSeconds(2f);
            
            isPlayerRunForwardOnEndGame = true;
            player.GetComponent<Player>().GetRunAudioSource().DOFade(0f, 4f);
            yield return new WaitForSeconds(4f);

            audioSource.PlayOneShot(confettiSound);
            endingConfetti.Play();
            endingConfetti1.Play();
            endingConfetti2.Play();
            yield return new WaitForSeconds(2f);

            // Three rival coin counts, each drawn from 0 to coinCount minus 1 (or 0 when coinCount
            // is 0), sorted ascending. The player's own count is therefore the highest whenever
            // coinCount is positive. Example: coinCount 5 might give 1, 3 and 4.
            List<int> bearCoinCount = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                bearCoinCount.Add(Random.Range(0, coinCount));
            }
            bearCoinCount.Sort();

            // Row i shows character i: child 1 is its avatar image, child 2 its name and child 3
            // its coin text. Rows after the first take bearCoinCount[i - 1], so this fills at most
            // four rows.
            for (int i = 0; i < rankingOrder.transform.childCount; i++)
            {
                rankingOrder.transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite =
                    createPrefabManager.GetCharacterPrefab(i).avatar;
                rankingOrder.transform.GetChild(i).GetChild(1).GetComponent<Image>().SetNativeSize();
                rankingOrder.transform.GetChild(i).GetChild(2).GetComponent<Text>().text =
                    createPrefabManager.GetCharacterPrefab(i).name;

                if (i != 0)
                {
                    rankingOrder.transform.GetChild(i).GetChild(3).GetComponent<Text>().text =
                        bearCoinCount[i - 1].ToString() + " x";
                }
            }

            // Row 0 is the player's row and shows the real coin count.
            rankingOrder.transform.GetChild(0).GetChild(3).GetComponent<Text>().text = coinCount.ToString() + " x";
            Instantiate(createPrefabManager.GetCharacterPrefab(0).animRanking, rankingGroup.transform);

            rankingGroup.GetComponent<RectTransform>().DOAnchorPosY(10, 1f);

            yield return new WaitForSeconds(1.5f);
            // Row 0 swaps its Y with each later row in turn, passing them one by one. The
            // 0.7-second wait matches the tween length, so each read of row 0's Y sees the
            // finished position. Example: rows at 0, -50 and -100 end at -100, 0 and -50.
            for (int i = 1; i < rankingOrder.transform.childCount; i++)
            {
                float playerRowY = rankingOrder.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
                rankingOrder.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(
                    rankingOrder.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y, 0.7f);
                rankingOrder.transform.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(playerRowY, 0.7f);
                audioSource.PlayOneShot(moveRankCharacterSound);
                yield return new WaitForSeconds(0.7f);
            }

            yield return new WaitForSeconds(delayFinishGame);
            // Only at this point is the last-round answer reported.
            eduMiniGame.OnRecievePlayerAnswer(answerLastRound, Vector3.zero, false);
        }

        public void TurnLeft()
        {
            player.GetComponent<Player>().TurnLeft();
        }

        public void TurnRight()
        {
            player.GetComponent<Player>().TurnRight();
        }

        public void ChangeRunAllTerrainMoveType(RunAllTerrainMoveType runAllTerrainMoveType_)
        {
            // Lets other code pick a ramp mode; Update applies it from the next frame on.
            runAllTerrainMoveType = runAllTerrainMoveType_;
        }

        public void ChangeRunAllTerrainSpeed(float speed)
        {
            // Sets the speed directly; any active ramp continues from this value.
            this.runAllTerrainSpeed = speed;
        }

        public GameObject GetCoinFlyTarget()
        {
            return coinFlyTarget;
        }

        public void IncreaseCoinCount(int count)
        {
            coinCount += count;
            // Keeps the on-screen counter in step with the running total.
            coinCountText.GetComponent<Text>().text = coinCount.ToString();
        }

        public void SetPlayer(GameObject player_)
        {
            player = player_;
        }

        public void ChangeToCorrectBGM()
        {
            StartCoroutine(ChangeToCorrectBGMCoroutine());
        }

        /// <summary>
        /// Fades out over one second, swaps back to the normal track and fades it in over one
        /// second.
        /// </summary>
        IEnumerator ChangeToCorrectBGMCoroutine()
        {
            BGMAudioSource.DOFade(0f, 1f);
            yield return new WaitForSeconds(1f);
            BGMAudioSource.clip = correctBGM;
            BGMAudioSource.Play();
            BGMAudioSource.DOFade(1f, 1f);
        }

        public void SetCreatePrefabManager(CreatePrefabManager createPrefabManager_)
        {
            createPrefabManager = createPrefabManager_;
        }

        public void SetGamePlayPrefab(Gameplay gamePlayPrefab_)
        {
            gamePlayPrefab = gamePlayPrefab_;
        }

        public void SetIsLastRound()
        {
            // Makes the next ReceiveAnswer store its result and append the end terrain instead of
            // reporting the answer right away.
            isLastRound = true;
        }

        public void SetEduMiniGame(EduMiniGame eduMiniGame_)
        {
            eduMiniGame = eduMiniGame_;
        }
    }
}
