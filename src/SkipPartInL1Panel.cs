/*
 * Shows one of two L1 panels, chosen by isSkip, each with its own sprite, analytics event,
 * character position and voice clip. Skip, continue, or a five-second timer reports isSkip to
 * HomeManager and destroys the panel. Closing destroys it without reporting. isSkip must be set
 * before Start, the only place the layout is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipPartInL1Panel : MonoBehaviour
{
    [SerializeField] private GameObject skipObj;
    [SerializeField] private GameObject continueObj;
    [SerializeField] private RectTransform rectMrPink;
    [SerializeField] private AudioClip skipClip;
    [SerializeField] private AudioClip continueClip;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Image imgLesson;
    [SerializeField] private Sprite spLessonDefault;
    [SerializeField] private Sprite spLessonClassify;
    public bool isSkip;


    private Coroutine autoClickLearn;

    void Start()
    {
        ShowTypePanel();
        // The null check keeps a second timer from starting if Start logic runs again.
        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(WaitCouroutine());
        }
    }

    private void ShowTypePanel()
    {
        if (isSkip)
        {
            // In the skip layout the lesson sprite depends on age type, and the character sits
            // right at (357, -37) instead of (0, 73).
            if (Define.IsAgeTypeDefault())
            {
                imgLesson.sprite = spLessonDefault;
            }
            else
            {
                imgLesson.sprite = spLessonClassify;
            }
            skipObj.SetActive(true);
            continueObj.SetActive(false);
            UsingFirebaseAnalytic.instance.SendTrackingEvent("SkipPartL1_View");
            rectMrPink.gameObject.SetActive(true);
            rectMrPink.anchoredPosition = new Vector2(357, -37);
            PlayClip(skipClip);
        }
        else
        {
            skipObj.SetActive(false);
            continueObj.SetActive(true);
            UsingFirebaseAnalytic.instance.SendTrackingEvent("UnlockL1_View");
            rectMrPink.gameObject.SetActive(true);
            rectMrPink.anchoredPosition = new Vector2(0, 73);
            PlayClip(continueClip);
        }
    }

    private void PlayClip(AudioClip audioClip)
    {
        // A missing source or clip just skips playback, so either field may be left unassigned.
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }


    public void OnClickClose()
    {
        // Stopping the timer keeps the automatic GoToLearn from also reporting while the destroy
        // is still pending.
        if (autoClickLearn != null)
        {
            StopCoroutine(autoClickLearn);
        }

        Destroy(gameObject);
    }


    public void OnClickSkip()
    {
        if (autoClickLearn != null)
        {
            StopCoroutine(autoClickLearn);
        }

        // Skip and Continue behave identically; HomeManager receives isSkip, not which button was
        // pressed.
        GoToLearn();
    }

    public void OnClickContinue()
    {
        if (autoClickLearn != null)
        {
            StopCoroutine(autoClickLearn);
        }

        GoToLearn();
    }

    private void GoToLearn()
    {
        HomeManager.instance.CheckL1Status(isSkip);
        Destroy(gameObject);
    }

    System.Collections.IEnumerator WaitCouroutine()
    {
        yield return new WaitForSeconds(5);
        GoToLearn();
    }
}
