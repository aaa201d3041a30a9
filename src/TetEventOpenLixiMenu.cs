/*
 * Panel that reveals an opened sticker through the timed DoUnlock coroutine and then hands over to
 * the sticker list.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TetEventOpenLixiMenu : MonoBehaviour
{
    public int mUnlockedStickerID;
    public GameObject mListStickerMenu;
    public GameObject mStickerImage;
    public GameObject mEffectObj;
    public GameObject mLixiAnim;
    
    public void SetUnlockedSticker(int id)
    {
        
    }

    public void OnEnable()
    {
    }

    /// <summary>
    /// After 2.6 seconds the sticker image slides in. 0.2 seconds later the effect shows and the
    /// envelope animation hides. After 4 more seconds this panel gives way to the sticker list,
    /// about 6.8 seconds in all.
    /// </summary>
    IEnumerator DoUnlock()
    {
        yield return new WaitForSeconds(2.6f);
        mStickerImage.SetActive(true);
        mStickerImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -34), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.2f);
        mEffectObj.SetActive(true);
        
        mLixiAnim.SetActive(false);
        yield return new WaitForSeconds(4f);
        gameObject.SetActive(false);
        mListStickerMenu.SetActive(true);
    }
}
