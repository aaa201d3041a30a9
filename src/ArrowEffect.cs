/*
 * Makes an image blink endlessly once enabled. After timeStart seconds it fades to transparent
 * over 0.25 s, waits 0.5 s, fades back to opaque, waits 0.5 s and repeats, with each wait running
 * as a coroutine on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ArrowEffect : MonoBehaviour
{
    public float timeStart;
    public Image img;
    private void OnEnable()
    {
        TaskUtil.Delay(this, () => { FadeInAnim(); }, timeStart);
    }
    void FadeInAnim()
    {
        img.DOFade(0f, 0.25f).OnComplete(FadeInComplete);
    }

    void FadeOutAnim()
    {
        img.DOFade(1f, 0.25f).OnComplete(FadeOutComplete);
    }

    void FadeInComplete()
    {
        TaskUtil.Delay(this, () => { FadeOutAnim(); }, 0.5f);
    }

    void FadeOutComplete()
    {
        TaskUtil.Delay(this, () => { FadeInAnim(); }, 0.5f);
    }
}
