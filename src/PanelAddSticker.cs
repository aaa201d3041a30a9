/*
 * Plays the sticker-unlock sequence. Start clears the sticker-button flag, hides the sticker image
 * and starts a coroutine. After 1.5 s it triggers the box's break animation and the congratulation
 * sound; 0.65 s later it shows the sticker and loads the image for the profile's unpinned sticker.
 * It then plays the confetti particles and, after 5 more seconds, calls
 * HomeManager.OnClickButtonSticker(false).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelAddSticker : MonoBehaviour
{
	public GameObject mStickerBox;
	public GameObject mStickerImg;

	public GameObject mListConfestiVFX;

	public AudioClip mCongraAudio;
	// Start is called before the first frame update
	void Start()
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

		int id = LocalStickerProfile.Instance.mUnpinedSticker;
		
		StickerDef def = StickerManager.Instance.GetStickerDefById(id);
		// An id of -1 loads no image, but the sticker object and confetti are still shown.
		if (id != -1)
		{
			string url = StickerManager.Instance.GetStickerUrlById(id);
			
			// A null URL only logs, leaving the image as set on the object.
			if (url != null)
			{
				global::HomeManager.instance.LoadImage(url, mStickerImg);
			}
			else
			{
				Debug.Log("not has sticker");
			}
			
		}
		
		mStickerImg.SetActive(true);
		
		// Every child of mListConfestiVFX is expected to carry a ParticleSystem.
		for (int i = 0; i < mListConfestiVFX.transform.childCount; i++)
		{
			mListConfestiVFX.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
		}

		yield return new WaitForSeconds(5f);
		
		global::HomeManager.instance.OnClickButtonSticker(false);	
	}
}
