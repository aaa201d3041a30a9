/*
 * Shows one final result row. SetContent fills the label. SetPoint parses the score and colours
 * the label red at 30 or below and slate above that. It then shows the true marker for a score
 * above zero and the false marker otherwise, and hides the score text. For example, "25" gives a
 * red label with the true marker, and "0" gives a red label with the false marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix {
    public class LineReadAndWriteFinal : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI _txtName;
        [SerializeField] private TextMeshProUGUI _txtScore;

        [SerializeField] private GameObject _bottom;
        [SerializeField] private GameObject _true;
        [SerializeField] private GameObject _false;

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

            // int.Parse throws on text that is not a whole number, so callers must pass digits
            // such as "42".
            if (int.Parse(_point) <= 30) {
                _txtName.color = new Color32(255, 113, 105, 255);
            }
            else {
                _txtName.color = new Color32(53, 74, 84, 255);
            }

            if (int.Parse(_point) <= 0) {
                ShowResult(false);
            }
            else {
                ShowResult(true);
            }

            _txtScore.gameObject.SetActive(false);
        }

        public void ShowBottom(bool _isShow) {
            if (_bottom) {
                _bottom.SetActive(_isShow);
            }
        }

        public void ShowResult(bool _isTrue) {
            _true.SetActive(_isTrue);
            _false.SetActive(!_isTrue);
        }
    }
}
