/*
 * Drives one round's UI: pulsing answer choices, the chosen-answer display, the left and right
 * move buttons and the guide hands. It passes choices and moves to gameManager along with this
 * round's sibling index. The first sibling round, when a tutorial is needed, stays blocked until
 * TutorialFirstRound finishes its pulse and voice. The return-onboard guide hand appears only if
 * no answer, move or return happens during the delay in BeginRoundCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace FinalTest_DienTu
{
    public class RoundManager : MonoBehaviour
    {
        [SerializeField] GameObject questionMark;
        [SerializeField] GameObject resultText;
        [SerializeField] GameObject blockInput;
        [SerializeField] GameObject answerGroup;
        [SerializeField] GameObject moveLeftButton;
        [SerializeField] GameObject moveRightButton;
        [SerializeField] GameObject resultBox;
        [SerializeField] GameObject guildingHand;
        [SerializeField] GameObject guildingHand1;
        [SerializeField] GameObject hideGuilding1;
        [SerializeField] GameObject guildingHandReturnOnboardButton;
        [SerializeField] GameManager gameManager;
        [SerializeField] AudioSource audioSource;
        [SerializeField] AudioClip chooseSound;
        [Header("Tutorial")]
        [SerializeField] float resultBoxScaleTarget;
        [SerializeField] float resultBoxScaleTime;
        [SerializeField] float answerScaleTarget;
        [SerializeField] float answerScaleTime;
        [SerializeField] float delayOnBegin;
        [SerializeField] int resultBoxScaleTimesCount;
        bool isAnswered;
        bool allowShowReTurnOnboardButtonGuilding;
        /// <summary>
        /// For the first round in a tutorial, the choices stay still and input is blocked;
        /// TutorialFirstRoundCoroutine later starts the pulse and unblocks.
        /// </summary>
        void Start()
        {
            if(!(transform.GetSiblingIndex() == 0 && gameManager.GetNeedTutorial()))
            {
                for (int i = 0; i < answerGroup.transform.childCount; i++)
                {
                    answerGroup.transform.GetChild(i)
                        .DOScale(answerScaleTarget, answerScaleTime)
                        .SetEase(Ease.Linear)
                        .SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                blockInput.SetActive(true);
            }
        }

        public void BeginRound()
        {
            StartCoroutine(BeginRoundCoroutine());
        }

        /// <summary>
        /// The flag is set before the wait so that any click during delayOnBegin can clear it and
        /// keep the hand hidden.
        /// </summary>
        IEnumerator BeginRoundCoroutine()
        {
            allowShowReTurnOnboardButtonGuilding = true;
            yield return new WaitForSeconds(delayOnBegin);

            if (guildingHandReturnOnboardButton != null && allowShowReTurnOnboardButtonGuilding)
            {
                guildingHandReturnOnboardButton.SetActive(true);
            }
        }
        
        public void OnAnswerClick(string text)
        {
            isAnswered = true;
            // The first guide hand is hidden only when the choice is correct for index 0, whatever
            // round this is.
            if(guildingHand != null && gameManager.IsCorrectAnswer(text, 0))
            {
                guildingHand.SetActive(false);
            }
            if(guildingHandReturnOnboardButton != null)
            {
                allowShowReTurnOnboardButtonGuilding = false;
                guildingHandReturnOnboardButton.SetActive(false);
            }
            audioSource.PlayOneShot(chooseSound);
            moveLeftButton.SetActive(true);
            if(moveRightButton != null)
            {
                moveRightButton.SetActive(true);
            }

            for (int i = 0; i < answerGroup.transform.childCount; i++)
            {
                answerGroup.transform.GetChild(i).GetComponent<Choice>().TurnOffHightlight();
            }
            resultText.GetComponent<Text>().text = text;
            questionMark.SetActive(false);
            resultText.SetActive(true);
            // The sibling index identifies this round to gameManager.
            gameManager.ChangeResultText(text, transform.GetSiblingIndex());

            StartCoroutine(ActiveGuilding1());
        }

        IEnumerator ActiveGuilding1()
        {
            yield return new WaitForSeconds(1f);

            if (guildingHand1 != null)
            {
                guildingHand1.SetActive(true);
            }
        }

        public void ActiveBlockInput()
        {
            blockInput.SetActive(true);
        }

        public void MoveLeftButton()
        {
            if (guildingHandReturnOnboardButton != null)
            {
                allowShowReTurnOnboardButtonGuilding = false;
                guildingHandReturnOnboardButton.SetActive(false);
            }
            // Sends this round's current horizontal anchored position and index so gameManager can
            // work out the move.
            gameManager.MoveLeft(GetComponent<RectTransform>().anchoredPosition.x, transform.GetSiblingIndex());
        }

        public void MoveRightButton()
        {
            if (guildingHandReturnOnboardButton != null)
            {
                allowShowReTurnOnboardButtonGuilding = false;
                guildingHandReturnOnboardButton.SetActive(false);
            }
            if (hideGuilding1 != null)
            {
                hideGuilding1.SetActive(false);
            }
            gameManager.MoveRight(GetComponent<RectTransform>().anchoredPosition.x, transform.GetSiblingIndex());
        }

        public bool GetIsAnswered()
        {
            return isAnswered;
        }

        public void ReturnOnboardButton()
        {
            if(guildingHandReturnOnboardButton != null)
            {
                allowShowReTurnOnboardButtonGuilding = false;
                guildingHandReturnOnboardButton.SetActive(false);
            }
            gameManager.ReturnOnboardButton();
        }
        public void TutorialFirstRound(AudioClip guildingVoice)
        {
            StartCoroutine(TutorialFirstRoundCoroutine(guildingVoice));
        }

        /// <summary>
        /// Each yoyo loop takes resultBoxScaleTime, so the wait covers the whole pulse. For
        /// example, 4 loops of 0.5 s give a 2 s wait before input opens and the guide hand appears.
        /// </summary>
        IEnumerator TutorialFirstRoundCoroutine(AudioClip guildingVoice)
        {
            resultBox.transform.DOScale(resultBoxScaleTarget, resultBoxScaleTime)
                .SetEase(Ease.Linear)
                .SetLoops(resultBoxScaleTimesCount, LoopType.Yoyo);
            audioSource.PlayOneShot(guildingVoice);
            yield return new WaitForSeconds(resultBoxScaleTime * resultBoxScaleTimesCount);
            blockInput.SetActive(false);
            guildingHand.SetActive(true);

            for (int i = 0; i < answerGroup.transform.childCount; i++)
            {
                answerGroup.transform.GetChild(i)
                    .DOScale(answerScaleTarget, answerScaleTime)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
