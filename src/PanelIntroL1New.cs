/*
 * Runs a two-step intro each time the panel is enabled. Step one shows pulsing boy and girl images
 * with a prompt clip; ChooseGender stops the pulse, saves the choice, lights the chosen side and
 * after 0.5 s starts ShowStep2. That fades the overlay to opaque, swaps to step two behind it with
 * the controller's background and star panel, fades back and, 3 s later, calls
 * CheckL1Status(true).
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PanelIntroL1New : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private GameObject step_1;
    [SerializeField] private GameObject step_2;
    [SerializeField] private GameObject fadePanel;

    [SerializeField] private GameObject girlMain;
    [SerializeField] private GameObject boyMain;

    [SerializeField] private GameObject light_Girl;
    [SerializeField] private GameObject tick_Girl;
    [SerializeField] private GameObject light_Boy;
    [SerializeField] private GameObject tick_Boy;
    [SerializeField] private GameObject genderObj;
    [SerializeField] private List<GameObject> genderList;

    [Header("AUDIO")]
    [SerializeField] private AudioClip tingClip;
    [SerializeField] private AudioClip chooseGenderClip;
    [SerializeField] private AudioClip startGameClip;
    [SerializeField] private AudioSource audioSource;
    
    #endregion

    #region UNITY INVOKE

    private void OnEnable()
    {
        InitPanel();
    }

    #endregion

    #region METHODS PREVATE

    private void InitPanel()
    {
        step_1.SetActive(true);
        step_2.SetActive(false);
        
        // The overlay is active but fully transparent, ready for the fade in ShowStep2.
        var imageColor = fadePanel.GetComponent<Image>();
        var color = imageColor.color;
        color.a = 0;
        imageColor.color = color;
        fadePanel.SetActive(true);
        
        ScaleCharacterImage();
        PlayClip(chooseGenderClip);
    }

    private void ScaleCharacterImage()
    {
        // Scales to 1.1 over 0.5 s and loops forever in yoyo, so each image pulses 1 → 1.1 → 1
        // once per second until StopTweenCharacterImage kills it.
        girlMain.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        boyMain.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void InitStep2()
    {
        step_1.SetActive(false);
        
        ShowGenderAnim();

        L1NewController.instance.ShowBG();
        L1NewController.instance.ShowStarPanel();
        step_2.SetActive(true);
        fadePanel.SetActive(true);
        
        PlayClip(startGameClip);
    }

    private void StopTweenCharacterImage()
    {
        // Kills tweens by their transform target, ending the endless loops set in
        // ScaleCharacterImage.
        DOTween.Kill(girlMain.transform);
        DOTween.Kill(boyMain.transform);
    }
    
    private void ShowGenderAnim()
    {
        if (genderObj && genderList != null && genderList.Count > 0)
        {
            // Gender is -1 when the profile has none; e.g. gender 0 activates genderList[0], while
            // -1 or an index past the list shows nothing.
            var gender = APIRequest.instance.profileUser?.gender_class_info?.gender ?? -1;   
            if (gender < 0 || gender >= genderList.Count)
            {
                return;   
            }

            if (genderList[gender])
            {
                genderList[gender].SetActive(true);
            }
        }
    }
    #endregion

    #region UI UTILS

    public void ChooseGender(bool isMale)
    {
        PlayClip(tingClip);
        StopTweenCharacterImage();
        
        // The save is started without awaiting, so the intro goes on whether or not it finishes.
        L1New.SaveGender(isMale).Forget();
        ShowAnimationsByGender(isMale);
        
        // The 0.5 s delay leaves the light and tick visible before the fade starts.
        TaskUtil.Delay(this, ShowStep2, 0.5f);
    }

    private void ShowAnimationsByGender(bool isMale)
    {
        if (isMale)
        {
            light_Boy.SetActive(true);
            tick_Boy.SetActive(true);
        }
        else
        {
            light_Girl.SetActive(true);
            tick_Girl.SetActive(true);       
        }
    }
    
    private void ShowStep2()
    {
        var image = fadePanel.GetComponent<Image>();
        // Step two is set up only while the overlay is fully opaque, hiding the swap; the 3 s
        // delay is counted from that point, after the 1 s fade back has begun.
        image.DOFade(1.0f, 1f).OnComplete(() =>
        {
            InitStep2();
            image.DOFade(0f, 1f);
            TaskUtil.Delay(this, () =>
            {
                L1NewController.instance.CheckL1Status(true);
            }, 3f);
        });
    }

    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
    #endregion
}
