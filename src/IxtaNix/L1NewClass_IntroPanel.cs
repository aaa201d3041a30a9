/*
 * Runs the intro panel where the learner picks a gender and then moves into the lesson. OnEnable
 * resets it to step one: both character images pulse and a prompt clip plays. A gender button
 * calls ChooseGender, which locks the buttons, stops the pulsing, saves the choice without
 * awaiting it and highlights the pick. After 0.5 s ShowStep2 fades a full-screen image in,
 * switches to step two behind it and fades it out, then posts the learn-continue event 3 s later,
 * about 4.5 s after the click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IxtaNix
{
    public class L1NewClass_IntroPanel : MonoBehaviour
    {
        [SerializeField] private GameObject step_1, step_2;

        [SerializeField] private GameObject fadePanel, girlMain, boyMain;
        [SerializeField] private GameObject light_Girl, tick_Girl;
        [SerializeField] private GameObject light_Boy, tick_Boy;

        [SerializeField] private List<GameObject> genderList;
        [SerializeField] private List<Button> genderButtons;

        [SerializeField] private AudioClip tingClip, chooseGenderClip, startGameClip;
        [SerializeField] private AudioSource audioSource;

        private void OnEnable()
        {
            InitPanel();
        }

        private void InitPanel()
        {
            step_1.SetActive(true);
            step_2.SetActive(false);
            // Color is a struct, so alpha is changed on a local copy and written back. The panel
            // starts active but fully transparent, so later fades begin from clear.
            var color = fadePanel.GetComponent<Image>().color;
            color.a = 0f;
            fadePanel.GetComponent<Image>().color = color;
            fadePanel.SetActive(true);
            ScaleCharacterImage();
            PlayClip(chooseGenderClip);
        }

        private void ScaleCharacterImage()
        {
            // An infinite yoyo moves the scale between its current value and 1.1 every 0.5 s until
            // StopTweenCharacterImage kills it.
            girlMain.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            boyMain.transform.DOScale(1.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        private void InitStep2()
        {
            step_1.SetActive(false);
            ShowGenderAnim();
            step_2.SetActive(true);
            fadePanel.SetActive(true);
            PlayClip(startGameClip);
        }

        private void StopTweenCharacterImage()
        {
            // Kill matches tweens whose target is the transform, which is the target DOScale sets.
            // The images keep whatever scale they had when the loop was stopped.
            DOTween.Kill(girlMain.transform);
            DOTween.Kill(boyMain.transform);
        }

        private void ShowGenderAnim()
        {
            if (genderList != null && genderList.Count > 0)
            {
                // The profile's gender is used as an index into genderList. A missing profile or
                // gender gives -1, which the range check turns into showing nothing.
                int genderSelected = (int?)(APIRequest.instance.profileUser?.gender_class_info?.gender) ?? -1;
                if (genderSelected >= 0 && genderSelected < genderList.Count && genderList[genderSelected])
                {
                    genderList[genderSelected].SetActive(true);
                }
            }
        }

        private void OffGenderButtons()
        {
            if (genderButtons != null && genderButtons.Count > 0)
            {
                foreach (var btn in genderButtons)
                {
                    btn.interactable = false;
                }
            }
        }

        public void ChooseGender(bool isMale)
        {
            PlayClip(tingClip);
            OffGenderButtons();
            StopTweenCharacterImage();
            // Forget starts the save without awaiting it, so the transition goes on whether or not
            // the save has finished.
            L1New.SaveGender(isMale).Forget();
            ShowAnimationsByGender(isMale);
            TaskUtil.Delay(this, () =>
            {
                ShowStep2();
            }, 0.5f);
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
            // The image reaches full opacity over 1 s, and only then does InitStep2 swap the
            // steps, so the change is hidden. The same image then fades back out over 1 s.
            fadePanel.GetComponent<Image>().DOFade(1f, 1f).OnComplete(() => {
                InitStep2();
                fadePanel.GetComponent<Image>().DOFade(0, 1f);
                TaskUtil.Delay(this, () =>
                {
                    this.PostEvent(EventID.HOME_ONCLICK_LEARN_CONTINUE);
                }, 3f);
            });
        }

        void PlayClip(AudioClip audioClip)
        {
            if (audioSource != null && audioClip != null)
            {
                audioSource.clip = audioClip;
                audioSource.Play();
            }
        }
    }
}
