/*
 * Runs a fixed, timed intro for a speaking exercise and then hands control to the speaking
 * controller. Start launches GamePlay, which moves the talk box through three turns with
 * ChangeTalkTurn, plays the video, plays a voice clip with a talk animation, and finally calls
 * TurnOnIspeak. CheckCameraPermission separately shows the front camera feed in a mirrored
 * RawImage. ToggleVideo flips the video between play and pause, and EndGame reports a correct
 * answer after a delay. The ting sound and the voice clip both play through the AudioSource found
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MiniGameFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace NewIspeakGame
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private float delayBeforeGameplay;
        [SerializeField] private float delayBeforeEndGame;
        [SerializeField] private VideoPlayer videoPlayer;
        [SerializeField] private RawImage cameraRawImage;
        [SerializeField] private IspeakController ispeakController;
        [SerializeField] private string textResult;
        [SerializeField] private Sprite spriteResult;
        [SerializeField] private AudioClip voiceResult;
        [SerializeField] private AudioClip tingSound;

        /// <summary>
        /// Entry i of highlightList and of talkBoxXTarget belongs to talk turn i. GamePlay uses
        /// turns 0, 1 and 2, so highlightList needs three entries. talkBoxXTarget needs entries at
        /// 1 and 2; entry 0 is never read because turn 0 scales the box in instead of moving it.
        /// </summary>
        [SerializeField] private List<Image> highlightList;
        [SerializeField] private GameObject talkBox;
        [SerializeField] private List<float> talkBoxXTarget;
        [SerializeField] private float talkBoxMoveTime;
        [SerializeField] private float highlightChangeTime;
        [SerializeField] private float talkBoxScaleTime;

        [SerializeField] private Animator talkAnimator;
        
        [SerializeField] private EduMiniGame eduMiniGame;

        private AudioSource audioSource;
        
        void Awake()
        {
            // Needs an AudioSource on the same object; PlayOneShot lets the ting and the voice
            // clip overlap.
            audioSource = GetComponent<AudioSource>();
        }
        
        void Start()
        {
            StartCoroutine(GamePlay());
        }

        IEnumerator GamePlay()
        {
            yield return new WaitForSeconds(delayBeforeGameplay);

            StartCoroutine(ChangeTalkTurn(0, true));
            
            // The 2 second waits after each ChangeTalkTurn are not linked to talkBoxMoveTime or
            // talkBoxScaleTime. If those tweens grow past 2 seconds, the next step starts before
            // the box settles.
            yield return new WaitForSeconds(2f);

            videoPlayer.Play();
            
            // Waits for the clip length plus one second; the cast is needed because
            // VideoPlayer.length is a double in seconds.
            yield return new WaitForSeconds((float)videoPlayer.length + 1f);

            StartCoroutine(ChangeTalkTurn(1, false));
            
            yield return new WaitForSeconds(2f);

            // The idle trigger fires after a fixed 2 seconds, whatever the length of voiceResult.
            talkAnimator.SetTrigger("talk");
            audioSource.PlayOneShot(voiceResult);

            yield return new WaitForSeconds(2f);

            talkAnimator.SetTrigger("idle");

            yield return new WaitForSeconds(1f);

            StartCoroutine(ChangeTalkTurn(2, false));
            
            yield return new WaitForSeconds(2f);

            ispeakController.TurnOnIspeak(textResult, spriteResult, voiceResult);
        }

        public void CheckCameraPermission()
        {
            StartCoroutine(GrantCameraPermission());
        }

        IEnumerator GrantCameraPermission()
        {
            yield return new WaitForSeconds(.1f);
            
            TurnOnFrontCamera();
        }

        void TurnOnFrontCamera()
        {
            if (WebCamTexture.devices.Length == 0)
            {
                return;
            }

            // With no cameras, or none facing the front, nothing happens and cameraRawImage keeps
            // its texture.
            if (WebCamTexture.devices.Any(cam => cam.isFrontFacing))
            {
                // The parameterless texture is only a placeholder; the Any check above guarantees
                // the loop replaces it.
                WebCamTexture webCamTexture = new WebCamTexture();

                foreach (WebCamDevice device in WebCamTexture.devices)
                {
                    if (device.isFrontFacing)
                    {
                        webCamTexture = new WebCamTexture(device.name);

                        webCamTexture.filterMode = FilterMode.Bilinear;

                        break;
                    }
                }

                cameraRawImage.texture = webCamTexture;
                // A negative X scale flips the feed horizontally so the front camera reads like a
                // mirror.
                cameraRawImage.transform.localScale = new Vector3(-1, 1, 1);

                webCamTexture.Play();
            }
        }

        public void ToggleVideo()
        {
            if (!videoPlayer.isPlaying)
            {
                videoPlayer.Play();
            }
            else
            {
                videoPlayer.Pause();
            }
        }

        /// <summary>
        /// The first turn scales the box up to 1 and punches its scale. Later turns slide it to
        /// talkBoxXTarget[index] and punch its rotation 8 degrees on Z. In both cases the ting
        /// plays once the move ends, highlightList[index] fades in, and every other highlight fades
        /// out.
        /// </summary>
        IEnumerator ChangeTalkTurn(int index, bool isFirstTime)
        {
            if (isFirstTime)
            {
                talkBox.transform.DOScale(1f, talkBoxScaleTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(talkBoxScaleTime);
                // Kills the finished scale tween before the punch so the two tweens don't fight
                // over localScale.
                talkBox.transform.DOKill(false);
                talkBox.transform.DOPunchScale(new Vector3(.1f, .1f, 1f), 1f, 4);
            }
            else
            {
                talkBox.GetComponent<RectTransform>().DOAnchorPosX(talkBoxXTarget[index], talkBoxMoveTime);
                yield return new WaitForSeconds(talkBoxMoveTime);
                talkBox.transform.DOPunchRotation(new Vector3(0f, 0f, 8f), 1f, 4);
            }
            
            audioSource.PlayOneShot(tingSound);

            highlightList[index].DOFade(1f, highlightChangeTime).SetEase(Ease.Linear);

            for(int i = 0; i < highlightList.Count; i++)
            {
                if (i != index)
                {
                    highlightList[i].DOFade(0f, highlightChangeTime).SetEase(Ease.Linear);
                }
            }
        }

        public void EndGame()
        {
            StartCoroutine(EndGameCoroutine());
        }

        IEnumerator EndGameCoroutine()
        {
            yield return new WaitForSeconds(delayBeforeEndGame);

            // Always reports a correct answer (true) with a zero position.
            eduMiniGame.OnRecievePlayerAnswer(true, Vector3.zero, false);
        }
    }
}
