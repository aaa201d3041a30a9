/*
 * The quit prompt finds the scene's CategoryDetailController in Awake and plays a sound on Start.
 * It forwards Continue or Quit to that controller and then destroys itself; the buttons assume a
 * controller exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryQuitPanel : MonoBehaviour
{
    public Button QuitButton, ContinueButton;
    CategoryDetailController gameManager;
    private void Awake()
    {
        gameManager = FindObjectOfType<CategoryDetailController>();
    }
    // Start is called before the first frame update
    void Start()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);
        ContinueButton.onClick.AddListener(() =>
        {
            gameManager.OnContinueAction();
            Destroy(gameObject);
        });
        QuitButton.onClick.AddListener(() =>
        {
            gameManager.OnQuitAction();
            Destroy(gameObject);
        });
    }

    private void OnDestroy()
    {
        QuitButton.onClick.RemoveAllListeners();
        ContinueButton.onClick.RemoveAllListeners();
    }
}
