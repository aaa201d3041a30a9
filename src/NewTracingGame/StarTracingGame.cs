/*
 * Marks a star node on the stroke and pops it with an animation and a sound when the pointer
 * reaches its index. Stars sit in one container in creation order, and only the one at sibling 0
 * pulses at Start. Each popped star passes the pulse to the next sibling, leaves the container,
 * and is destroyed half a second later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace NewTracingGame
{
    public class StarTracingGame : MonoBehaviour
    {
        [SerializeField] private AudioClip pocSound;

        [SerializeField] private float scaleTarget = 1.2f;
        [SerializeField] private float scaleTime = 0.5f;

        /// <summary>
        /// Set by SetIndex right after instantiation and compared with
        /// GameManager.GetCurrentPointerPosition, the chain-wide node index.
        /// </summary>
        private int index = -2;

        private Animation animation_;
        private AudioSource audioSource;
        private GameManager gameManager;

        private float beginScale;
        private bool isPlayed;

        void Start()
        {
            audioSource = GetComponent<AudioSource>();
            
            animation_ = GetComponent<Animation>();
            gameManager = FindObjectOfType<GameManager>();

            beginScale = transform.localScale.x;

            if (transform.GetSiblingIndex() == 0)
            {
                StartCoroutine(ScaleStar());
            }
        }

        /// <summary>
        /// Pulses up to scaleTarget and back, then starts itself again, so the pulse repeats until
        /// the star is destroyed.
        /// </summary>
        IEnumerator ScaleStar()
        {
            transform.DOScale(scaleTarget, scaleTime);
            yield return new WaitForSeconds(scaleTime);
            transform.DOScale(beginScale, scaleTime);
            yield return new WaitForSeconds(scaleTime);
            
            StartCoroutine(ScaleStar());
        }

        void Update()
        {
            if (!isPlayed)
            {
                if (gameManager.GetCurrentPointerPosition() >= index)
                {
                    transform.DOKill(false);
                    StopCoroutine(ScaleStar());
                    transform.localScale = new Vector3(beginScale, beginScale);
                    animation_.Play();
                    audioSource.PlayOneShot(pocSound);

                    isPlayed = true;

                    // The last star in the container has no successor to pass the pulse to.
                    if (transform.GetSiblingIndex() < transform.parent.childCount - 1)
                    {
                        transform.parent.GetChild(transform.GetSiblingIndex() + 1)
                            .GetComponent<StarTracingGame>()
                            .StartScaleStar();
                    }
                    
                    // Leaving the container makes the next star sibling 0 and lets the pop
                    // animation play for 0.5 seconds before destruction.
                    transform.SetParent(transform.parent.parent);
                    Destroy(gameObject, 0.5f);
                }
            }
        }

        public void SetIndex(int index_)
        {
            index = index_;
        }

        public void StartScaleStar()
        {
            StartCoroutine(ScaleStar());
        }
    }
}
