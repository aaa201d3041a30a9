/*
 * Plays a sticker-unlock sequence when the panel starts. It clears the sticker-click flag and
 * hides the sticker image, then runs a timed coroutine: the box "break" trigger and the
 * congratulation clip, the unpinned sticker's image, every confetti particle child, and finally a
 * call that closes the sticker view through the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class L1New_AddStickerPanel : PanelAddSticker
{ 
    // Use this for initialization
    void Start ()
    {
        DataManager.Instance.jalnenixKeyBool.isClickButtonSticker = false;
        mStickerImg.SetActive(false);
		StartCoroutine(UnlockSticker());
    }

    IEnumerator UnlockSticker()
    {
        yield return new WaitForSeconds(1.5f);
        mStickerBox.GetComponent<Animator>().SetTrigger("break");
        SoundManager.instance.PlayClip(mCongraAudio);
        yield return new WaitForSeconds(0.65f);
        mStickerImg.SetActive(true);
        var stickerChoice = LocalStickerProfile.Instance.mUnpinedSticker;
        var sticker = StickerManager.Instance.GetStickerDefById(stickerChoice);
        
        // -1 means no sticker is chosen; the image is still shown below, just without a loaded
        // picture.
        if (stickerChoice != -1)
            {
                var url = StickerManager.Instance.GetStickerUrlById(stickerChoice);
                if (url != null)
                {
                    L1NewController.instance.LoadImage(url, mStickerImg);
                }else
                {
                    Debug.Log("not has sticker");
                }
            }
        mStickerImg.SetActive(true);

        // Each direct child of mListConfestiVFX is expected to carry a ParticleSystem, since
        // GetComponent's result is played without a check.
        var temCount = mListConfestiVFX.transform.childCount;

        for (var i = 0; i < temCount; i++)
        {
            mListConfestiVFX.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }

        // The celebration stays up for five seconds before OnClickButtonSticker(false) is called.
        yield return new WaitForSeconds(5.0f);
        L1NewController.instance.OnClickButtonSticker(false);
    }
}
