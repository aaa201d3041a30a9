/*
 * Moves a guiding hand image again and again from the car toward a target object, and holds it at
 * the car between passes. ShowGuiding stores the target, shows the image, puts it on the car and
 * starts the delay that turns movement on. Update then moves it toward the target until it is
 * within 0.5 units, puts it back on the car and starts the delay again. HideGuiding hides the
 * image and turns movement off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CarHitLetter
{
    public class CarHitLetterHelper : MonoBehaviour
    {
        public float speedMove = 1f;
        public float timeDelayMove = 1.5f;

        public CarHitLetterMaster gm;
        public GameObject car;
        public GameObject correctAnswear;
       public  UnityEngine.UI.Image renderer;
        bool guiding;

        // Start is called before the first frame update
        void Start()
        {
            renderer.enabled = false;
        }

        /// <summary>
        /// Holds the hand at the car for the given time before it moves again. HideGuiding stops
        /// any pending delay so guiding stays off.
        /// </summary>
        System.Collections.IEnumerator DelayMoving(float time)
        {
            guiding = false;
            yield return new WaitForSeconds(time);
            guiding = true;
        }

        public void ShowGuiding(GameObject obj)
        {
            // The guard keeps StartCoroutine and the image from being touched while this object is
            // inactive.
            if (this.gameObject.activeSelf)
            {
                correctAnswear = obj;
                renderer.enabled = true;
                StartCoroutine(DelayMoving(timeDelayMove));
                transform.position = car.transform.position;
            }

        }

        public void HideGuiding()
        {
            if (this.gameObject.activeSelf)
            {
                StopAllCoroutines();
                renderer.enabled = false;
                guiding = false;
            }
        }
        void Update()
        {
            if (guiding)
            {
                // Each frame the hand covers a fraction of the remaining gap, so it slows as it
                // nears the target and never quite reaches it; the 0.5 threshold ends each pass.
                if (Vector2.Distance(transform.position, correctAnswear.transform.position) > 0.5f)
                {

                    transform.position = Vector2.Lerp(transform.position, correctAnswear.transform.position, Time.deltaTime * speedMove);

                }
                else
                {
                    transform.position = car.transform.position;
                    StartCoroutine(DelayMoving(timeDelayMove));
                }
            }
        }
    }
}
