/// <summary>
/// Declares four interfaces that only fix method signatures. They hold no state and enforce no call
/// order of their own.
/// </summary>
public interface BabiGameInteface
{
    void StartGame();
    void QuitGame();
    void PauseGame();
    void ResumeGame();
    void DoneGame();
    float PlayTime();
}

public interface ICategory
{
    void InitItem(int type, int index);
}

public interface ILessionPart
{
    void OnInit(string dataUrl, string dataPath);
    void OnStart();
    void OnPlay();
    void OnResult();
    void OnDestroied();
    bool IsReadyToPlay();
}

public interface IOnOffTransition
{
    void Transition(bool on);
}
