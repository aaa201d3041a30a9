/*
 * Shows a teacher's comment text in its text field, if one is assigned.
 */
using TMPro;
using UnityEngine;

namespace IxtaNix {
    public class LineTeacherComment : MonoBehaviour {
        [SerializeField] private TMP_Text _txtContent;

        public void ShowComment(string _comment) {
            if (_txtContent) {
                _txtContent.text = _comment;
            }
        }
    }
}
