/*
 * Animates one letter text from a shared start point into its place, and later back into the
 * answer box. StartComeToTaget stores the letter's place, moves it to tagetStart at half scale,
 * then tweens it back to that place at full scale. ComeToBoxText plays the hit sound and tweens
 * the letter back to tagetStart, shrinking and unrotating it. After timeBackTextBox it reports its
 * index to the master's CorrectOne and destroys itself. StartComeToTaget must run before
 * ComeToBoxText, because it is what caches the Text component.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CarHitLetter
{
    public class CarHitLetterLetter : MonoBehaviour
    {
        public GameObject tagetStart;
        public float timeToTaget = 1f;
        Vector3 mypos;
        UnityEngine.UI.Text myText;
        CarHitLetterMaster gameMaster;
        public float timeBackTextBox = 1f;
        public Vector3 scaleDownSize = new Vector3(0.7f, 0.7f, 0.7f);


        public int myId;
        // Start is called before the first frame update
        void Start()
        {
            gameMaster = GetComponentInParent<CarHitLetterMaster>();
            // The entry tween lasts as long as the master's timeDelayStart, which is also how long
            // the master waits before it lets the car move.
            timeToTaget = gameMaster.timeDelayStart;

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void StartComeToTaget()
        {
            mypos = transform.position;

            myText = gameObject.GetComponent<UnityEngine.UI.Text>();
            myText.enabled = false;
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            transform.position = tagetStart.transform.position;
            myText.enabled = true;
            transform.DOMove(mypos, timeToTaget);
            gameObject.transform.DOScale(Vector3.one, timeToTaget);
        }

        System.Collections.IEnumerator ComeToTaget()
        {

            yield return new WaitForSeconds(timeToTaget);
        }

        public void ComeToBoxText(int id)
        {
            myId = id;

            // The exception is logged and rethrown, so without an AudioSource the rest of this
            // method does not run and the letter is never reported or destroyed.
            try
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
            catch (System.Exception)
            {
                Debug.Log("play hit sound fall");
                throw;
            }

            myText.enabled = true;
          gameObject.transform.DOMove(tagetStart.transform.position, timeBackTextBox);
                gameObject.transform.DOScale(scaleDownSize, timeBackTextBox);
                // Rotation resets in half the move time, so the letter is upright before it lands.
                gameObject.transform.DORotate(Vector3.zero, timeBackTextBox/2);

            // The report to the master waits until the return tween has had its full time.
            StartCoroutine(DelaytoHide(timeBackTextBox));




        }

        System.Collections.IEnumerator DelaytoHide(float time)
        {
            yield return new WaitForSeconds(time);
            myText.enabled = false;
            gameMaster.CorrectOne(myId);
            Destroy(this.gameObject);
        }
    }
}
