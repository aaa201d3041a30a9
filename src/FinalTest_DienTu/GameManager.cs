/*
 * Runs a multi-round quiz laid out as side-by-side scenes on one sliding RectTransform, with the
 * result view at anchored X 0 and the rounds further along. An optional tutorial shows guiding
 * hands and voices before and after the first move into the rounds. Each answered round writes its
 * text into the matching ResultOnboarding child through ChangeResultText, and the submit button
 * appears once every RoundManager reports answered. Submitting records correctness per result,
 * plays a perfect or good-job sound and sends all but the last result to the mini-game framework;
 * FinishButton sends the last one. The review buttons toggle between the player's answers and the
 * correct ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using MiniGameFrameWork;

namespace FinalTest_DienTu
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] bool needTutorial;

        [SerializeField] GameObject resultOnboardingGroup;

        [SerializeField] GameObject roundGroup;

        [SerializeField] GameObject submitButton;

        [SerializeField] GameObject turnOnReviewButton;

        [SerializeField] GameObject turnOffReviewButton;

        [SerializeField] GameObject finishButton;

        [SerializeField] GameObject guildingHand1;

        [SerializeField] GameObject guildingHand2;

        [SerializeField] GameObject blockInput;

        [SerializeField] float distanceBetweenScenes;
        [SerializeField] float moveTime;
        [SerializeField] float moveTime2;

        [SerializeField] float submitButtonScaleTarget;
        [SerializeField] float submitButtonScaleTime;

        [SerializeField] float delayBeforeGuilding1;
        [SerializeField] float delayBeforeGuilding2;

        [SerializeField] float delayPerSendAnswer;

        [SerializeField] AudioSource audioSource;
        [SerializeField] AudioClip buttonSound;
        [SerializeField] AudioClip perfectSound;
        [SerializeField] AudioClip goodJobSound;
        [SerializeField] AudioClip guildingVoice1;
        [SerializeField] AudioClip guildingVoice2;
        [SerializeField] AudioClip guildingVoice3;

        [SerializeField] MiniGameFrameWork.EduMiniGame eduMiniGame;

        /// <summary>
        /// Holds one entry per ResultOnboarding child, in child order, appended on submit;
        /// SendAnswerToMinigameFramework and FinishButton read it by index.
        /// </summary>
        List<bool> trueFalseResultList = new List<bool>();

        /// <summary>
        /// Child index of the round last begun; MoveRightButtonOnboarding uses it to slide back to
        /// that round.
        /// </summary>
        private int currentRound;

        void Start()
        {
            // Pulses the submit button up to submitButtonScaleTarget and back, looping forever (-1
            // loops with Yoyo).
            submitButton.transform.DOScale(submitButtonScaleTarget, submitButtonScaleTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

            if (needTutorial)
            {
                StartCoroutine(FisrtGuildingCoroutine());
            }
        }

        /// <summary>
        /// Tutorial opening: input stays blocked for delayBeforeGuilding1 seconds, then the first
        /// hand and voice appear; MoveRightButtonOnboarding hides the hand again.
        /// </summary>
        IEnumerator FisrtGuildingCoroutine()
        {
            blockInput.SetActive(true);
            yield return new WaitForSeconds(delayBeforeGuilding1);
            blockInput.SetActive(false);
            guildingHand1.SetActive(true);
            audioSource.PlayOneShot(guildingVoice1);
        }

        /// <summary>
        /// Writes text into the result slot at index, then rescans every round; the submit button
        /// is shown only when all RoundManager children report answered, and nothing here hides it
        /// again.
        /// </summary>
        public void ChangeResultText(string text, int index)
        {
            resultOnboardingGroup.transform.GetChild(index).GetComponent<ResultOnboarding>().ChangeAnswerText(text);

            bool check = true;

            for (int i = 0; i < roundGroup.transform.childCount; i++)
            {
                if (!roundGroup.transform.GetChild(i).GetComponent<RoundManager>().GetIsAnswered())
                {
                    check = false;
                }
            }

            if (check)
            {
                submitButton.SetActive(true);
            }
        }

        public void SubmitButton()
        {
            StartCoroutine(SubmitButtonCoroutine());
        }
        
        private IEnumerator SubmitButtonCoroutine()
        {
            // Slides back to the result view at X 0 first, so the revealed answers are on screen.
            ReturnOnboardButton();
            
            blockInput.SetActive(true);
            submitButton.SetActive(false);
            turnOnReviewButton.SetActive(true);
            
            // Reveals each player answer and records its correctness in the same child order the
            // perfect check below counts against.
            for (int i = 0; i < resultOnboardingGroup.transform.childCount; i++)
            {
                resultOnboardingGroup.transform.GetChild(i).GetComponent<ResultOnboarding>().ShowCurrentAnswerInResult();

                if (resultOnboardingGroup.transform.GetChild(i).GetComponent<ResultOnboarding>().GetIsCorrect())
                    trueFalseResultList.Add(true);
                else
                    trueFalseResultList.Add(false);
            }
            
            // Locks every round so answers cannot change after submission.
            for (int i = 0; i < roundGroup.transform.childCount; i++)
            {
                roundGroup.transform.GetChild(i).GetComponent<RoundManager>().ActiveBlockInput();
            }

            // Started without waiting, so answers go out to the framework while the sound logic
            // below runs.
            StartCoroutine(SendAnswerToMinigameFramework());

            yield return new WaitForSeconds(1f);

            var totalTrue = 0;
            
            foreach (bool result in trueFalseResultList)
            {
                if (result == true)
                    totalTrue += 1;
            }
            
            // Perfect only when every result is correct, e.g. 5 of 5; 4 of 5 plays the good-job
            // sound.
            if (totalTrue == resultOnboardingGroup.transform.childCount)
                audioSource.PlayOneShot(perfectSound);
            else
                audioSource.PlayOneShot(goodJobSound);

            yield return new WaitForSeconds(delayBeforeGuilding2);
            
            // guildingHand2 is optional; input is released and the last voice plays either way.
            if (guildingHand2!=null)
                guildingHand2.SetActive(true);
            blockInput.SetActive(false);
            audioSource.PlayOneShot(guildingVoice3);
        }

        /// <summary>
        /// Sends every result except the last, one per delayPerSendAnswer seconds; with 4 results,
        /// indices 0 to 2 go here and index 3 waits for FinishButton. A list of zero or one entry
        /// sends nothing here.
        /// </summary>
        private IEnumerator SendAnswerToMinigameFramework()
        {
            for (int i=0; i<trueFalseResultList.Count-1; i++)
            {
                eduMiniGame.OnRecievePlayerAnswer(trueFalseResultList[i], Vector3.zero, false);
                yield return new WaitForSeconds(delayPerSendAnswer);
            }
        }

        /// <summary>
        /// Shows the correct answers, swaps to the hide-review button, clears the second hand and
        /// reveals the finish button, so finishing is reachable only after a review.
        /// </summary>
        public void TurnOnReviewButton()
        {
            audioSource.PlayOneShot(buttonSound);
            
            for (int i = 0; i < resultOnboardingGroup.transform.childCount; i++)
            {
                resultOnboardingGroup.transform.GetChild(i).GetComponent<ResultOnboarding>().ShowCorrectAnswerInResult();
            }

            turnOnReviewButton.SetActive(false);
            turnOffReviewButton.SetActive(true);
            if (guildingHand2 != null)
                guildingHand2.SetActive(false);

            finishButton.SetActive(true);
        }
        
        /// <summary>
        /// Restores the player's answers; the finish button stays visible.
        /// </summary>
        public void TurnOffReviewButton()
        {
            audioSource.PlayOneShot(buttonSound);

            for (int i = 0; i < resultOnboardingGroup.transform.childCount; i++)
            {
                resultOnboardingGroup.transform.GetChild(i).GetComponent<ResultOnboarding>().ShowCurrentAnswerInResult();
            }

            turnOffReviewButton.SetActive(false);
            turnOnReviewButton.SetActive(true);
        }

        /// <summary>
        /// Slides to anchored X = -currentPositionX + distanceBetweenScenes, e.g. 2000 and 1000
        /// give -1000. A round is begun only when index &gt; 0, so from index 0 the view moves but
        /// no round starts and currentRound keeps its value.
        /// </summary>
        public void MoveLeft(float currentPositionX, int index)
        {
            audioSource.PlayOneShot(buttonSound);
            
            // Kills any running slide so the new tween alone drives the anchored position.
            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().DOAnchorPosX(-currentPositionX + distanceBetweenScenes, moveTime);
            
            if (index > 0)
            {
                roundGroup.transform.GetChild(index - 1).GetComponent<RoundManager>().BeginRound();
                currentRound = index - 1;
            }
        }

        /// <summary>
        /// Mirror of MoveLeft with X = -currentPositionX - distanceBetweenScenes; round index + 1
        /// must exist as a child of roundGroup.
        /// </summary>
        public void MoveRight(float currentPositionX, int index)
        {
            audioSource.PlayOneShot(buttonSound);
            
            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().DOAnchorPosX(-currentPositionX - distanceBetweenScenes, moveTime);
            roundGroup.transform.GetChild(index + 1).GetComponent<RoundManager>().BeginRound();
            currentRound = index + 1;
        }

        public void MoveRightButtonOnboarding()
        {
            StartCoroutine(MoveRightButtonOnboardingCoroutine());
        }

        /// <summary>
        /// Slides to X = -(currentRound + 1) * distanceBetweenScenes, e.g. round 2 with 1000 gives
        /// -3000, one scene width further than the round index because the result view sits at 0.
        /// </summary>
        private IEnumerator MoveRightButtonOnboardingCoroutine()
        {
            audioSource.PlayOneShot(buttonSound);

            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().DOAnchorPosX(-(currentRound + 1) * distanceBetweenScenes, moveTime);
            roundGroup.transform.GetChild(currentRound).GetComponent<RoundManager>().BeginRound();
            guildingHand1.SetActive(false);

            // Once the slide has finished, round 0's tutorial plays, and needTutorial is then
            // cleared so later returns skip it.
            yield return new WaitForSeconds(moveTime);
            
            if (needTutorial)
            {
                roundGroup.transform.GetChild(0).GetComponent<RoundManager>().TutorialFirstRound(guildingVoice2);
            }

            needTutorial = false;
        }

        /// <summary>
        /// Slides back to the result view at X 0 over moveTime2; submission also calls this first.
        /// </summary>
        public void ReturnOnboardButton()
        {
            audioSource.PlayOneShot(buttonSound);

            GetComponent<RectTransform>().DOKill();
            GetComponent<RectTransform>().DOAnchorPosX(0, moveTime2);
        }

        public bool GetNeedTutorial()
        {
            return needTutorial;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the correct text of the result slot at that
        /// round index.
        /// </summary>
        public bool IsCorrectAnswer(string text, int round)
        {
            return text == resultOnboardingGroup.transform.GetChild(round).GetComponent<ResultOnboarding>().GetCorrectText();
        }

        /// <summary>
        /// Sends the final result held back by SendAnswerToMinigameFramework; the list needs at
        /// least one entry, which a submit provides before this button is shown.
        /// </summary>
        public void FinishButton()
        {
            audioSource.PlayOneShot(buttonSound);
            eduMiniGame.OnRecievePlayerAnswer(trueFalseResultList[trueFalseResultList.Count - 1], Vector3.zero, false);
        }
    }
}
