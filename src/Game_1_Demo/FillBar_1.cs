/*
 * Ten-second countdown bar. While it runs, each frame shows the remaining fraction on two child
 * sliders and subtracts the frame time. At zero it stops, hides the bar and fires a handler that
 * either ends a live-class game or hands back to the game controller. Callers start it with
 * SetValueRun(false) and refill it with SetTimeToMax.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;

namespace Game_1_Demo
{
    public class FillBar_1 : MonoBehaviour
    {
        public BindingDatasGame1 controller;

        private UnityEvent onProgressToZero;
        [HideInInspector] public float timeRemaining;
        private const float timeMax = 10;

        #region name_change_onprogressToZero
        /// <summary>
        /// Starts true, so the bar stays idle until SetValueRun(false).
        /// </summary>
        private bool stop = true;
        #endregion
        public GameObject progress;


        void Start()
        {
            if (onProgressToZero == null)
                onProgressToZero = new UnityEvent();
            onProgressToZero.AddListener(OnProgressToZero);
            SetTimeToMax();
        }

        void Update()
        { 
            if (!stop)
            {
                // The first two children of progress must carry Slider components; both show the
                // same fraction.
                progress.transform.GetChild(0).GetComponent<Slider>().value = CalculateSliderValue();
                progress.transform.GetChild(1).GetComponent<Slider>().value = CalculateSliderValue();

                // Checked before subtracting, so the handler fires on the frame after the time
                // drops to or below zero.
                if (timeRemaining <= 0)
                {
                    timeRemaining = 0;
                    onProgressToZero.Invoke();
                    stop = true;
                    progress.SetActive(false);
                    return;
                }

                if (timeRemaining > 0)
                {
                    timeRemaining -= Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Remaining fraction of the ten seconds; 5 seconds left gives 0.5.
        /// </summary>
        private float CalculateSliderValue()
        {
            return (float)(timeRemaining / timeMax);
        }

        /// <summary>
        /// Refills the time only; it does not re-show progress after the bar was hidden at zero.
        /// </summary>
        public void SetTimeToMax()
        {
            this.timeRemaining = timeMax;
        }

        public void SetValueRun(bool status)
        {
            this.stop = status;
        }

        //Game Free 1 Finish
        void OnProgressToZero()
        {
            
            // Looks up the current part by DataManager's part id. A live-class part ends the live
            // game and hides the helper's hand sign if it is showing; any other part calls
            // BindFromOtherScript.
            if (LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == DataManager.Instance.getIdPart()).isLiveClass)
            {
                controller.EndGameLiveClass();

                if (controller.CheckHelperExist())
                {
                    GameObject sign = controller.GetComponentInChildren<Sign>(true).gameObject;
                    if (sign.activeInHierarchy)
                    {
                        Debug.Log("Off hand guide on click button.");
                        sign.SetActive(false);
                    }
                }

                Debug.Log("EXIT GAME");
            }
            else
            {
                controller.BindFromOtherScript();
            }

        }

    }

}
