using System.Collections.Generic;
using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// Root of the game loaded from its bundle by the lesson player: holds the bundle, the step's
    /// game id and the lesson player's callbacks, and hands each turn's point, the final score and
    /// the end of the game to them.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public delegate void GameEndCallback(int gameID);
        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
        public delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);

        private readonly List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        private readonly List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        private readonly List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        private AssetBundle mBundleData;
        private int mGameId;

        /// <summary>Raised with the traced shape once it is built, so the helping hand can walk its nodes.</summary>
        public event System.Action<GameObject> OnFinishInitializing;

        public void FinishInitializing(GameObject shape)
        {
            OnFinishInitializing?.Invoke(shape);
        }

        public void SetBundleData(AssetBundle b) { mBundleData = b; }
        public void SetGameID(int id) { mGameId = id; }
        public void RegisterEndgame(GameEndCallback cb) { mListEndGameCallback.Add(cb); }
        public void RegisterUpPointHandler(UpPointHanler h) { mListUpPointHandler.Add(h); }
        public void RegisterUpFinalPointHandler(UpFinalPointHanler h) { mListUpFinalPointHandler.Add(h); }

        public void DeliverPoint(int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpPointHanler h in mListUpPointHandler) h(mGameId, turn, turnContent, score, time, typeGame, rateTimeOut);
        }

        public void DeliverFinalPoint(int score, int time, string typeGame, string rateTimeOut)
        {
            foreach (UpFinalPointHanler h in mListUpFinalPointHandler) h(mGameId, score, time, typeGame, rateTimeOut);
        }

        /// <summary>Frees the bundle (keeping what is in use) and tells the lesson player the game is over.</summary>
        public void EndGame()
        {
            if (mBundleData != null)
            {
                mBundleData.Unload(false);
                mBundleData = null;
            }
            foreach (GameEndCallback cb in mListEndGameCallback.ToArray()) cb(mGameId);
        }
    }
}
