/*
 * Base class for the mini-games. A host sets the level and bundle, registers callbacks and calls
 * SetupGame, which runs the subclass's Init. StartPlay fires the start callbacks and turns on the
 * play timer, which Update advances until IsGameFinished is true. A game ends in one of three
 * ways. ForceQuit unloads the bundle with its assets and reports isDone false. GameDone uploads a
 * fixed score, fires the final-point handlers and reports isDone true. ForceQuitToMHBL unloads the
 * bundle and loads a scene without notifying anyone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;

public abstract class IBabiGame : MonoBehaviour, BabiGameInteface, IBigGame
{
    public delegate void GameEndCallback(int gameID, float playTime, bool isDone);
    public delegate void StarGameCallback(int gameID);

    /// <summary>
    /// Callbacks are kept in registration order and invoked in that order.
    /// </summary>
    private List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
    private List<StarGameCallback> mListStartGameCallback = new List<StarGameCallback>();
    private List<IBigGame.UpPointHanler> mListUpPointHandler = new List<IBigGame.UpPointHanler>();
    private List<IBigGame.UpFinalPointHanler> mListUpFinalPointHandler = new List<IBigGame.UpFinalPointHanler>();

    public int _gameId { get; set; }
    /// <summary>
    /// Set by SetLevel or by Init; subclasses read it when choosing level data.
    /// </summary>
    public int _level  { get; private set; }
    public int _characterId { get; set; } = -1;
    
    protected float _playTime;
    protected bool _isGameStarted;
    protected AssetBundle _bundleData;
    [SerializeField] protected string _trackingGameId;
    /// <summary>
    /// Passed as the game-type argument to every point handler.
    /// </summary>
    private readonly string _stringGameType = "SupperMarket";

    public void SetLevel(int level)
    {
        _level = level;
    }

    public void SetBundle(AssetBundle b)
	{
        _bundleData = b;
	}

    public void BindEndGameCallback(GameEndCallback callback)
    {
        mListEndGameCallback.Add(callback);
    }

    public void SetGameID(int id)
    {
        _gameId = id;
    }

    public void SetAssetBundle(AssetBundle b)
    {
        SetBundle(b);
    }

    /// <summary>The lesson player's end handler, called at the game's end, finished or quit.</summary>
    public void RegisterEndgame(IBigGame.GameEndCallback cb)
    {
        // Adapts the host's callback to the internal one, dropping playTime and isDone.
        BindEndGameCallback((gameID, playTime, isDone) => cb(gameID));
    }

    public void RegisterUpPointHandler(IBigGame.UpPointHanler h)
    {
        mListUpPointHandler.Add(h);
    }

    public void RegisterUpFinalPointHandler(IBigGame.UpFinalPointHanler h)
    {
        mListUpFinalPointHandler.Add(h);
    }

    /// <summary>
    /// Starts Init without awaiting it, so the method returns before loading finishes.
    /// </summary>
    public void SetupGame()
    {
        InitGame(_level).Forget();
    }

    /// <summary>A turn's point, to the handlers registered for it, with the play time so far.</summary>
    protected void UpTurnPoint(int turn, string turnContent, int score)
    {
        foreach (var h in mListUpPointHandler)
        {
            // Play time is truncated to whole seconds, so 12.9 is reported as 12.
            h(_gameId, turn, turnContent, score, (int)PlayTime(), _stringGameType, "0");
        }
    }

    /// <summary>
    /// List.Remove takes out only the first matching entry, so a callback bound twice needs two
    /// unbinds.
    /// </summary>
    public void UnBindEndGameCallback(GameEndCallback cb)
    {
        if (mListEndGameCallback.Contains(cb))
        {
            mListEndGameCallback.Remove(cb);
        }
    }
    
    public void BindStartGameCallback(StarGameCallback callback)
    {
        mListStartGameCallback.Add(callback);
    }

    public void UnBindStartGameCallback(StarGameCallback cb)
    {
        if (mListStartGameCallback.Contains(cb))
        {
            mListStartGameCallback.Remove(cb);
        }
    }

    /// <summary>
    /// Start callbacks fire first; only then does Update begin counting play time.
    /// </summary>
    protected virtual void StartPlay()
    {
        foreach (var cb in mListStartGameCallback)
        {
            cb?.Invoke(_gameId);
        }
        _isGameStarted = true;
    }

    public void UnLoadBundleData()
    {
        if (_bundleData)
        {
            _bundleData.Unload(true);
            _bundleData = null;
        }
    }

    /// <summary>
    /// The bundle is unloaded before listeners hear isDone false, so they can't use its assets.
    /// </summary>
    protected virtual void ForceQuit()
    {
        if (_bundleData)
        {
            _bundleData.Unload(true);
            _bundleData = null;
        }
        foreach (var cb in mListEndGameCallback)
        {
            cb?.Invoke(_gameId, PlayTime(), false);
        }
    }

    /// <summary>
    /// Fires no end callbacks; listeners are not told the game ended.
    /// </summary>
    protected virtual void ForceQuitToMHBL()
    {
        if (_bundleData)
        {
            _bundleData.Unload(true);
            _bundleData = null;
        }

        Define.loadScene(Define.SCENE_HOME_ACCOUNT);
    }
    /// <summary>
    /// Uploads a fixed score of 100 under _trackingGameId, hands it as the final score to its
    /// handlers, then notifies listeners with isDone true. Unload(false) keeps assets already in
    /// use alive, unlike the quit paths.
    /// </summary>
    protected virtual void GameDone()
    {
        // Missing preferences fall back to the shown defaults.
        string profileId = (PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1)).ToString();
        string userId = (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1)).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string levelId = (PlayerPrefs.GetInt("LevelId", 124)).ToString();

        string gameId = _trackingGameId;
        string exScore = "-1";
        string score = "100";
       
        StartCoroutine(APIRequest.instance.ApiCategoryUpPoint(profileId, userId, gameId, score, exScore, levelId, token, UpPointCallback));

        foreach (var h in mListUpFinalPointHandler)
        {
            // Passes the parsed score of 100 along with the play time truncated to whole seconds.
            h(_gameId, int.Parse(score), (int)PlayTime(), _stringGameType, "0");
        }
        foreach (var cb in mListEndGameCallback)
        {
            cb?.Invoke(_gameId, PlayTime(), true);
        }

        if (_bundleData)
        {
            _bundleData.Unload(false);
            _bundleData = null;
        }
    }

    private void UpPointCallback(bool result)
    {
        if (result)
        {
            Debug.Log("Point uploading successed.");
        } else
        {
            Debug.Log("Point uploading failed.");
        }
    }

    /// <summary>
    /// A timeScale of 0 also makes Time.deltaTime 0, so _playTime stops growing while paused.
    /// </summary>
    protected virtual void Pause()
    {
        Time.timeScale = 0;
    }

    protected virtual void Resume()
    {
        Time.timeScale = 1;
    }

    protected virtual async UniTask Init(int level)
    {
        _level = level;
    }

    public void StartGame()
    {
        StartPlay();
    }
    
    public void QuitGame()
    {
        ForceQuit();
    }

    public void QuitGameToMHBL()
    {
        ForceQuitToMHBL();
    }

    public void DoneGame()
    {
        GameDone();
    }

    public float PlayTime()
    {
        return _playTime;
    }

    public void PauseGame()
    {
        Pause();
    }

    public void ResumeGame()
    {
        Resume();
    }

    public async UniTask InitGame(int level)
    {
        await Init(level);
        
    }

    /// <summary>
    /// The default never finishes, so play time keeps counting until the object is gone.
    /// </summary>
    protected virtual bool IsGameFinished()
    {
        return false;
    }

    /// <summary>
    /// Adds scaled frame time after StartPlay: 60 frames at 1/60 second each add 1 second.
    /// </summary>
    public void Update()
    {
        if (_isGameStarted && !IsGameFinished())
        {
            _playTime += Time.deltaTime;
        }
    }
}
