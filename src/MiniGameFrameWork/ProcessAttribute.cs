/*
 * Advances a UI Slider by ProcessStep, either at once or smoothly through a coroutine on the
 * "MiniGame" object, and ignores further calls while a smooth change runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    [System.Serializable]
    public class ProcessAttribute
    {
        public bool  IsSmoothTranslate;
        public int ProcessStep = 1;
        public float TranslateSpeed = 1.0f;

        private Slider _processBar;
        private float _currentValue;
        private bool _isTranslating;

        public void ChangeValue(GameObject obj)
        {
            if (_isTranslating) return;

            // The Slider found on the first call is cached, so later calls keep using it even when
            // a different object is passed.
            if (_processBar == null)
            {
				_processBar = obj.GetComponent<Slider>();
            }
            if(IsSmoothTranslate)
            {
				// Whole-number snapping is turned off so the interpolated values are not rounded.
				_processBar.wholeNumbers = false;
                _isTranslating = true;
                _currentValue = _processBar.value;

                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().
                StartCoroutine(TranslateValue());
            }
            else
            {
				_processBar.value += ProcessStep;
            }
        }

        private IEnumerator TranslateValue()
        {
			float step = 0;
			// The goal is fixed from the starting value: 2 with a step of 1 moves to 3, and at
			// TranslateSpeed 1 this takes about one second.
			float goal = _currentValue + ProcessStep;
            while(_processBar.value  < goal )
            {
                step += TranslateSpeed * Time.deltaTime;
                _processBar.value = Mathf.Lerp(_currentValue, goal, step);
                yield return new WaitForEndOfFrame();
            }
            _isTranslating = false;
        }
    }
}
