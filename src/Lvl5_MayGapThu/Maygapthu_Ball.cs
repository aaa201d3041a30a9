/*
 * Plays a collision sound when the ball hits an object named exactly "Table", but only after 3
 * seconds have passed since Start, so contacts in the first 3 seconds stay silent. PlayAnswerVoice
 * plays the optional answer clip, which the game manager calls after a correct catch.
 */
using UnityEngine;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_Ball : MonoBehaviour
    {
        [SerializeField]
        private AudioClip answerVoice;

        [SerializeField]
        private AudioClip collisionSound;

        [SerializeField]
        private AudioSource audioSource;

        private float beginTime;

        private void Start()
        {
            beginTime = Time.time;
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            if(coll.gameObject.name == "Table" && Time.time > beginTime + 3)
            {
                audioSource.PlayOneShot(collisionSound);
            }
        }

        public void PlayAnswerVoice()
        {
            if(answerVoice != null)
            {
                audioSource.PlayOneShot(answerVoice);
            }
        }
    }
}
