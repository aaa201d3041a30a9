/*
 * Sticker image button. A locked sticker is drawn with a gray material, and a click passes its id
 * and current sprite to every registered non-null callback; unlocked stickers ignore clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickerImgCtrl : MonoBehaviour
{
    public delegate void OnSticketClickCB(int id, Sprite sprite);
    List<OnSticketClickCB> mListClickCB = new List<OnSticketClickCB>();
    public int mId;
    public int mTopicId;
    public bool mIsUnlocked = false;
    public Material mGrayMat;

    public void RegisterClickCB(OnSticketClickCB cb)
    {
        mListClickCB.Add(cb);
    }

    void Start()
    {
        // mIsUnlocked is read only once here, so setting it after Start does not restore the
        // normal material.
        if(!mIsUnlocked)
        {
            gameObject.GetComponent<Image>().material = mGrayMat;
        }
    }

    public void OnClick()
    {
        if (!mIsUnlocked)
        {
            Sprite s = gameObject.GetComponent<Image>().sprite;
            foreach (OnSticketClickCB i in mListClickCB)
            {
                if (i != null)
                    i(mId, s);
            }
        }
    }
}
