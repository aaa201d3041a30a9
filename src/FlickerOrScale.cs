/*
 * Plays the feedback for a submitted answer. A correct answer turns every Text green and plays
 * trueSound, then one congrat clip a second later. A wrong answer plays ohohSound and starts
 * flashing the texts between red and dark grey every half second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class FlickerOrScale : MonoBehaviour
{
    private bool isFlick = false;
    public Text[] text;
    public AudioSource audioSource;
    public AudioClip trueSound;
    public AudioClip[] congratSound;
    public AudioClip ohohSound;
    private int randomNumber;


    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // An integer in 0–2, chosen once, so congratSound needs at least three clips and the same
        // one plays each time.
        randomNumber = Random.Range(0, 3);
    }
    public void ResultEffect(bool isTrueAnswer)
    {
        if (isTrueAnswer)
        {
            for (int i = 0; i < text.Length; i++)
            {
                text[i].color = new Color(0.019607844f, 0.45490196f, 0.21176471f);
            }
            StartCoroutine(WinSFX());
        }
        else
        {

            LoseSFX();
            ShowEffect();
        }

    }
    IEnumerator WinSFX()
    {
        Debug.Log("vao phat am thang turn");
        audioSource.PlayOneShot(trueSound);
        yield return new WaitForSeconds(1f);
        audioSource.PlayOneShot(congratSound[randomNumber]);
    }

    void LoseSFX()
    {
        audioSource.PlayOneShot(ohohSound);
    }
    public void ShowEffect()
    {
        // Nothing in this class cancels this repeat, and each call adds another one.
        InvokeRepeating("Flicker", 0f, 0.5f);
    }
    void Flicker()
    {
        // The first tick sets the flag, so the flash starts on red.
        if (!isFlick)
        {
            isFlick = true;
        }
        else
        {
            isFlick = false;
        }

        if (text == null)
            return;
        if (isFlick)
        {
            for (int i = 0; i < text.Length; i++)
                text[i].color = new Color(0.87058824f, 0f, 0f);

        }
        else
        {
            for (int i = 0; i < text.Length; i++)
                text[i].color = new Color(0.2f, 0.2f, 0.2f);
        }
    }
}
