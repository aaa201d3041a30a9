/*
 * Popup that offers to continue the L1New flow. Unless isSkip is set, it moves its character image
 * and plays the continue clip. Close only removes the popup. Continue, or a 10 s timer, calls
 * CheckL1Status(false) and then removes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class L1New_SkipPartPopup : MonoBehaviour
{
    [SerializeField] private GameObject continueObj = null;
    [SerializeField] private RectTransform rectMrPink = null;
    [SerializeField] private AudioClip continueClip = null;
    [SerializeField] private AudioSource audioSource = null;

    /// <summary>
    /// It must be set before Start, because ShowTypePanel reads it only once.
    /// </summary>
    public bool isSkip;
    private Coroutine autoClickLearn; // Coroutine này để Click DOL vào mỗi bước

    private void Start()
    {
        ShowTypePanel();

        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(WaitCouroutine());
        }
    }

    private void ShowTypePanel()
    {
        if (!isSkip)
        { 
            // With isSkip false, the character is placed 73 units above its anchor.
            rectMrPink.anchoredPosition = new Vector2(0, 73);
            PlayClip(continueClip);
        }
    }

    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

   

    public void OnClickClose()
    {
        // The timer is stopped so it cannot call GoToLearn after the player closed the popup.
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        Destroy(gameObject);
    }

    public void OnClickContinue()
    {
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        GoToLearn();
    }
    
    private void GoToLearn()
    {
        L1NewController.instance.CheckL1Status(false);
        Destroy(gameObject);
    }

    // Coroutine này để Click DOL vào mỗi bước
    private IEnumerator WaitCouroutine()
    {
        yield return new WaitForSeconds(10);
        GoToLearn();
    }
}
