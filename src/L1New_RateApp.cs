/*
 * Adapts the rate panel to the L1New flow. Quitting or choosing a star count both open the
 * add-sticker panel through L1NewController and then remove this panel. Choosing first lights the
 * stars and waits 0.3 s, so the choice stays visible briefly.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class L1New_RateApp : PanelRateApp
{
    // Start is called before the first frame update
    private void Start()
    {
        base.Start();
    }
    public override void OnClickQuit()
    {
        L1NewController.instance.ShowPanelAddSticker();
        Destroy(gameObject);
    }

    public override void OnClickChooseStart(int star)
    {
        StartCoroutine(DelayTime(star));
    }

    /// <summary>
    /// Lights the first star objects in order; star must not exceed the count of listStarEnable.
    /// WaitForSeconds uses scaled time, so the panel closes only while time runs.
    /// </summary>
    IEnumerator DelayTime(int star)
    {
        for(int i = 0; i < star; i++)
        {
            listStarEnable[i].SetActive(true);
        }

        yield return new WaitForSeconds(0.3f);
        L1NewController.instance.ShowPanelAddSticker();
        Destroy(gameObject);
    }

    IEnumerator UseRatingService()
    {

        yield return null;
    }

    /*
 * review ios
 */
    protected override void CallReviewIOS()
    {
    }

}
