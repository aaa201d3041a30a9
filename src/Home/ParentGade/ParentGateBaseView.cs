/*
 * Base for a parent check that asks a small arithmetic question. Awake creates the ResultBuilder
 * that collects typed digits, and Start calls GenarateEquation, which stores the answer in Result
 * and passes the equation text to the subclass through SetEquationValue. Input, deletion, checking
 * and audio are left to subclasses through the abstract methods.
 */
using UnityEngine;
using System.Text;
using TMPro;

namespace Home.ParentGade
{
    public abstract class ParentGateBaseView : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI txtEquation;
        [SerializeField]
        protected TextMeshProUGUI txtResult;
        [SerializeField]
        protected AudioSource audioSource;
        [Tooltip("Count comparison result. if count = comparison and result not match -> return false.")]
        [SerializeField]
        protected int MAX_COMPARISON = 1;
        [SerializeField]
        protected int curComparison = 0;

        protected int result;
        protected StringBuilder resultBuilder;

        /// <summary>
        /// Set result value
        /// </summary>
        public int Result
        {
            get => result;
            set => result = value;
        }

        /// <summary>
        /// StringBuilder stored result entered
        /// </summary>
        public StringBuilder ResultBuilder
        {
            get => resultBuilder;
            set => resultBuilder = value;
        }

        /// <summary>
        /// Init
        /// </summary>
        protected virtual void Awake()
        {
            // Created in Awake so it exists before Start or any input handler touches it.
            ResultBuilder = new StringBuilder();
        }

        protected virtual void Start()
        {
            GenarateEquation();
        }

        public virtual void GenarateEquation()
        {
            // Integer Random.Range excludes its upper bound, so each number is 3 to 8; answers run
            // from 3x3+3=12 to 8x8+8=72, always two digits, e.g. 4 x 7 + 5 = 33.
            int num1 = UnityEngine.Random.Range(3, 9);
            int num2 = UnityEngine.Random.Range(3, 9);
            int num3 = UnityEngine.Random.Range(3, 9);
            Result = (num1 * num2) + num3;
            SetEquationValue($"{num1} x {num2} + {num3} =");
        }

        public abstract void OnBtnDeletedClicked();

        public abstract void OnBtnAgreeClicked();

        public abstract void SetResultValue(string value);

        public abstract void AddResult(string value);

        public abstract void SetEquationValue(string value);

        public abstract bool OnValidateCompleted(bool isPlayAudio);

        public abstract void PlayAudio(AudioClip clip);
    }
}
