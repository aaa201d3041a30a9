/*
 * Runs the character select screen: the three buttons stay disabled for delayInput seconds, then
 * the first pick locks them all, fires that dinosaur's select trigger and sound, hands its
 * Animator and Spine data to the player and to the ending leaderboard, and starts GoToPlay.
 * GoToPlay fades to black, swaps this screen for the gameplay object and calls StartGameplay on
 * the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

namespace DinosourRun
{
    public class DinoSelectChar : MonoBehaviour
    {
        [SerializeField] string trigerAnim = "select";
        [SerializeField] AudioClip selectRed;
        [SerializeField] AudioClip selectGreen;
        [SerializeField] AudioClip selectYellow;
        [SerializeField] AudioClip dinoRoar;
        [SerializeField] DinoRunManager gameMaster;
        [SerializeField] Image fadeImage;
        [SerializeField] GameObject blackImage;
        [SerializeField] Button buttonRed;
        [SerializeField] Button buttonGreen;
        [SerializeField] Button buttonYellow;

        [SerializeField]float delayInput;
        private bool selected;
        [SerializeField] SkeletonMecanim animRed;
        [SerializeField] SkeletonMecanim animGreen;
        [SerializeField] SkeletonMecanim animYellow;
        [SerializeField] DinoRunPlayer readPlayer;
        [SerializeField] GameObject gameplay;
        /// <summary>
        /// gameMaster has to be resolved before the readPlayer fallback, which asks it for the
        /// player; gameplay stays hidden until GoToPlay.
        /// </summary>
        private void Start()
        {
            selected = false;
            if (gameMaster == null)
            {
                gameMaster = GetComponentInParent<DinoRunManager>();
            }
            if(readPlayer == null)
            {
                readPlayer = gameMaster.GetPlayer();
            }
            blackImage.SetActive(true);
            gameplay.SetActive(false);
            StartCoroutine(WaitToCanChoose());
        }

        /// <summary>
        /// selected makes any later click return at once. The three pick methods differ only in the
        /// data they pass, and the name string has to match a case in
        /// EndingGame.UpdateChossePlayer.
        /// </summary>
        public void ChosseRed()
        {
            if (selected) return;
            selected = true;
            buttonGreen.interactable = false;
            buttonRed.interactable = false;
            buttonYellow.interactable = false;
            Debug.Log("chosse red");
            Animator anim = animRed.gameObject.GetComponent<Animator>();
            anim.SetTrigger(trigerAnim);
            gameMaster.effectAudioSource.PlayOneShot(selectRed);
            readPlayer.ChangeAnimData(anim, animRed.SkeletonDataAsset);
            gameMaster.endingLeaderboard.GetComponent<EndingGame>().UpdateChossePlayer("Red", animRed.SkeletonDataAsset);
            StartCoroutine(GoToPlay());
        }

        public void ChosseGreen()
        {
            if (selected) return;
            selected = true;
            buttonRed.interactable = false;
            buttonGreen.interactable = false;
            buttonYellow.interactable = false;
            Debug.Log("chosse green");
            Animator anim = animGreen.gameObject.GetComponent<Animator>();
            anim.SetTrigger(trigerAnim);
            gameMaster.effectAudioSource.PlayOneShot(selectGreen);
            readPlayer.ChangeAnimData(anim, animGreen.SkeletonDataAsset);
            gameMaster.endingLeaderboard.GetComponent<EndingGame>().UpdateChossePlayer("Green", animGreen.SkeletonDataAsset);
            StartCoroutine(GoToPlay());
        }

        public void ChosseYellow()
        {
            if (selected) return;
            selected = true;
            buttonGreen.interactable = false;
            buttonRed.interactable = false;
            buttonYellow.interactable = false;
            Debug.Log("chosse yellow");
            Animator anim = animYellow.gameObject.GetComponent<Animator>();
            anim.SetTrigger(trigerAnim);
            gameMaster.effectAudioSource.PlayOneShot(selectYellow);
            readPlayer.ChangeAnimData(anim, animYellow.SkeletonDataAsset);
            gameMaster.endingLeaderboard.GetComponent<EndingGame>().UpdateChossePlayer("Yellow", animYellow.SkeletonDataAsset);
            StartCoroutine(GoToPlay());
        }

        /// <summary>
        /// Timeline in scaled seconds: roar at 1, fade to opaque from 2 to 3, then at 3 the screens
        /// swap, the fade back starts and gameplay begins. The lines after deactivating this object
        /// still run in the same step because no yield follows.
        /// </summary>
        IEnumerator GoToPlay()
        {
            yield return new WaitForSeconds(1f);
            gameMaster.effectAudioSource.PlayOneShot(dinoRoar);
            yield return new WaitForSeconds(1f);
            DOTweenModuleUI.DOFade(fadeImage, 1f, 1f);
            yield return new WaitForSeconds(1f);
            blackImage.SetActive(false);
            gameObject.SetActive(false);
            gameplay.SetActive(true);
            DOTweenModuleUI.DOFade(fadeImage, 0f, 1f);
            gameMaster.StartGameplay();
        }

        /// <summary>
        /// Runs from Start, so no pick is possible during the first delayInput seconds.
        /// </summary>
        IEnumerator WaitToCanChoose()
        {
            buttonGreen.interactable = false;
            buttonRed.interactable = false;
            buttonYellow.interactable = false;
            yield return new WaitForSeconds(delayInput);
            buttonGreen.interactable = true;
            buttonRed.interactable = true;
            buttonYellow.interactable = true;
        }

        void Update()
        {

        }
    }
}
