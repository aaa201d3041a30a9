/*
 * Counts down the seconds given by SetData, showing the remaining time each frame. On reaching
 * zero it stops, invokes the registered callback with true once, and deactivates itself. A later
 * SetData overwrites the time and restarts the run.
 */
using Cysharp.Threading.Tasks;
using System;
using TMPro;
using UnityEngine;

namespace IxtaNix
{
    public class LiveClassCounDown : MonoBehaviour
    {
        [SerializeField] TMP_Text _txt;
        private float timeCountDown;
        Action<bool> CallBackCountDown;

        public void SetData(float _time)
        {
            timeCountDown = _time;
            isRun = true;
        }

        public void RegisterCallBack(Action<bool> _cb)
        {
            CallBackCountDown = _cb;
        }

        bool isRun = true;
        public void Update()
        {
            if (!isRun) return;
            timeCountDown -= Time.deltaTime;
            _txt.text = string.Format("{0} {1}", "Tham gia sau", AgeCalculator.DisplayTime(timeCountDown));
            if (timeCountDown <= 0)
            {
                isRun = false;
                CallBackCountDown?.Invoke(true); //khi gio bang nhau trong live-class
                this.gameObject.SetActive(false);
            }
        }
    }
}
