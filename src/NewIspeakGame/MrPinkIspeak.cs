/*
 * Animated guide that, each time it is enabled, flies to world Y 0, plays the instruction voice,
 * asks IspeakController to show the camera permission, plays the guiding voice, then flies up and
 * snaps back to its saved position. IspeakController waits both clip lengths plus 3 seconds before
 * switching it off.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniGameFrameWork;
using UnityEngine;
using UnityEngine.UI;

namespace NewIspeakGame
{
    public class MrPinkIspeak : MonoBehaviour
    {
        public Animator anim;
        public string animFlyingIdle;
        public string animFlyingTalk;

        public AudioSource animAudioSource;

        public AudioClip InstructionVoice;
        public AudioClip GuildingVoice;

        Vector3 originalPosition;

        private IspeakController ispeakController;

        // Start is called before the first frame update
        void Start()
        {
            ispeakController = GetComponentInParent<IspeakController>();
            //Lưu vị trí ban đầu
            originalPosition = transform.position;
            // Replaces any inspector-assigned source with the one on this object.
            animAudioSource = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            anim.Play(animFlyingIdle);

            // playInstruction runs only once the 1.5 s descent completes.
            transform.DOMoveY(0, 1.5f).OnComplete(playInstruction);
        }


        void playInstruction()
        {
            anim.Play(animFlyingTalk);
            StartCoroutine(PlayAllVoiceThenLeft());
        }

        IEnumerator PlayAllVoiceThenLeft()
        {
            animAudioSource.PlayOneShot(InstructionVoice);
            yield return new WaitForSeconds(InstructionVoice.length);

            if (ispeakController)
            {
                ispeakController.ShowCameraPermission();
            }
            
            animAudioSource.PlayOneShot(GuildingVoice);
            yield return new WaitForSeconds(GuildingVoice.length);

            anim.Play(animFlyingIdle);
            GetComponent<RectTransform>().DOAnchorPosY(460, 1f).OnComplete(resetPositionAndTurnOfVoice);
        }

        void resetPositionAndTurnOfVoice()
        {
            // A zero-duration move snaps it back, so the next enable starts from the same place.
            transform.DOMove(originalPosition, 0);
            pauseAll();
        }

        void pauseAll()
        {
            animAudioSource.Pause();
        }
    }
}
