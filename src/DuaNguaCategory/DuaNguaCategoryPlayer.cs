/*
 * Drives a UI-based player that reacts to 2D trigger contacts. Coins tween into a collection box
 * and add a coin when they arrive. Barriers get knocked away and stun the player. Correct answer
 * objects award coins and play a happy effect, and finish objects crack the finish line. The
 * target box, scoring, stun input delay and finish handling all go through the
 * DuaNguaCategoryManager found in a parent in Awake, so the player must sit beneath that manager.
 * Start registers pause and unpause listeners that pause and resume all three audio sources
 * together.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryPlayer : MonoBehaviour
    {

        /// <summary>
        /// Coins added per correct answer, on top of the single coin that CollectCoinComp adds for
        /// each collected coin.
        /// </summary>
        public int coinGetCorrect =5;

        private DuaNguaCategoryManager gameManager;

        [SerializeField]
        private Vector3 coinScaneDown;

        [SerializeField]
        private AudioClip hitCoinAudioclip;
        [SerializeField]
        private AudioClip stunAudioclip;

        [SerializeField]
        private float punchBarrierPower = 10;
        [SerializeField]
        private float jumpBarrierPower = 3;
        [SerializeField]
        private float timeCoinToBox= 2;


        private Animator myAnimator;
        private AudioSource myAudioSource;
        [SerializeField]
        private AudioSource footstepAudioSource;
        [SerializeField]
        private AudioSource bgmAudioSource;

        public GameObject correctEffect;
        [SerializeField]
        private float flyUp;
        private void Awake()
        {
            gameManager = GetComponentInParent<DuaNguaCategoryManager>();
            myAnimator = GetComponent<Animator>();
            myAudioSource = GetComponent<AudioSource>();

            // correctEffect must be assigned in the inspector; it starts hidden and is shown only
            // while EffectCorrect runs.
            correctEffect.SetActive(false);
        }
        public void StopMyAudio()
        {
            footstepAudioSource.Stop();
        }
        public void SetAnim(string nameAnim)
        {
            myAnimator.Play(nameAnim);
        }
        private void Start()
        {
            // Keeps x and y of the anchored position and forces z to 0, e.g. (120, -40, 35)
            // becomes (120, -40, 0).
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x, GetComponent<RectTransform>().anchoredPosition3D.y, 0);
            gameObject.AddComponent<EventDispatcher>();
            this.RegisterListener(EventID.OnPause, (param) => {
                PauseAll();
            });
            this.RegisterListener(EventID.OnUnPause, (param) => {
                UnPauseAll();
            });

            

        }
        private void PauseAll()
        {
            myAudioSource.Pause();
            footstepAudioSource.Pause();
            bgmAudioSource.Pause();
        }
        private void UnPauseAll()
        {
            myAudioSource.UnPause();
            footstepAudioSource.UnPause();
            bgmAudioSource.UnPause();

        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("JalnenixCoin"))
            {
                // The score rises only when the coin reaches the box after timeCoinToBox seconds,
                // when CollectCoinComp adds 1, so the count lags the hit by that duration.
                collision.gameObject.transform.DOMove(gameManager.boxCoinCollect.position, timeCoinToBox).OnComplete(CollectCoinComp);
                collision.gameObject.transform.DOScale(coinScaneDown, timeCoinToBox);
                // Uses the same delay as the tweens, so the coin is deactivated about when it
                // reaches the box.
                StartCoroutine(DelayDeactive(collision.gameObject, timeCoinToBox));
                myAudioSource.PlayOneShot(hitCoinAudioclip);

            }

            // Objects tagged "Respawn" are treated as barriers and must carry a CoinControler;
            // clearing its moving flag stops its own motion before the tweens take over.
            if (collision.gameObject.CompareTag("Respawn"))
            {
                collision.gameObject.GetComponent<CoinControler>().moving = false;
                // Knocks the barrier punchBarrierPower units to the right in one arc of height
                // jumpBarrierPower over 2 seconds, with z set to 0; with the defaults 10 and 3, a
                // barrier at (4, 1) lands at (14, 1).
                collision.gameObject.transform.DOJump(new Vector3(collision.gameObject.transform.position.x + punchBarrierPower, collision.gameObject.transform.position.y, 0), jumpBarrierPower, 1, 2);
                collision.gameObject.transform.DORotate(new Vector3(0, 0, -180), 1);
                // The 2-second deactivation matches the jump duration.
                StartCoroutine(DelayDeactive(collision.gameObject, 2f));
                SetAnim("stun");
                myAudioSource.PlayOneShot(stunAudioclip);
                gameManager.DelayInputStun();
            }

            // These checks are separate ifs rather than else-ifs, so an object that matches
            // several cases triggers each of them.
            if (collision.gameObject.GetComponent<DuaNguaCategoryAnswear>() != null)
            {
                DuaNguaCategoryAnswear answear = collision.gameObject.GetComponent<DuaNguaCategoryAnswear>();
                // Incorrect answers fall through with no effect here.
                if (answear.isCorrectAnswear)
                {
                    gameManager.GetAnswear(answear);
                    StartCoroutine(EffectCorrect());
                    gameManager.UpdateCoin(coinGetCorrect);
                }
            }

            if (collision.gameObject.GetComponent<DuaNguaCategoryFinishObj>() != null)
            {
                collision.gameObject.GetComponent<DuaNguaCategoryFinishObj>().CrackLine();
                gameManager.CrarkFinishLine();
            }
        }

        /// <summary>
        /// Floats correctEffect up flyUp units over one second, then snaps it back down by the same
        /// amount with a zero-length tween so it starts from its old height next time, hides it and
        /// returns the animator to "run".
        /// </summary>
        IEnumerator EffectCorrect()
        {
            SetAnim("happy");
            correctEffect.SetActive(true);
            correctEffect.transform.DOMoveY(correctEffect.transform.position.y + flyUp, 1);
            yield return new WaitForSeconds(1f);
            correctEffect.transform.DOMoveY(correctEffect.transform.position.y - flyUp, 0);
            correctEffect.SetActive(false);
            SetAnim("run");
        }
        private void CollectCoinComp()
        {
            gameManager.UpdateCoin(1);
        }
        
        /// <summary>
        /// Deactivates rather than destroys the object after timeDelay seconds.
        /// </summary>
        IEnumerator DelayDeactive(GameObject obj, float timeDelay)
        {

            yield return new WaitForSeconds(timeDelay);
            obj.SetActive(false);


        }
    }
}
