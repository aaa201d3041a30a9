/*
 * Drives a horizontally paged sticker list. OnPageChange recolors the page indicator children so
 * that only the one at the given index gets the focus color. Disabling the menu hides the unpin
 * sticker's parent and turns horizontal scrolling back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SticketListMenu : MonoBehaviour
{
    public GameObject mListPageParent;
    public Color mPageDisColor;
    public Color mPageFocusColor;

    public List<GameObject> mListStickerPage;
    public GameObject mUnpinSticker;
    public GameObject mScrollView;
    public GameObject mMainEventMenu;

    public void OnEnable()
    {
    }

    /// <summary>
    /// Waits 0.4 seconds, then moves the scroll content to x = -1333 * pageIndex, so page 2 gives
    /// an x of -2666.
    /// </summary>
    IEnumerator DoMoveToPage(int pageIndex)
    {
        yield return new WaitForSeconds(0.4f);
        mScrollView.GetComponent<ScrollRect>().content.anchoredPosition = new Vector2(-1333 * pageIndex, 0f);
    }

    public void OnEnableScroll()
    {
        mScrollView.GetComponent<ScrollRect>().horizontal = true;
    }

    private void OnDisable()
    {
        mUnpinSticker.transform.parent.gameObject.SetActive(false);
        mScrollView.GetComponent<ScrollRect>().horizontal = true;
    }

    public void OnPageChange(int page)
    {
        int childCount = mListPageParent.transform.childCount;
        // The index counts every child, including children without an Image, so page 1 focuses the
        // child at index 1 and gives every other Image child mPageDisColor.
        for (int i = 0; i < childCount; i++)
        {
            GameObject currPageObj = mListPageParent.transform.GetChild(i).gameObject;
            if (currPageObj.GetComponent<Image>() != null)
            {
                if (i == page)
                {
                    currPageObj.GetComponent<Image>().color = mPageFocusColor;
                }
                else
                {
                    currPageObj.GetComponent<Image>().color = mPageDisColor;
                }
            }
        }
    }

    public void OnClickBack()
    {
    }
}
