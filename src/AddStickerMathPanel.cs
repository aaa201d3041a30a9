/*
 * Runs a timed reveal when the panel starts. The sticker image is hidden, and after 1.5 seconds
 * the box animator gets the "break" trigger and the congratulation clip plays. After another 0.65
 * seconds the image is shown, loaded from the unpinned sticker's math URL, and every confetti
 * child plays. Five seconds after that, MathManager.OnClickButtonSticker(false) is called.
 */
using System.Collections;
using UnityEngine;

public class AddStickerMathPanel : PanelAddSticker
{
    void Start()
    {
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
        // With -1 or a null URL the image is still shown, but no picture is loaded into it.
        int id1 = LocalStickerProfile.Instance.mUnpinedSticker;
        if (id1 != -1)
        {
            string url1 = StickerManager.Instance.GetMathStickerUrlById(id1);
            if (url1 != null)
            {
                Define.LoadImage(url1, mStickerImg);
            }
        }

        mStickerImg.SetActive(true);
        for (int i = 0; i < mListConfestiVFX.transform.childCount; i++)
        {
            mListConfestiVFX.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(5f);
        MathManager.instance.OnClickButtonSticker(false);
    }
}
