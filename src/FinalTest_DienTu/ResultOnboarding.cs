/*
 * Shows one result slot for a fill-in answer: the answer the player chose, then either a correct
 * or wrong mark, or the expected text. isCorrect is set only when ShowCurrentAnswerInResult runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace FinalTest_DienTu
{
    public class ResultOnboarding : MonoBehaviour
    {
        [SerializeField] GameObject correctBox;
        [SerializeField] GameObject wrongBox;
        [SerializeField] GameObject questionMark;
        [SerializeField] Text correctText;
        [SerializeField] Text answerText;
        bool isCorrect;

        public void ChangeAnswerText(string text)
        {
            answerText.text = text;
            questionMark.SetActive(false);
            answerText.gameObject.SetActive(true);
        }

        public void ShowCurrentAnswerInResult()
        {
            // Compares the displayed strings exactly, so any difference in case or spacing counts
            // as wrong.
            if(answerText.text == correctText.text)
            {
                correctBox.SetActive(true);
                wrongBox.SetActive(false);
                isCorrect = true;
            }
            else
            {
                correctBox.SetActive(false);
                wrongBox.SetActive(true);
                isCorrect = false;
            }
            questionMark.SetActive(false);
            correctText.gameObject.SetActive(false);
            answerText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Forces the correct box on and swaps the shown text to the expected answer, without
        /// changing isCorrect.
        /// </summary>
        public void ShowCorrectAnswerInResult()
        {
            wrongBox.SetActive(false);
            correctBox.SetActive(true);
            correctText.gameObject.SetActive(true);
            answerText.gameObject.SetActive(false);
        }

        public bool GetIsCorrect()
        {
            return isCorrect;
        }
        public string GetCorrectText()
        {
            return correctText.text;
        }
    }
}
