/*
 * Holds a sticker's ID and an unlocked flag, which is set through SetUnlock.
 */
using IxtaNix;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Packt.Shared;

public class TetStickerCtrl : MonoBehaviour
{
    public Material mGrayMat;

    public int mStickerID;
    bool mIsunlocked = false;

    public void SetUnlock(bool unlock)
    {
        mIsunlocked = unlock;
    }

    public void UpdateState()
    {
    }

    public void PinSticker()
    {
    }

    void Start()
    {
        
    }
}
