/*
 * Displays one row of the final listening list: the content name, colored by score, and a pass or
 * fail marker in place of the numeric score. It also has an optional bottom element, which the
 * report hides on its last row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LineListeningFinal : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _txtName;
        [SerializeField] private TextMeshProUGUI _txtScore;
        [SerializeField] private GameObject _bottom;
        [SerializeField] private GameObject _true;
        [SerializeField] private GameObject _false;

        public void SetContent(string _content)
        {
            if (!_txtName) return;
            _txtName.text = _content;
            _txtName.color = new Color32(53, 74, 84, 255);
        }

        /// <summary>
        /// The score text is always hidden. The report sends 0 or 100 for listening rows, so 0
        /// gives a red name with the fail marker and 100 gives a dark name with the pass marker.
        /// Scores 1 to 30 would show a red name with the pass marker.
        /// </summary>
        public void SetPoint(string _point)
        {
            if (!_txtScore) return;
            if (int.Parse(_point) <= 30)
            {
                _txtName.color = new Color32(255, 113, 105, 255);
            }
            else
            {
                _txtName.color = new Color32(53, 74, 84, 255);
            }
            if (int.Parse(_point) <= 0)
            {
                ShowResult(false);
            }
            else
            {
                ShowResult(true);
            }
            _txtScore.gameObject.SetActive(false);
        }

        public void ShowBottom(bool _isShow)
        {
            if (_bottom)
            {
                _bottom.SetActive(_isShow);
            }
        }

        public void ShowResult(bool _isTrue)
        {
            _true.SetActive(_isTrue);
            _false.SetActive(!_isTrue);
        }
    }
}
