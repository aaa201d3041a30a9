/*
 * Runs the parent check screen. Number buttons call OnValueChangeClicked, which accepts at most
 * two digits and checks each entry silently, reporting true through CallbackResultEquation as soon
 * as the digits equal Result. A wrong two-digit answer clears the input, shows an error message
 * for three seconds and counts a failure; reaching MAX_COMPARISON failures reports false, and the
 * skip button appears. The agree button checks with sound, the delete button removes the last
 * digit, and a dot view shows while any digit is entered.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using TMPro;
using System;

namespace Home.ParentGade
{
    public class ParentGateView : ParentGateBaseView
    {
        /// <summary>
        /// Animator state names played by SetAnimationCaret.
        /// </summary>
        private string caret_focus = "input_focus";
        private string caret_idle = "input_idle";

        [SerializeField]
        private Animator[] animatorCarets;
        [SerializeField]
        private TextMeshProUGUI txtErrMsg;
        [SerializeField]
        private GameObject goBtnSkip;
        [SerializeField]
        private AudioClip audioGiveDeviceForParent;
        [SerializeField]
        private AudioClip audioWrongComparison;
        [SerializeField]
        private GameObject dotView;

        private Action<bool> callbackResultEquation;
        private CancellationTokenSource cancellationToken;
        /// <summary>
        /// When set, Start uses CustomGenarateEquation (a + b x c) instead of the base a x b + c.
        /// </summary>
        public bool customEquationText = false;

        public Action<bool> CallbackResultEquation
        {
            // The getter is private, so outside code can only assign the callback.
            private get => callbackResultEquation;
            set => callbackResultEquation = value;
        }

        protected override void Awake()
        {
            base.Awake();
            // Replaces any Inspector-assigned source with this object's own AudioSource; if there
            // is none it becomes null and PlayAudio does nothing.
            audioSource = GetComponent<AudioSource>();
        }

        protected override void Start()
        {
            if (customEquationText) CustomGenarateEquation();
            else base.Start();
            SetActiveCaret();
        }

        private void OnEnable()
        {
            // Awake has already set audioSource, since Awake runs before OnEnable; the prompt
            // plays on every enable.
            PlayAudio(audioGiveDeviceForParent);
        }

        public override void AddResult(string value)
        {
            ResultBuilder.Append(value);
            SetResultValue(ResultBuilder.ToString());
            SetActiveCaret();
            // Checked without sound on each digit, so a correct answer completes without pressing
            // agree.
            if (OnValidateCompleted(false))
            {
                CallbackResultEquation?.Invoke(true);
            }
        }

        private void CustomGenarateEquation()
        {
            int num1 = UnityEngine.Random.Range(3, 9);
            int num2 = UnityEngine.Random.Range(3, 9);
            int num3 = UnityEngine.Random.Range(3, 9);
            // Multiplication first: 4 + 7 x 5 = 39; answers run from 3+9=12 to 8+64=72, two digits
            // like the base form.
            Result = num1 + (num2 * num3);
            SetEquationValue($"{num1} + {num2} x {num3} =");
        }

        public override void OnBtnAgreeClicked()
        {
            OnValidateCompleted(isPlayAudio:true);
            ShowMsgError().Forget();
        }

        public override void OnBtnDeletedClicked()
        {
            if (string.IsNullOrEmpty(ResultBuilder.ToString())) return;
            var len = ResultBuilder.Length;
            ResultBuilder.Remove(len - 1, 1);
            SetResultValue(ResultBuilder.ToString());
            SetActiveCaret();
        }

        public override void SetResultValue(string value)
        {
            if (txtResult)
            {
                txtResult.text = value;
            }
        }

        public void OnValueChangeClicked(string value)
        {
            // Input stops at two digits, the most any generated answer needs.
            if (ResultBuilder.Length >= 2)
            {
                return;
            }

            AddResult(value);
        }

        public override void SetEquationValue(string value)
        {
            if (txtEquation)
            {
                txtEquation.text = value;
            }
        }

        public override bool OnValidateCompleted(bool isPlayAudio)
        {
            if (string.IsNullOrEmpty(ResultBuilder.ToString()))
            {
                if (isPlayAudio)
                {
                    PlayAudio(audioWrongComparison);
                }

                return false;
            }

            // TryParse leaves value at 0 when the text is not a number.
            int.TryParse(ResultBuilder.ToString(), out var value);
            if (Result != value)
            {
                if (isPlayAudio)
                {
                    PlayAudio(audioWrongComparison);
                }

                // Only a full two-digit wrong answer counts as a failure; a wrong single digit
                // stays so the second can still be typed.
                if (resultBuilder.Length == 2)
                {
                    ResultBuilder.Clear();
                    SetResultValue(ResultBuilder.ToString());
                    SetActiveCaret();

                    // Example with MAX_COMPARISON 1: the first wrong pair makes curComparison 1,
                    // so the callback gets false at once.
                    ShowMsgError().Forget();
                    curComparison++;
                    if (curComparison >= MAX_COMPARISON)
                    {
                        CallbackResultEquation?.Invoke(false);
                    }
                    else if (!isPlayAudio)
                    {
                        PlayAudio(audioWrongComparison);
                    }

                    if (goBtnSkip)
                    {
                        goBtnSkip.SetActive(true);
                    }
                }
            }

            return Result == value;
        }

        public override void PlayAudio(AudioClip clip)
        {
            if (audioSource != null && clip != null)
            {
                audioSource.PlayOneShot(clip);
            }
        }

        public virtual void OnBtnSkipClicked()
        {
            CallbackResultEquation?.Invoke(false);
        }

        private void SetAnimationCaret(bool isFocusFirst, bool isFocusSecond)
        {
            if (animatorCarets == null || animatorCarets.Length == 0)
            {
                return;
            }

            // Index 1 is read whenever the array is not empty, so it needs at least two animators.
            if (animatorCarets[0].gameObject.activeInHierarchy)
            {
                animatorCarets[0].Play(isFocusFirst ? caret_focus : caret_idle, 0);
            }

            if (animatorCarets[1].gameObject.activeInHierarchy)
            {
                animatorCarets[1].Play(isFocusSecond ? caret_focus : caret_idle, 0);
            }
        }

        private void SetActiveCaret()
        {
            // A null builder gives a null length, and null > 0 is false, which hides the dot.
            var lenBuilder = ResultBuilder?.Length;
            if (dotView)
                dotView.SetActive(lenBuilder > 0);
        }

        private async UniTaskVoid ShowMsgError()
        {
            // A new source is made for each message; OnDestroy cancels the latest one so the wait
            // ends without the hide step running.
            cancellationToken = new CancellationTokenSource();
            if (txtErrMsg)
            {
                txtErrMsg.gameObject.SetActive(true);
            }

            // Waits 3000 ms before hiding the message.
            await UniTask.Delay(3000).AttachExternalCancellation(cancellationToken.Token);

            if (txtErrMsg)
            {
                txtErrMsg.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if (cancellationToken != null)
            {
                cancellationToken.Cancel();
                cancellationToken.Dispose();
            }
        }
    }
}
