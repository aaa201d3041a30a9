/*
 * Shows one reading result row: SetContent sets the label, and SetPoint writes the score and
 * colours both the score and the label by a threshold of 30.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix {
    public class LineReading : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI _txtName;
        [SerializeField] private TextMeshProUGUI _txtScore;

        public void SetContent(string _content) {
            if (!_txtName) {
                return;
            }

            _txtName.text = _content;
        }

        public void SetPoint(string _point) {
            if (!_txtScore) {
                return;
            }

            _txtScore.text = _point;
            // The threshold includes 30, so "30" turns red and "31" turns slate; int.Parse throws
            // on non-integer text.
            if (int.Parse(_point) <= 30) {
                _txtScore.color = new Color32(255, 113, 105, 255);
                _txtName.color = new Color32(255, 113, 105, 255);
            }
            else {
                _txtScore.color = new Color32(53, 74, 84, 255);
                _txtName.color = new Color32(53, 74, 84, 255);
            }
        }
    }
}
