using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// Root of a framework mini-game (the object named "MiniGame"). It runs the game states, times
    /// each turn, takes the player's answers, and reports one point per turn, the final score and
    /// the end of the game to whoever registered for them (the lesson player or a category screen).
    /// </summary>
    public partial class EduMiniGame : MonoBehaviour
    {
        public delegate void GameEndCallback(int gameID);
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);
        public delegate void AnswerCallback(bool isCorrect, Vector3 pos);
        public delegate void PairingCallback(bool result);

        public eGameRuleType mGameRule = eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ;
        /// <summary>One entry per turn; the game ends after as many answers as there are turns.</summary>
        public List<string> mListTurnContents = new List<string>();
        /// <summary>Seconds a turn may last; 0 or less means no limit. A turn that runs out counts as wrong.</summary>
        public float mLimitTime = 0f;
        /// <summary>The countdown object shows once a turn has lasted this long.</summary>
        public float mStartShowCountdownTime = 999f;
        public GameObject mCountdownObj;
        public float mDelayEndGame = 2f;
        /// <summary>Choices whose places are shuffled after each answer.</summary>
        public List<Transform> mListChoices = new List<Transform>();

        private GameState mState = GameState.State_Init;
        private int mGameId;
        private int mCurrentTurn;
        private int mNumOfCorrect, mNumOfWrong, mNumOfTimeout;
        private float mTurnTime, mPlayTime;
        private bool mIsPaused;
        private readonly List<int> mListTurnScore = new List<int>();
        private readonly List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        private readonly List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        private readonly List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        private readonly List<AnswerCallback> mListAnswerCallback = new List<AnswerCallback>();
        private readonly List<PairingCallback> mListPairingCallback = new List<PairingCallback>();

        public void SetGameId(int id) { mGameId = id; }
        public int GetGameID() { return mGameId; }
        public GameState GetGameState() { return mState; }
        public int GetNumOfCorrect() { return mNumOfCorrect; }
        public int GetNumOfWrong() { return mNumOfWrong; }

        public void RegisterEndgame(GameEndCallback cb) { mListEndGameCallback.Add(cb); }
        public void RegisterUpPointHandler(UpPointHanler h) { mListUpPointHandler.Add(h); }
        public void RegisterUpFinalPointHandler(UpFinalPointHanler h) { mListUpFinalPointHandler.Add(h); }
        public void RegisterAnswerCallback(AnswerCallback cb) { mListAnswerCallback.Add(cb); }
        public void RegisterPairingCallback(PairingCallback cb) { mListPairingCallback.Add(cb); }

        private int NumOfTurn { get { return Mathf.Max(1, mListTurnContents.Count); } }

        /// <summary>
        /// Starts the intro actions. The intro's last action moves the game to play; a game with no
        /// intro action goes to play at once.
        /// </summary>
        public void StartIntro()
        {
            mCurrentTurn = 0;
            mNumOfCorrect = mNumOfWrong = mNumOfTimeout = 0;
            mListTurnScore.Clear();
            mPlayTime = 0;
            SetState(GameState.State_Intro);
            if (mState == GameState.State_Intro && !HasAction(eComponentRunType.GAME_STATE_INTRO))
            {
                SetState(GameState.State_GamePlay);
            }
        }

        public void OnPauseGame() { mIsPaused = true; }
        public void OnResumeGame() { mIsPaused = false; }

        /// <summary>Sets the state and hands it to every character and action sequence of the game.</summary>
        public void SetState(GameState state)
        {
            mState = state;
            if (state == GameState.State_GamePlay)
            {
                mTurnTime = 0;
            }
            foreach (GameCharacterComponent character in GetComponentsInChildren<GameCharacterComponent>())
            {
                character.OnRecieveGameState(state);
            }
            foreach (ActionSequence sequence in GetComponentsInChildren<ActionSequence>())
            {
                if (sequence.GetComponent<GameCharacterComponent>() == null)
                {
                    sequence.OnRecieveGameState(state);
                }
            }
        }

        /// <summary>Moves the choices to each other's places, so the right one is not always in the same spot.</summary>
        public void UpdateChoices()
        {
            for (int i = mListChoices.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                Vector3 pos = mListChoices[i].localPosition;
                mListChoices[i].localPosition = mListChoices[j].localPosition;
                mListChoices[j].localPosition = pos;
            }
        }

        /// <summary>
        /// Each answer closes a turn: 100 points if correct, else 0. After the last turn the final
        /// score (the average) is reported and the game ends after mDelayEndGame seconds.
        /// </summary>
        public void OnRecievePlayerAnswer(bool isCorrect, Vector3 pos, bool isISpeak = false)
        {
            if (mState != GameState.State_GamePlay)
            {
                return;
            }
            if (isCorrect) mNumOfCorrect++; else mNumOfWrong++;
            foreach (AnswerCallback cb in mListAnswerCallback.ToArray()) cb(isCorrect, pos);
            if (mGameRule == eGameRuleType.GAME_RULE_PAIRING)
            {
                foreach (PairingCallback cb in mListPairingCallback.ToArray()) cb(isCorrect);
            }
            int score = isCorrect ? 100 : 0;
            mListTurnScore.Add(score);
            string content = mCurrentTurn < mListTurnContents.Count ? mListTurnContents[mCurrentTurn] : "";
            foreach (UpPointHanler h in mListUpPointHandler) h(mGameId, mCurrentTurn, content, score, (int)mPlayTime, TypeGame(), RateTimeOut());
            mCurrentTurn++;
            mTurnTime = 0;
            if (mCurrentTurn >= NumOfTurn)
            {
                int total = 0;
                foreach (int s in mListTurnScore) total += s;
                int finalScore = total / mListTurnScore.Count;
                foreach (UpFinalPointHanler h in mListUpFinalPointHandler) h(mGameId, finalScore, (int)mPlayTime, TypeGame(), RateTimeOut());
                SetState(GameState.State_Result);
                StartCoroutine(EndGame());
            }
        }

        private IEnumerator EndGame()
        {
            yield return new WaitForSeconds(mDelayEndGame);
            foreach (GameEndCallback cb in mListEndGameCallback.ToArray()) cb(mGameId);
        }

        private string TypeGame() { return mGameRule.ToString(); }

        private string RateTimeOut() { return mNumOfTimeout + "/" + NumOfTurn; }

        private bool HasAction(eComponentRunType runType)
        {
            foreach (ActionSequence sequence in GetComponentsInChildren<ActionSequence>())
            {
                if (sequence.HasAction(runType)) return true;
            }
            return false;
        }

        void Update()
        {
            if (mIsPaused || mState != GameState.State_GamePlay)
            {
                return;
            }
            mPlayTime += Time.deltaTime;
            mTurnTime += Time.deltaTime;
            if (mCountdownObj != null)
            {
                mCountdownObj.SetActive(mTurnTime >= mStartShowCountdownTime);
            }
            if (mLimitTime > 0 && mTurnTime >= mLimitTime)
            {
                mNumOfTimeout++;
                OnRecievePlayerAnswer(false, Vector3.zero);
            }
        }
    }
}
