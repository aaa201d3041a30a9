/*
 * Starts a speech game by showing the gameplay panel and calling StartGame on its
 * GameSpeechController. With isShowGuide set, the guide stays visible and the first step waits for
 * a later StartFirstStep call. Otherwise the first step starts at once, the guide is destroyed,
 * and a coroutine bumps a stored counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameISpeakManager : MonoBehaviour
{
    public GameObject guide;
    public GameObject gameplay;
    public bool isShowGuide;

    void Start()
    {
        if (isShowGuide)
        {
            guide.SetActive(true);
            StartGameplayPanel();
            return;
        }

        StartGameplayPanel();
        StartFirstStep();
        StartCoroutine(GrantPermissionMicro());
    }    

    public void StartGameplayPanel()
    {
        gameplay.SetActive(true);
        gameplay.GetComponent<GameSpeechController>().StartGame();
    }
    public void StartFirstStep()
    {
        gameplay.GetComponent<GameSpeechController>().StartAStep();
        guide.SetActive(false);
        Destroy(guide);
    }

    IEnumerator GrantPermissionMicro()
    {
        // Waits one frame, then adds one to the stored "CheckQuyen" count on each start that skips
        // the guide.
        yield return null;
        int catchCode = PlayerPrefs.GetInt("CheckQuyen", 0);
        PlayerPrefs.SetInt("CheckQuyen", catchCode + 1);
        yield return new WaitForSeconds(0.5f);
        AfterGrantPermission();
    }
    private void AfterGrantPermission()
    {

    }

}
