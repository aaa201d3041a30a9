/*
 * Moves the claw robot sideways between -maxPositionX and maxPositionX in Update, recording the
 * current direction in robotStateMove. In MOVEDOWN it descends until it touches a ball or passes
 * downMovePoint. A caught ball is parented to the robot, centred and lifted before the game
 * manager checks it, while a miss plays a sad animation and rises. Going back to either sideways
 * state through SetRobotState unblocks input and restores the collect button and the robot's
 * collider, which any trigger contact disables.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_Robot : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Transform centerOfRobot;

        [SerializeField]
        private float downMovePoint = -320f;

        [SerializeField]
        private float upMovePoint = 15f;

        [SerializeField]
        private Maygapthu_GameManager gameManager;

        [SerializeField]
        private Maygapthu_CollectButton collectButton;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip missSound;

        [SerializeField]
        private float speedMoveLeftRight = 200f;
        [SerializeField]
        private float speedMoveDown = 400f;
        [SerializeField]
        private float maxPositionX = 570f;

        /// <summary>
        /// robotState drives Update, while robotStateMove keeps only the last sideways direction so
        /// the robot can resume it after a descent.
        /// </summary>
        private RobotState robotState = RobotState.MOVERIGHT;
        private RobotState robotStateMove;

        public RobotState GetRobotStateMove()
        {
            return robotStateMove;
        }

        private void Update()
        {
            if (robotState == RobotState.MOVERIGHT)
            {
                base.GetComponent<RectTransform>().anchoredPosition +=
                new Vector2(speedMoveLeftRight * Time.deltaTime, 0f);
                // The direction flips only after x passes the bound, so it can overshoot by one
                // frame's step, e.g. 200 × 0.02 = 4 units past 570.
                if(base.GetComponent<RectTransform>().anchoredPosition.x > maxPositionX)
                {
                    robotState = RobotState.MOVELEFT;
                    robotStateMove = RobotState.MOVELEFT;
                }
            }
            else if (robotState == RobotState.MOVELEFT)
            {
                base.GetComponent<RectTransform>().anchoredPosition -=
                new Vector2(speedMoveLeftRight * Time.deltaTime, 0f);
                if (base.GetComponent<RectTransform>().anchoredPosition.x < -maxPositionX)
                {
                    robotState = RobotState.MOVERIGHT;
                    robotStateMove = RobotState.MOVERIGHT;
                }
            }
            else if (robotState == RobotState.MOVEDOWN)
            {
                base.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0f, speedMoveDown * Time.deltaTime);
                if (base.GetComponent<RectTransform>().anchoredPosition.y < downMovePoint)
                {
                    // Update has no MOVEUP branch, so this stops the descent, and the miss
                    // coroutine starts only once.
                    robotState = RobotState.MOVEUP;
                    StartCoroutine(OnCollectNoBall());
                }
            }
        }

        private IEnumerator OnCollectNoBall()
        {
            if(missSound!=null)
            {
                audioSource.PlayOneShot(missSound);
            }
            animator.SetTrigger("sad");
            // The 1-second rise matches the wait, after which the robot resumes its previous
            // sideways direction.
            GetComponent<RectTransform>().DOAnchorPosY(upMovePoint, 1f);
            yield return new WaitForSeconds(1f);
            SetRobotState(robotStateMove);
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            // Any contact disables the collider, so a single descent reacts to at most one object;
            // only a sideways state set through SetRobotState re-enables it.
            GetComponent<Collider2D>().enabled = false;
            if (coll.CompareTag("ball"))
            {
                StartCoroutine(CollectBall(coll));
            }
        }

        private IEnumerator CollectBall(Collider2D coll)
        {
            // bat va di chuyen bong
            SetRobotState(RobotState.COLLECT);

            // di chuyen bong
            coll.GetComponent<Rigidbody2D>().simulated = false;
            // Parenting makes the ball rise together with the robot's later upward tween.
            coll.transform.SetParent(gameObject.transform);
            coll.transform.DOMove(centerOfRobot.position, 1f);
            coll.transform.DORotate(Vector3.zero, 1f);

            // doi thoi gian
            animator.SetTrigger("collect");
            yield return new WaitForSeconds(2f);

            GetComponent<RectTransform>().DOAnchorPosY(upMovePoint, 1f);
            gameManager.PlayRobotSound();
            // With the earlier 2-second wait, about 4 seconds pass from the catch to CheckAnswer.
            yield return new WaitForSeconds(2f);

            // kiem tra va hoan thanh
            gameManager.CheckAnswer(coll.gameObject);
        }

        /// <summary>
        /// Any state can be set, but only the two sideways states unblock input, return the collect
        /// button and re-enable the collider; MOVEDOWN and COLLECT leave them as they are.
        /// </summary>
        public void SetRobotState(RobotState robotState_)
        {
            robotState = robotState_;
            if(robotState_ == RobotState.MOVERIGHT || robotState_ == RobotState.MOVELEFT)
            {
                gameManager.GetBlockInput().SetActive(false);
                if(collectButton!=null)
                {
                    collectButton.GetComponent<Maygapthu_CollectButton>().MoveOnClickToOriginalPosition();
                }
                GetComponent<Collider2D>().enabled = true;
            }
        }
    }
}
