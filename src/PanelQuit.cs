/*
 * Plays a sound on start and wires three buttons to the StatusManagerWhilePlayingGame found in
 * Awake: continue, quit and restart. Each button calls its action and then destroys the dialog.
 * OnDestroy removes the buttons' listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelQuit : MonoBehaviour
{
    private StatusManagerWhilePlayingGame gameManager;
    public Button btnQuit;
    public Button btnRestart;
    public Button btnContinue;

    void Awake()
    {
        // Found in Awake, before Start adds the listeners. If none exists, every click throws
        // NullReferenceException.
        gameManager = FindObjectOfType<StatusManagerWhilePlayingGame>();
    }

    void Start()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);
        btnContinue.onClick.AddListener(() =>
        {
            gameManager.OnContinueAction();
            Destroy(gameObject);
        });
        btnQuit.onClick.AddListener(() =>
        {
            gameManager.OnQuitAction();
            Destroy(gameObject);
        });
        btnRestart.onClick.AddListener(() =>
        {
            gameManager.OnRestartAction();
            Destroy(gameObject);
        });
    }

    private void OnDestroy()
    {
        // RemoveAllListeners also drops any other listeners added to these buttons from code.
        btnQuit.onClick.RemoveAllListeners();
        btnRestart.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();
    }
}
