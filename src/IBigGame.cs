using UnityEngine;

/// <summary>
/// A big game (platform 200 and up) as the lesson player drives it: loaded by GameLoader, given its
/// step's id and bundle, set up, and reporting its end, each turn's point and its final score to the
/// handlers registered. IBabiGame is the game.
/// </summary>
public interface IBigGame
{
    delegate void GameEndCallback(int gameID);
    delegate void UpPointHanler(int gameId, int turn, string turnContent, int score, int time, string typeGame, string rateTimeOut);
    delegate void UpFinalPointHanler(int gameId, int score, int time, string typeGame, string rateTimeOut);

    GameObject gameObject { get; }
    void SetGameID(int id);
    void SetAssetBundle(AssetBundle b);
    void RegisterEndgame(GameEndCallback cb);
    void RegisterUpPointHandler(UpPointHanler h);
    void RegisterUpFinalPointHandler(UpFinalPointHanler h);
    void SetupGame();
}
