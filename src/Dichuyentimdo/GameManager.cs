/*
 * Runs a grid-movement minigame on a UI board: the player steps one cell per direction button,
 * bumps into obstacles, triggers bombs, and collects answer items into matching result boxes.
 * GenerateMap builds the cell grid and spawns items at Start, and DelayBeforeGameplay then unlocks
 * play. Update advances the guide, countdown and question-replay timers only while gameState is
 * Playing. MoveCoroutine, CollideAnswer and ContinueMoveGameplay switch gameState between Pause
 * and Playing around each animation. When the player idles, FindPath runs a breadth-first search
 * from currentPosition to the nearest answer and lays looping arrows along that route.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Dichuyentimdo
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds of Playing time before the round ends by itself; time spent in Pause is not
        /// counted, because Update only advances the counter while Playing.
        /// </summary>
        [SerializeField] int timeOut;
        [SerializeField] int delayBeforeGameplay;
        /// <summary>
        /// Seconds of Playing time without a move before FindPath shows guide arrows; MoveCoroutine
        /// resets this timer.
        /// </summary>
        [SerializeField] int timeGuilding;
        [SerializeField] int timeReplayQuestion;
        [SerializeField] bool haveIspeak;
        [SerializeField] List<Item> itemsList;
        [SerializeField] List<ResultInfo> resultInfoList;
        [SerializeField] Vector2 gameBoardSize;
        [SerializeField] GameObject player;
        [SerializeField] Vector2 beginPlayerPosition;
        [SerializeField] Vector2 playerOffset;
        [SerializeField] GameObject gameBoardObject;
        [SerializeField] GameObject blockInput;
        [SerializeField] GameObject blockInput2;
        [SerializeField] GameObject instantiateGroup;
        [SerializeField] GameObject resultBox;
        [SerializeField] GameObject arrowPrefab;
        [SerializeField] GameObject arrowGroup;
        [SerializeField] GameObject countDownSlider;
        [SerializeField] float walkTime;
        /// <summary>
        /// Multiplies direction_ to set how far the player lunges toward a blocked cell before the
        /// hit animation plays.
        /// </summary>
        [SerializeField] float distanceCollideObstacle;
        [SerializeField] float timeGetHit1;
        [SerializeField] float timeGetHit2;
        [SerializeField] float timeBomb1;
        [SerializeField] float timeBomb2;
        [SerializeField] float answerMoveTime;
        [SerializeField] float collideAnswerTime;
        [SerializeField] float guildingArrowMoveTime;
        [SerializeField] float countDownSliderChangeTime;
        [SerializeField] float answerScaleTarget;
        [SerializeField] float answerScaleTime;
        /// <summary>
        /// Tells which way the side-run animation faces; MoveCoroutine mirrors the player for the
        /// opposite side.
        /// </summary>
        [SerializeField] bool isAnimWalkRight;

        [Header("Audio")]
        [SerializeField] AudioClip runSound;
        [SerializeField] AudioClip moveButtonSound;
        [SerializeField] AudioClip collideObstacleSound;
        [SerializeField] AudioClip bombSound;
        [SerializeField] AudioClip correctSound;
        [SerializeField] AudioSource replayQuestionAudioSource;
        AudioSource audioSource;

        [SerializeField] ParticleSystem starEffect;

        GameState gameState = GameState.Pause;
        /// <summary>
        /// Indexed [x, y], where x runs across gameBoardSize.x and y across gameBoardSize.y, the
        /// same as currentPosition.
        /// </summary>
        GameBoardCell[,] gameBoard;
        Vector2 currentPosition;
        Vector2 nextPosition;
        Vector2 direction_;
        /// <summary>
        /// Parent link for each cell in the path search, with (-1, -1) meaning not yet visited.
        /// </summary>
        Vector2[,] findPath;
        Queue<Vector2> pathQueue;
        bool playerIsInverse;
        /// <summary>
        /// Keeps FindPath from running again every frame once it has run; only a new move clears
        /// it.
        /// </summary>
        bool findPathShowing;
        int currentAnswerNumber;
        float currentTimeGuilding;
        float currentTimeCountdown;
        float currentTimeReplayQuestion;

        [SerializeField] MiniGameFrameWork.EduMiniGame eduMiniGame;
        [SerializeField] IspeakController ispeakController;

        Dictionary<string, ResultInfo> resultInfoDictionary;

        /// <summary>
        /// Dictionary.Add throws if two ResultInfo entries share a name, so the names in
        /// resultInfoList must be unique.
        /// </summary>
        void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            currentPosition = beginPlayerPosition;
            resultInfoDictionary = new Dictionary<string, ResultInfo>();
            foreach(ResultInfo resultInfo in resultInfoList)
            {
                resultInfoDictionary.Add(resultInfo.name, resultInfo);
            }
            // Allocated once here, and FindPath resets its contents before each search.
            findPath = new Vector2[(int)gameBoardSize.x, (int)gameBoardSize.y];
            pathQueue = new Queue<Vector2>();   
        }

        void Start()
        {
            GenerateMap();
            StartCoroutine(DelayBeforeGameplay());
        }

        /// <summary>
        /// Input stays blocked and timers stay idle until this delay ends. After that, every
        /// spawned answer item pulses in scale forever.
        /// </summary>
        IEnumerator DelayBeforeGameplay()
        {
            yield return new WaitForSeconds(delayBeforeGameplay);
            gameState = GameState.Playing;
            blockInput.SetActive(false);

            foreach(Transform item in instantiateGroup.transform)
            {
                if (item.name.StartsWith("Answer"))
                {
                    item.DOScale(answerScaleTarget, answerScaleTime)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
                }
            }
        }

        void Update()
        {
            if (gameState == GameState.Playing)
            {
                currentTimeGuilding += Time.deltaTime;
                currentTimeCountdown += Time.deltaTime;
                currentTimeReplayQuestion += Time.deltaTime;
                if(currentTimeGuilding>timeGuilding && !findPathShowing)
                {
                    FindPath();
                }
                // The sliders fall from 1 to 0 over the last countDownSliderChangeTime seconds.
                // For example, with timeOut 60, a change time of 10 and a countdown of 55, the
                // value is (60-55)/10 = 0.5.
                if(currentTimeCountdown > timeOut - countDownSliderChangeTime && gameState == GameState.Playing)
                {
                    countDownSlider.SetActive(true);
                    countDownSlider.transform.GetChild(0).GetComponent<Slider>().value = (timeOut - currentTimeCountdown) / countDownSliderChangeTime;
                    countDownSlider.transform.GetChild(1).GetComponent<Slider>().value = (timeOut - currentTimeCountdown) / countDownSliderChangeTime;

                }
                // The question audio replays every timeReplayQuestion seconds of Playing time, and
                // the counter restarts after each replay.
                if(currentTimeReplayQuestion > timeReplayQuestion)
                {
                    currentTimeReplayQuestion = 0f;
                    replayQuestionAudioSource.Play();
                }
                // On timeout the game pauses, blocks input and reports to eduMiniGame the same way
                // ContinueMoveGameplay does when every box is answered.
                if (currentTimeCountdown > timeOut)
                {
                    gameState = GameState.Pause;
                    blockInput.SetActive(true);
                    eduMiniGame.OnRecievePlayerAnswer(true, Vector3.zero, false);
                }
            }
        }

        /// <summary>
        /// Expects "Left", "Right", "Up" or "Down". Any other string leaves direction_ at its value
        /// from the previous move.
        /// </summary>
        public void Move(string direction)
        {
            StartCoroutine(MoveCoroutine(direction));
        }

        IEnumerator MoveCoroutine(string direction)
        {
            // Removes the guide arrows left by FindPath, and resetting the guide timer lets them
            // reappear after a new idle period.
            while(arrowGroup.transform.childCount > 0)
            {
                DestroyImmediate(arrowGroup.transform.GetChild(0).gameObject);
            }
            currentTimeGuilding = 0f;
            findPathShowing = false;
            // Pausing stops all three timers for the length of the move animation; each branch
            // below decides when Playing resumes.
            gameState = GameState.Pause;
            countDownSlider.SetActive(false);
            blockInput.SetActive(true);
            audioSource.PlayOneShot(moveButtonSound);
            audioSource.PlayOneShot(runSound);
            switch (direction)
            {
                case "Left":
                    direction_ = Vector2.left;
                    player.GetComponent<Animator>().SetTrigger("run side");
                    if(isAnimWalkRight)
                    {
                        // The side animation faces right here, so a left move turns the player 180
                        // degrees on Y. playerIsInverse makes sure the turn is undone after the
                        // move.
                        player.transform.Rotate(0, 180, 0);
                        playerIsInverse = true;
                    }
                    break;
                case "Right":
                    direction_ = Vector2.right;
                    player.GetComponent<Animator>().SetTrigger("run side");
                    if (!isAnimWalkRight)
                    {
                        player.transform.Rotate(0, 180, 0);
                        playerIsInverse = true;
                    }
                    break;
                case "Up":
                    direction_ = Vector2.up;
                    player.GetComponent<Animator>().SetTrigger("run up");
                    break;
                case "Down":
                    direction_ = Vector2.down;
                    player.GetComponent<Animator>().SetTrigger("run down");
                    break;
            }
            nextPosition = currentPosition + direction_;
            switch (CheckItemType(nextPosition))
            {
                // Blocked cell: the player lunges partway toward it, plays the hit animation and
                // returns, and currentPosition does not change.
                case ItemType.Obstacle:
                    player.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)currentPosition.x, (int)currentPosition.y].rectPosition + direction_ * distanceCollideObstacle + playerOffset, timeGetHit1)
                        .SetEase(Ease.Linear);
                    yield return new WaitForSeconds(timeGetHit1);
                    audioSource.PlayOneShot(collideObstacleSound);
                    player.GetComponent<Animator>().SetTrigger("hit");
                    player.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)currentPosition.x, (int)currentPosition.y].rectPosition + direction_ + playerOffset, walkTime);
                    yield return new WaitForSeconds(timeGetHit2);
                    player.GetComponent<Animator>().SetTrigger("idle");
                    blockInput.SetActive(false);
                    gameState = GameState.Playing;
                    break;
                // The player walks onto the bomb. After timeBomb1 the bomb is hidden and removed
                // from its cell, so that cell counts as empty afterwards.
                case ItemType.Bomb:
                    player.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)nextPosition.x, (int)nextPosition.y].rectPosition + playerOffset, walkTime);
                    yield return new WaitForSeconds(timeBomb1);
                    gameBoard[(int)nextPosition.x, (int)nextPosition.y].item.SetActive(false);
                    gameBoard[(int)nextPosition.x, (int)nextPosition.y].item = null;
                    audioSource.PlayOneShot(bombSound);
                    player.GetComponent<Animator>().SetTrigger("bomb");
                    yield return new WaitForSeconds(timeBomb2);
                    currentPosition = nextPosition;
                    blockInput.SetActive(false);
                    gameState = GameState.Playing;
                    break;
                // CollideAnswer runs alongside the walk. gameState is left at Pause here, so only
                // CollideAnswer or ContinueMoveGameplay can resume play.
                case ItemType.Answer:
                    StartCoroutine(CollideAnswer());
                    player.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)nextPosition.x, (int)nextPosition.y].rectPosition + playerOffset, walkTime);
                    yield return new WaitForSeconds(walkTime);
                    player.GetComponent<Animator>().SetTrigger("idle");
                    currentPosition = nextPosition;
                    blockInput.SetActive(false);
                    break;
                case ItemType.None:
                    player.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)nextPosition.x, (int)nextPosition.y].rectPosition + playerOffset, walkTime);
                    yield return new WaitForSeconds(walkTime);
                    player.GetComponent<Animator>().SetTrigger("idle");
                    currentPosition = nextPosition;
                    blockInput.SetActive(false);
                    gameState = GameState.Playing;
                    break;
            }
            if (playerIsInverse)
            {
                player.transform.Rotate(0, 180, 0);
                playerIsInverse = false;
            }
        }

        /// <summary>
        /// Classifies a cell by the name prefix of the object placed in it. Anything off the board
        /// counts as an obstacle, so movement and the path search both stop at the edges.
        /// </summary>
        ItemType CheckItemType(Vector2 position_)
        {
            // Coordinates move in single steps from an on-board cell, so the first off-board value
            // on the high side equals the board size exactly.
            if(position_.x < 0 || position_.x == gameBoardSize.x || position_.y < 0 || position_.y == gameBoardSize.y)
            {
                return ItemType.Obstacle;
            }
            else if(gameBoard[(int)position_.x, (int)position_.y].item != null)
            {
                if (gameBoard[(int)position_.x, (int)position_.y].item.name.StartsWith("Obstacle"))
                {
                    return ItemType.Obstacle;
                }
                else if (gameBoard[(int)position_.x, (int)position_.y].item.name.StartsWith("Bomb"))
                {
                    return ItemType.Bomb;
                }
                else if (gameBoard[(int)position_.x, (int)position_.y].item.name.StartsWith("Answer"))
                {
                    return ItemType.Answer;
                }
            }
            return ItemType.None;
        }

        /// <summary>
        /// After collideAnswerTime, looks for a result box child whose name appears inside the
        /// answer item's name. For each match it flies the item into that box, reveals the box,
        /// plays its voice, then hands off to ispeak or to ContinueMoveGameplay.
        /// </summary>
        IEnumerator CollideAnswer()
        {
            yield return new WaitForSeconds(collideAnswerTime);
            // Reads nextPosition after the delay, which still points at the answer cell because
            // input stays blocked until the walk ends.
            GameObject nextItem = gameBoard[(int)nextPosition.x, (int)nextPosition.y].item;
            for (int i=0; i< resultBox.transform.childCount; i++)
            {
                if (nextItem.name.Contains(resultBox.transform.GetChild(i).name))
                {
                    gameState = GameState.Pause;
                    currentAnswerNumber++;
                    replayQuestionAudioSource.Stop();
                    blockInput2.SetActive(true);
                    // The name is saved before the rename below, because it is the key into
                    // resultInfoDictionary.
                    string currentResultName = resultBox.transform.GetChild(i).name;
                    starEffect.transform.position = nextItem.transform.position;
                    starEffect.Play();
                    audioSource.PlayOneShot(correctSound);
                    // The rename keeps a later answer from matching this box again.
                    resultBox.transform.GetChild(i).name = "Answered*";
                    nextItem.transform.DOMove(resultBox.transform.GetChild(i).position, answerMoveTime);
                    yield return new WaitForSeconds(answerMoveTime);
                    nextItem.SetActive(false);
                    gameBoard[(int)nextPosition.x, (int)nextPosition.y].item = null;

                    resultBox.transform.GetChild(i).GetChild(0).GetChild(0).DOScale(1f, 1f);
                    yield return new WaitForSeconds(1f);

                    audioSource.PlayOneShot(resultInfoDictionary[currentResultName].voice);
                    yield return new WaitForSeconds(1f);

                    // With ispeak enabled, this coroutine does not resume play; gameplay stays
                    // paused until ContinueMoveGameplay is called from elsewhere.
                    if (haveIspeak)
                    {
                        ispeakController.TurnOnIspeak(resultInfoDictionary[currentResultName].name, resultInfoDictionary[currentResultName].ispeakSprite, resultInfoDictionary[currentResultName].voice);
                    }
                    else
                    {
                        ContinueMoveGameplay();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Ends the game once the number of answers collected equals the number of result box
        /// children, for example the 3rd answer with 3 boxes. Otherwise it unblocks input and
        /// resumes Playing.
        /// </summary>
        public void ContinueMoveGameplay()
        {
            if(currentAnswerNumber == resultBox.transform.childCount)
            {
                eduMiniGame.OnRecievePlayerAnswer(true, Vector3.zero, false);
                player.GetComponent<Animator>().SetTrigger("bravo");
            }
            else
            {
                blockInput2.SetActive(false);
                gameState = GameState.Playing;
            }
        }

        /// <summary>
        /// Marks every cell unvisited, empties the queue and starts the breadth-first search at the
        /// player's cell. If no answer is reachable, no arrows appear until the next move.
        /// </summary>
        void FindPath()
        {
            findPathShowing = true;
            for (int i= 0; i< gameBoardSize.y; i++)
            {
                for (int j= 0; j< gameBoardSize.x; j++)
                {
                    findPath[j, i] = new Vector2(-1, -1);
                }
            }
            pathQueue.Clear();
            CheckFindPath((int)currentPosition.x, (int)currentPosition.y);
        }

        /// <summary>
        /// Handles one cell of the breadth-first search and then recurses on the next queued cell,
        /// so the recursion grows one level per visited cell. Obstacles, bombs and off-board cells
        /// are never entered. The first answer found is the nearest one by step count.
        /// </summary>
        void CheckFindPath(int x, int y)
        {
            for (int i=-1; i<=1; i++)
            {
                    for (int j = -1; j <= 1; j++)
                    {
                        // Keeps only the four orthogonal neighbours, in the order down, left,
                        // right, up.
                        if(Mathf.Abs(j) != Mathf.Abs(i))
                        {
                            switch (CheckItemType(new Vector2(x + j, y + i)))
                            {
                                case ItemType.Obstacle:
                                    break;
                                case ItemType.Bomb:
                                    break;
                                case ItemType.Answer:
                                    findPath[x + j, y + i] = new Vector2(x, y);
                                    Vector2 currentCell = new Vector2(x + j, y + i);
                                    Vector2 previousCell = new Vector2(x, y);
                                    // Follows parent links back from the answer to the player and
                                    // spawns one arrow per step. For example, with the player at
                                    // (0,0) and an answer at (2,0), the arrows go (1,0)→(2,0) and
                                    // then (0,0)→(1,0), and the loop stops on reaching (0,0).
                                    while (currentCell != currentPosition)
                                    {
                                        GameObject newArrow = Instantiate(arrowPrefab, arrowGroup.transform);
                                        // The unrotated prefab is used for upward steps; the other
                                        // three directions rotate it about Z.
                                        if (currentCell - previousCell == Vector2.right)
                                        {
                                            newArrow.transform.Rotate(0, 0, -90);
                                        }
                                        else if (currentCell - previousCell == Vector2.left)
                                        {
                                            newArrow.transform.Rotate(0, 0, 90);
                                        }
                                        else if (currentCell - previousCell == Vector2.down)
                                        {
                                            newArrow.transform.Rotate(0, 0, 180);
                                        }
                                        newArrow.GetComponent<RectTransform>().anchoredPosition = gameBoard[(int)previousCell.x, (int)previousCell.y].rectPosition;
                                        // Each arrow slides from the parent cell to the child cell
                                        // and restarts, looping without end until MoveCoroutine
                                        // destroys it.
                                        newArrow.GetComponent<RectTransform>().DOAnchorPos(gameBoard[(int)currentCell.x, (int)currentCell.y].rectPosition, guildingArrowMoveTime).SetLoops(-1);
                                        currentCell = previousCell;
                                        previousCell = findPath[(int)previousCell.x, (int)previousCell.y];
                                    }
                                    return;
                                case ItemType.None:
                                    // Only unvisited cells get a parent and a place in the queue,
                                    // so each empty cell is expanded at most once per search.
                                    if (findPath[x + j, y + i] == new Vector2(-1, -1))
                                    {
                                        findPath[x + j, y + i] = new Vector2(x, y);
                                        pathQueue.Enqueue(new Vector2(x + j, y + i));
                                    }
                                    break;
                            }
                        }
                    }
            }
            if(pathQueue.Count > 0)
            {
                Vector2 currentCell = pathQueue.Dequeue();
                CheckFindPath((int)currentCell.x, (int)currentCell.y);
            }
        }

        /// <summary>
        /// Also runs from the Inspector context menu. Existing spawned items are destroyed first,
        /// so rebuilding does not duplicate them.
        /// </summary>
        [ContextMenu("Generate Map")]
        void GenerateMap()
        {
            while(instantiateGroup.transform.childCount > 0)
            {
                DestroyImmediate(instantiateGroup.transform.GetChild(0).gameObject);
            }
            gameBoard = new GameBoardCell[(int)gameBoardSize.x, (int)gameBoardSize.y];
            for (int i = 0; i < gameBoardSize.y; i++)
            {
                for (int j = 0; j < gameBoardSize.x; j++)
                {
                    gameBoard[j, i] = new GameBoardCell();
                    // Board children are read row by row. For example, with a width of 5, cell
                    // (2,1) takes the position of child 1*5+2 = 7.
                    gameBoard[j, i].rectPosition = gameBoardObject.transform.GetChild(i*(int)gameBoardSize.x+j).GetComponent<RectTransform>().anchoredPosition;
                }
            }
            player.GetComponent<RectTransform>().anchoredPosition = gameBoard[(int)beginPlayerPosition.x, (int)beginPlayerPosition.y].rectPosition + playerOffset;
            foreach (Item item in itemsList)
            {
                for (int i=0; i<item.cellPositions.Count; i++)
                {
                    // An item's cellPositions entries must lie on the board, and a later entry on
                    // the same cell replaces the earlier cell reference.
                    gameBoard[(int)item.cellPositions[i].x, (int)item.cellPositions[i].y].item = Instantiate(item.prefab, instantiateGroup.transform);
                    gameBoard[(int)item.cellPositions[i].x, (int)item.cellPositions[i].y].item.GetComponent<RectTransform>().anchoredPosition = gameBoard[(int)item.cellPositions[i].x, (int)item.cellPositions[i].y].rectPosition + item.offset;
                }
            }
        }
    }
}
