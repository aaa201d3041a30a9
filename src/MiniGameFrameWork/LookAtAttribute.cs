/*
 * Points a Target transform's up axis at another transform, either instantly or by interpolating
 * the direction over frames in a coroutine hosted on the "MiniGame" object.
 */
using UnityEngine;
using System.Collections;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class LookAtAttribute
    {
        public bool IsSmooth;
        [Tooltip("The object will be rotated")]
        public Transform Target;

        [Tooltip("The object will be looked at")]
        public Transform Static;

        public float TranslateSpeed = 0.5f;

        private bool _isTranslating;

        private Vector3 _targetDirection;

        private Vector3 _currentDirection;

        public void DoLookAt(GameObject obj)
        {
            // Calls made while a smooth turn is running are ignored. When Static is unset, the
            // passed object becomes the look-at target and stays assigned for later calls.
            if (_isTranslating) return;

            if (Static == null)
            {
                Static = obj.transform;
            }

            if (IsSmooth == true)
            {
                _isTranslating = true;
                _currentDirection = Target.up;
                _targetDirection = Static.position - Target.position;

                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoSmoothTranslate());
            }
            else
            {
                Target.up = Static.position - Target.position;
            }
        }

        /// <summary>
        /// Both directions are captured when the turn starts, so moving either object mid-turn is
        /// not followed. A TranslateSpeed of 0.5 takes about two seconds.
        /// </summary>
        private IEnumerator DoSmoothTranslate()
        {
            float step = 0;
            // Lerp clamps at step 1, so the last pass faces the target direction exactly.
            while(step < 1f)
            {
                step += TranslateSpeed*Time.deltaTime;
                Target.up = Vector3.Lerp(_currentDirection, _targetDirection, step);
                yield return new WaitForEndOfFrame();
            }
            _isTranslating = false;
        }
    }
}
