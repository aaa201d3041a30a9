/*
 * Swaps the left and right background images with a slide. Each panel tweens to local y 0, gets
 * its new sprite when that tween completes, then tweens back to the y recorded in Start.
 * ChangeNextBg steps through the paired sprite lists and wraps around, ChangeBgWrongAnwser shows
 * the fixed wrong-answer pair, and ShowRainbow slides the rainbow image up or down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class BackGroundCtrl : MonoBehaviour
{
    public List<Sprite> mListBgLeft;
    public List<Sprite> mListBgRight;
    public Sprite mWrongBgSpriteLeft;
    public Sprite mWrongBgSpriteRight;
    public GameObject mLeftBg;
    public GameObject mRightBg;
    public GameObject mRainbowImg;
    /// <summary>
    /// Used for each leg of the slide, so a full swap takes twice this value, for example 1 s for
    /// 0.5.
    /// </summary>
    public float mChangeDuration;
    /// <summary>
    /// The first ChangeNextBg moves to index 1, so the sprite at index 0 appears only after
    /// wrapping. The bound comes from the left list, so the right list must be at least as long.
    /// </summary>
    private int mBgIndex = 0;
    private float mDefaultPosY;
    // Start is called before the first frame update
    void Start()
    {
        // Taken from the left panel only; the right panel also returns to this y.
        mDefaultPosY = mLeftBg.GetComponent<RectTransform>().localPosition.y;
    }
    public void ChangeNextBg()
    {
        mBgIndex++;
        if(mBgIndex>= mListBgLeft.Count)
        {
            mBgIndex = 0;
        }
        // Read before the tweens start, so the completion callbacks use this call's pair.
        Sprite currentLeftBg = mListBgLeft[mBgIndex];
        Sprite currentRightBg = mListBgRight[mBgIndex];
        mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(0f, mChangeDuration).OnComplete(()=>
        {
            mLeftBg.GetComponent<Image>().sprite = currentLeftBg;
            mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
        mRightBg.GetComponent<RectTransform>().DOLocalMoveY(0f, mChangeDuration).OnComplete(() =>
        {
            mRightBg.GetComponent<Image>().sprite = currentRightBg;
            mRightBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
    }
    public void ChangeBgWrongAnwser()
    {
        mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(0f, mChangeDuration).OnComplete(() =>
        {
            mLeftBg.GetComponent<Image>().sprite = mWrongBgSpriteLeft;
            mLeftBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
        mRightBg.GetComponent<RectTransform>().DOLocalMoveY(0f, mChangeDuration).OnComplete(() =>
        {
            mRightBg.GetComponent<Image>().sprite = mWrongBgSpriteRight;
            mRightBg.GetComponent<RectTransform>().DOLocalMoveY(mDefaultPosY, mChangeDuration);
        });
    }
    /// <summary>
    /// Shown means local y 180, hidden means y −10; both completion callbacks are empty.
    /// </summary>
    public void ShowRainbow(bool isShow)
    {
        if(isShow)
        {
            mRainbowImg.GetComponent<RectTransform>().DOLocalMoveY(180f, mChangeDuration).OnComplete(() =>
            {
               
            });
        }
        else
        {
            mRainbowImg.GetComponent<RectTransform>().DOLocalMoveY(-10f, mChangeDuration).OnComplete(() =>
            {

            });
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
