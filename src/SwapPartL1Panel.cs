/*
 * Shows a swap-part panel whose lesson picture depends on the part code and age type, and plays a
 * clip. The part code is handed to HomeManager on the swap click or after three seconds, and the
 * panel then destroys itself. PartCodeCurrent must be set before Start, the only place the sprite
 * is chosen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SwapPartL1Panel : MonoBehaviour
{
    [SerializeField] private Image imgLesson;
    [SerializeField] private Sprite spPart1Default;
    [SerializeField] private Sprite spPart1Classify;
    [SerializeField] private Sprite spPart2Default;
    [SerializeField] private Sprite spPart2Classify;
    [SerializeField] private Sprite spPart3Default;
    [SerializeField] private AudioClip swapClip;
    [SerializeField] private AudioSource audioSource;
    private string partCode;

    public string PartCodeCurrent
    {
        get => partCode;
        set => partCode = value;
    }

    private Coroutine autoClickLearn;

    private void Start()
    {
        bool ageTypeDefault = Define.IsAgeTypeDefault();
        ChangeSpriteByCode(ageTypeDefault);
        PlayClip(swapClip);
        // The null check keeps a second timer from starting, so the report fires at most once per
        // timer.
        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(WaitCouroutine());
        }
    }

    /// <summary>
    /// A default age type maps parts 1 and 2 to their classify sprites and other age types to the
    /// default ones. Part 3 shows spPart3Default either way. For example, "L1U01B01P02" with a
    /// non-default age gives spPart2Default. An unknown or null code falls to spPart1Default.
    /// </summary>
    private void ChangeSpriteByCode(bool isAgeTypeDefault = true)
    {
        switch (partCode)
        {
            case "L1U01B01P01":
                if (isAgeTypeDefault)
                {
                    imgLesson.sprite = spPart1Classify;
                }
                else
                {
                    imgLesson.sprite = spPart1Default;
                }
                break;
            case "L1U01B01P02":
                if (!isAgeTypeDefault)
                {
                    imgLesson.sprite = spPart2Default;
                }
                else
                {
                    imgLesson.sprite = spPart2Classify;
                }
                break;
            case "L1U01B01P03":
                if (!isAgeTypeDefault)
                {
                    imgLesson.sprite = spPart3Default;
                }
                else
                {
                    imgLesson.sprite = spPart3Default;
                }
                break;
            default:
                imgLesson.sprite = spPart1Default;
                break;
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

    public void OnClickSwap()
    {
        // Stopping the timer keeps the automatic GoToLearn from sending a second report before the
        // destroy takes effect.
        if (autoClickLearn != null)
        {
            StopCoroutine(autoClickLearn);
        }

        GoToLearn();
    }

    private void GoToLearn()
    {
        // The raw part code is passed on, so an unset code reaches HomeManager as null.
        HomeManager.instance.CheckPartCanSwap(partCode);
        Destroy(gameObject);
    }

    IEnumerator WaitCouroutine()
    {
        yield return new WaitForSeconds(3);
        GoToLearn();
    }
}
