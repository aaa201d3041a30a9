/*
 * Rating popup. Choosing a star count lights that many star objects and logs the rating, then
 * after 0.3 seconds opens the sticker panel and destroys the popup. Quitting does the same without
 * the delay or logging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelRateApp : MonoBehaviour
{
    public GameObject[] listStarEnable;

    // Start is called before the first frame update
    protected void Start()
    {

    }

    public virtual void OnClickChooseStart(int star)
    {
        StartCoroutine(DelayTime(star));
    }

    IEnumerator DelayTime(int star)
    {
        // listStarEnable needs at least star entries; for example, star 3 lights indexes 0 to 2.
        for (int i = 0; i < star; i++)
        {
            listStarEnable[i].SetActive(true);
        }
        UsingFirebaseAnalytic.instance.RatingStarSelect(star);
        yield return new WaitForSeconds(0.3f);
        HomeManager.instance.ShowPanelAddSticker();
        Destroy(this.gameObject);
    }

    public virtual void OnClickQuit()
    {
        HomeManager.instance.ShowPanelAddSticker();
        Destroy(this.gameObject);
    }


    IEnumerator UseRatingService()
    {
        yield return null;
    }

    protected virtual void CallReviewIOS()
    {
    }
}
