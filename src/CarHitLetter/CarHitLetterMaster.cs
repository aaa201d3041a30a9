/*
 * Runs one turn of the letter game. StartGame plays the intro: a pause to read the question, a
 * fade to black, then the car is reset with turnContent and the box texts are collected. The
 * screen then half-fades, an optional popup shows while the finished-word clip plays, and the fade
 * clears. DelayStart then starts each hit object's letters and lets the car move. Letters report
 * back through CorrectOne with their index, which plays that letter's clip, colours its box text
 * and shows the next-turn object when the last index arrives.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CarHitLetter
{
    public class CarHitLetterMaster : MonoBehaviour
    {
        [SerializeField] private ShowPopup showPopup; //Want to show that or not
        public float timeDelayStart = 1.5f;



        enum GameType
        {
            CarHitLetter,
            CarHitWord
        }

        enum ShowPopup
        {
            Yes,
            No
        }
        [SerializeField] GameType gameType;

        [Header("string check conten - Order sensivite one by one")]
        public string[] turnContent;

        /// <summary>
        /// Hit objects whose letters are started in DelayStart; the first one is the target of the
        /// guiding hand.
        /// </summary>
        [SerializeField] CarHitLetterObj[] listHitObj;

        [SerializeField] private float speedFade = 1;

        public float timeReadQuestion;

        [Header("Audio - Order sensivite")]
        public CarHitLetterAudioHelper listAudioTurn;

        public GameObject boxTextUi;
        [SerializeField] UnityEngine.UI.Text[] uiTexts;
        public ParticleSystem textUiCorrectParticle;
        public CarHitLetterPlayer myCar;
        public AudioSource gameAudioSource;
        bool Onfade;
        [SerializeField] GameObject statTagetPos;
        public Color textCorrectColor = Color.red;
        bool gameStarted;
        float gameRuningTime;
        float showGuidingTimer;
        public float timeShowGuiding = 15f;
        /// <summary>
        /// Set to true once in LateUpdate and never cleared, so the guiding hand is offered at most
        /// once per run.
        /// </summary>
        bool mGuildingIsShowing;
        public bool showGuilding = true;
        [SerializeField] UnityEngine.UI.Image fadeImage;
        [SerializeField]
        private GameObject popupTheTu;
        public CarHitLetterHelper handHelper;
        public GameObject objNextTurn;
        public GameObject objSendWrongAnswear;

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(StartGame());
        }

        System.Collections.IEnumerator DelayStart()
        {
            foreach (CarHitLetterObj item in listHitObj)
            {
                item.LetterStart();
            }

            if (!gameStarted)
            {
                gameStarted = true;
            }

            yield return new WaitForSeconds(timeDelayStart);

            // Car input waits until the letters have had timeDelayStart to animate in.
            myCar.canMove = true;
        }



        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Any click hides the hand, and since mGuildingIsShowing stays true it is not
                // shown again.
                if (mGuildingIsShowing && handHelper != null)
                    handHelper.HideGuiding();
            }
        }

        public void LateUpdate()
        {
            gameRuningTime += Time.deltaTime;
            showGuidingTimer += Time.deltaTime;
            if (showGuidingTimer >= timeShowGuiding)
            {

                // The hand appears only when timeShowGuiding has passed, myCar.nowIdCorrect()
                // returns 0 and the car is not being dragged.
                if (!mGuildingIsShowing && myCar.nowIdCorrect() == 0 && !myCar.IsDraging())
                {
                    mGuildingIsShowing = true;
                    if (handHelper != null && showGuilding)
                    {

                        // Guidance always points at the first hit object.
                        handHelper.ShowGuiding(listHitObj[0].gameObject);
                    }

                }
            }
        }

        public void CheckCompleteTurn(int numberCheck)
        {
            // Indices start at 0, so with three strings in turnContent the turn ends when index 2
            // is reported.
            if (numberCheck == turnContent.Length - 1)
            {
                Debug.Log("end game");
                objNextTurn.SetActive(true);
            }
        }

        public void CorrectOne(int number)
        {
            // An empty clip list skips the sound; otherwise listAudioLetter needs a clip for each
            // index that can be reported, in letter order.
            if (listAudioTurn.listAudioLetter.Length != 0)
            {
                gameAudioSource.PlayOneShot(listAudioTurn.listAudioLetter[number]);

            }
            textUiCorrectParticle.Play();
            CheckCompleteTurn(number);
            // uiTexts is filled in StartGame, so CorrectOne must not be called before that step.
            uiTexts[number].color = textCorrectColor;
        }

        public void WrongOne()
        {

        }

        public IEnumerator StartGame()
        {
            gameRuningTime = 0;
            showGuidingTimer = 0;
            fadeImage.color = Color.black;
            // A zero-duration fade makes the black image transparent at once, so the question can
            // be seen during timeReadQuestion.
            fadeImage.DOFade(0, 0);
            yield return new WaitForSeconds(timeReadQuestion);
            fadeImage.DOFade(1, speedFade);
            yield return new WaitForSeconds(speedFade);

            // The car is reset while the screen is fully black, so the change cannot be seen.
            myCar.ResetCarPos(turnContent);
            uiTexts = boxTextUi.GetComponentsInChildren<UnityEngine.UI.Text>();
            // The half fade keeps the scene dimmed behind the popup.
            fadeImage.DOFade(0.5f, speedFade / 2f);
            yield return new WaitForSeconds(speedFade / 2f);

            if (showPopup == ShowPopup.Yes) {
                popupTheTu.SetActive(true);
		        popupTheTu.transform.localScale = Vector3.zero;
                popupTheTu.transform.DOScale(Vector3.one,1);
            }
            yield return new WaitForSeconds(1);
            gameAudioSource.PlayOneShot(listAudioTurn.finishTurnWordAudio);
            yield return new WaitForSeconds(listAudioTurn.timeDelayAfterWordAudio);

            if (showPopup == ShowPopup.Yes) {
                popupTheTu.transform.DOScale(Vector3.zero,1);
            }
            yield return new WaitForSeconds(1);
            // popupTheTu is deactivated even when ShowPopup is No, so it must be assigned in every
            // setup.
            popupTheTu.SetActive(false);
            fadeImage.DOFade(0f, speedFade / 2f);
            yield return new WaitForSeconds(speedFade / 2f);
            StartCoroutine(DelayStart());
        }
    }
}
