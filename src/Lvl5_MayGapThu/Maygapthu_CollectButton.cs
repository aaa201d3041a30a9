/*
 * Keeps the collect button far off-screen for delayTime seconds after Start, then places it at the
 * turnOnImage position. A press plays a click, hides the button again, shows the pressed image and
 * sends the robot down. The robot calls MoveOnClickToOriginalPosition when it goes back to
 * sideways movement, which makes the button clickable again.
 */
using System.Collections;
using UnityEngine;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_CollectButton : MonoBehaviour
    {
        [SerializeField]
        private float delayTime;

        [SerializeField]
        private Maygapthu_GameManager gameManager;

        [SerializeField]
        private Maygapthu_Robot robot;

        [SerializeField]
        private GameObject turnOnImage;

        [SerializeField]
        private GameObject turnOffImage;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip clickSound;

        private float beginTime;

        private void Start()
        {
            StartCoroutine(DelayInput(delayTime));
            
        }

        private IEnumerator DelayInput(float _delayTime)
        {
            // Parks the button off-screen rather than deactivating it, so it cannot be clicked and
            // this coroutine keeps running.
            transform.position = new Vector3(5000, 0);
            yield return new WaitForSeconds(_delayTime);
            MoveOnClickToOriginalPosition();
        }

        private void OnMouseDown()
        {
            audioSource.PlayOneShot(clickSound);
            // Hides the button straight after the press, so the robot cannot be sent down again
            // until it returns to sideways movement.
            transform.position = new Vector3(5000, 0);
            turnOffImage.SetActive(true);
            turnOnImage.SetActive(false);
            robot.SetRobotState(RobotState.MOVEDOWN);
            gameManager.PlayRobotSound();
        }

        private void OnMouseUp()
        {
            // Only the images are restored; the button stays off-screen until the robot moves it
            // back.
            turnOnImage.SetActive(true);
            turnOffImage.SetActive(false);
        }

        public void MoveOnClickToOriginalPosition()
        {
            transform.position = turnOnImage.transform.position;
        }
    }
}
