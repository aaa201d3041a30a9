/*
 * Saves the painting progress to savePath and only then loads previousSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using unitycoder_MobilePaint;

public class ExitButton : MonoBehaviour
{
    public string savePath;
    public string previousSceneName;

    public void Exit()
    {
        PaintManager.mobilePaint.SaveProgress(savePath);
        SceneManager.LoadScene(previousSceneName);
    }
}
