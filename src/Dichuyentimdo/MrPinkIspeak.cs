/*
 * Animates a character that flies in when enabled, speaks two clips and flies out. OnEnable plays
 * the idle animation and moves it to world y 0 over 1.5 seconds. When that ends, it switches to
 * the talk animation, and PlayAllVoiceThenLeft plays the instruction and guiding clips one after
 * the other. It then goes back to idle, moves to anchored y 460 over 1 second, snaps back to the
 * position stored in Start and pauses its audio.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Dichuyentimdo
{
    public class MrPinkIspeak : MonoBehaviour
    {
        public Animator anim;
        public string animFlyingIdle;
        public string animFlyingTalk;
        public AudioSource animAudioSource;
        public AudioClip InstructionVoice;
        public AudioClip GuildingVoice;

        private Vector3 originalPosition;

        void Start()
        {
            this.originalPosition = this.transform.position;
            // This replaces any assigned animAudioSource with the AudioSource on this object.
            this.animAudioSource = this.GetComponent<AudioSource>();
        }
        void OnEnable()
        {
            this.anim.Play(this.animFlyingIdle);

            this.transform.DOMoveY(0, 1.5f).OnComplete(() => { this.playInstruction(); });
        }
        private void playInstruction()
        {
            this.anim.Play(this.animFlyingTalk);
            StartCoroutine(this.PlayAllVoiceThenLeft());
        }
        private IEnumerator PlayAllVoiceThenLeft()
        {
            this.animAudioSource.PlayOneShot(InstructionVoice);
            yield return new WaitForSeconds(InstructionVoice.length);

            this.animAudioSource.PlayOneShot(GuildingVoice);
            yield return new WaitForSeconds(GuildingVoice.length);

            this.anim.Play(this.animFlyingIdle);
            // The object stays active after it flies out; IspeakController deactivates it on its
            // own timer.
            this.GetComponent<RectTransform>().DOAnchorPosY(460, 1f).OnComplete(() => { this.resetPositionAndTurnOfVoice();});

        }
        private void resetPositionAndTurnOfVoice(){
            this.transform.DOMove(this.originalPosition, 0f);
            this.pauseAll();
        }
        private void pauseAll(){
            this.animAudioSource.Pause();
        }
    }
}
