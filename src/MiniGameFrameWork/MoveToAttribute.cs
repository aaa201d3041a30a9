/*
 * Moves an Object transform to another transform's world position, either instantly or by lerping
 * over frames in a coroutine hosted on the "MiniGame" object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MiniGameFrameWork
{
    [System.Serializable]
    public class MoveToAttribute
    {
        public Transform Object;
        public Transform MoveTo;
        public float MovingSpeed;
        public bool IsSmooth;
        public bool IsReturn;

        private Vector3 _targetPosition;
         private Vector3 _currentPosition;

        public void DoMove(GameObject obj)
        {
            // When MoveTo is unset, the passed object becomes the destination and stays assigned
            // for later calls.
            if (MoveTo == null)
            {
                MoveTo = obj.transform;
            }
            if(IsSmooth)
            {
                _currentPosition = Object.position;
                _targetPosition = MoveTo.position;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().
                StartCoroutine(DoSmoothTranslate());
            }
            else 
            {
                Object.position = MoveTo.position;
            }
        }
        
        /// <summary>
        /// Start and end positions are captured when the move begins, and step grows by MovingSpeed
        /// per second. At speed 2 the object arrives in about half a second, once Lerp reaches the
        /// target.
        /// </summary>
        private IEnumerator DoSmoothTranslate()
        {
            float step = 0;
            while(Object.position!= _targetPosition)
            {
                step += Time.deltaTime*MovingSpeed;
                Object.position = Vector3.Lerp(_currentPosition, _targetPosition, step);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
