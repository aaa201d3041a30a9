/*
 * Runs the claw-game round. Input stays blocked until delayBeforeGameplay elapses, and the robot
 * hands each caught ball to CheckAnswer. A ball is correct when its child Text matches the name of
 * a child of charResultGroup; that slot is then filled and renamed "." so it cannot match again.
 * Correct balls raise answerCount, and OnRoundEnding is activated once the count equals the number
 * of slots. Otherwise, and after a wrong answer, the robot resumes its last sideways direction.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_GameManager : MonoBehaviour
    {
        [SerializeField]
        private bool isHideBallGame = true;

        [SerializeField]
        private float delayBeforeGameplay;

        [SerializeField]
        private Transform ballGroup;

        [SerializeField]
        private GameObject charResultGroup;

        [SerializeField]
        private GameObject blockInput;

        [SerializeField]
        private GameObject fingerGuilding;

        [SerializeField]
        private GameObject robot;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip robotSound;

        [SerializeField]
        private AudioClip incorrectSound;

        [SerializeField]
        private AudioClip correctSound;

        [SerializeField]
        private AudioClip clickSound;

        [SerializeField]
        private ParticleSystem starExplosion;

        [SerializeField]
        private GameObject OnRoundEnding;

        private int answerCount;

        private void Awake()
        {
            // Empty placeholder objects let the later SetActive calls run when these inspector
            // fields are left unassigned.
            if(blockInput == null)
            {
                blockInput = new GameObject();
            }

            if(fingerGuilding == null)
            {
                fingerGuilding = new GameObject();
            }
        }

        private void Start()
        {
            StartCoroutine(DelayBeforeGameplay());
        }

        private IEnumerator DelayBeforeGameplay()
        {
            yield return new WaitForSeconds(delayBeforeGameplay);
            blockInput.SetActive(false);
        }

        public void CheckAnswer(GameObject ball)
        {
            // Linear scan in which the first matching slot wins; with two slots named "A", the
            // first "A" ball fills the first slot, and only after that slot is renamed can the
            // next one fill the second.
            for(int charIndex = 0; charIndex < charResultGroup.transform.childCount; charIndex++)
            {
                if(ball.GetComponentInChildren<Text>().text == charResultGroup.transform.GetChild(charIndex).name)
                {
                    StartCoroutine(OnCorrectAnswer(ball, charIndex));
                    return;
                }
            }
            // Reached only when no slot name matches, which includes slots already filled and
            // renamed ".".
            StartCoroutine(OnIncorrectAnswer(ball));
        }

        private IEnumerator OnCorrectAnswer(GameObject ball, int charIndex)
        {
            answerCount++;

            Transform currentCharInResultBox = charResultGroup.transform.GetChild(charIndex);
            ball.transform.DOMove(charResultGroup.transform.GetChild(charIndex).position, 1f);
            yield return new WaitForSeconds(1f);
            starExplosion.transform.position = ball.transform.position;
            starExplosion.Play();
            if (!isHideBallGame)
            {
                // When balls are not hidden, the slot's first child is shown as well.
                currentCharInResultBox.GetChild(0)?.gameObject.SetActive(true);
            }
            // Writes the letter into the slot's Text, then renames the slot so CheckAnswer skips
            // it; slot "B" shows "B" and is named ".".
            currentCharInResultBox.GetComponent<Text>().text = currentCharInResultBox.name;
            currentCharInResultBox.name = ".";
            ball.SetActive(false);
            audioSource.PlayOneShot(correctSound);
            robot.GetComponent<Animator>().SetTrigger("happy");
            yield return new WaitForSeconds(1f);
            ball.GetComponent<Maygapthu_Ball>().PlayAnswerVoice();
            // Each correct ball fills exactly one slot, so equality means every slot is filled;
            // with 4 slots the round ends on the 4th correct ball.
            if(answerCount==charResultGroup.transform.childCount)
            {
                OnRoundEnding.SetActive(true);
            }
            else
            {
                Maygapthu_Robot robotScript = robot.GetComponent<Maygapthu_Robot>();
                robotScript.SetRobotState(robotScript.GetRobotStateMove());
            }
            
        }

        private IEnumerator OnIncorrectAnswer(GameObject ball)
        {
            audioSource.PlayOneShot(incorrectSound);
            // Undoes the robot's parenting and its disabled physics, putting the ball back among
            // the others under simulation.
            ball.transform.SetParent(ballGroup);
            ball.GetComponent<Rigidbody2D>().simulated = true;
            robot.GetComponent<Animator>().SetTrigger("sad");
            yield return new WaitForSeconds(1f);
            Maygapthu_Robot robotScript = robot.GetComponent<Maygapthu_Robot>();
            robotScript.SetRobotState(robotScript.GetRobotStateMove());
        }

        /// <summary>
        /// Hides the finger hint and blocks input; the robot unblocks it through SetRobotState once
        /// it returns to sideways movement.
        /// </summary>
        public void OnCollectClick()
        {
            fingerGuilding.SetActive(false);
            blockInput.SetActive(true);
            audioSource.PlayOneShot(clickSound);
            audioSource.PlayOneShot(robotSound);
            robot.GetComponent<Maygapthu_Robot>().SetRobotState(RobotState.MOVEDOWN);
        }

        public GameObject GetBlockInput()
        {
            return blockInput;
        }

        public void PlayRobotSound()
        {
            audioSource.PlayOneShot(robotSound);
        }
    }
}
