/*
 * Plays one of three star sounds after a delay. Start launches a coroutine that waits mDelayTime
 * seconds, then reads ea from the starFxController on the same object. For 1, 2 or 3 it plays
 * MotSao, HaiSao or BaSao on the AudioSource; any other value plays nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class customPlayStarSound : MonoBehaviour
{
	public AudioClip MotSao;
	public AudioClip HaiSao;
	public AudioClip BaSao;
    public float mDelayTime;
    IEnumerator PlayStar()
    {
        yield return new WaitForSeconds(mDelayTime);
		// ea is read after the delay, so a value set on the prefab before instantiation, as
		// ShowStarEffect does, is already in place.
		if (this.GetComponent<starFxController>().ea == 1)
		{
            this.GetComponent<AudioSource>().clip = MotSao;
            this.GetComponent<AudioSource>().Play();
        }
		else if (this.GetComponent<starFxController>().ea == 2)
		{
            this.GetComponent<AudioSource>().clip = HaiSao;
            this.GetComponent<AudioSource>().Play();
        }
        else if (this.GetComponent<starFxController>().ea == 3)
        {
            this.GetComponent<AudioSource>().clip = BaSao;
            this.GetComponent<AudioSource>().Play();
        }
    }
    void Start()
    {
        StartCoroutine(PlayStar());
    }
}
