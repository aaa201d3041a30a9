/*
 * Shows a skill name and, when clicked, passes the displayed text to the single registered
 * callback; if no callback is registered, a click does nothing.
 */
using TMPro;
using UnityEngine;
using System;
namespace IxtaNix
{
    public class LessonSkill : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _txtName;
        Action<string> _actionClick;
        public void RegisterAction(Action<string> _callback)
        {
            _actionClick = _callback;
        }

        public void InitData(string _name)
        {
            if (_txtName)
            {
                _txtName.text = _name;
            }
        }

        public void OnClickSkill()
        {
            _actionClick?.Invoke(_txtName.text);
        }
    }
}
