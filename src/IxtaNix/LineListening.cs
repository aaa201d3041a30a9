/*
 * Displays one listening row with its content name and score. Both texts turn reddish when the
 * score is 30 or less and dark otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LineListening : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _txtName;
        [SerializeField] private TextMeshProUGUI _txtScore;

        public void SetContent(string _content)
        {
            if (!_txtName) return;
            _txtName.text = _content;
        }

        public void SetPoint(string _point)
        {
            if (!_txtScore) return;
            _txtScore.text = _point;
            // The point must be an integer string, since int.Parse throws otherwise. For example,
            // 30 turns red and 31 stays dark.
            if (int.Parse(_point) <= 30)
            {
                _txtScore.color = new Color32(255, 113, 105, 255);
                _txtName.color = new Color32(255, 113, 105, 255);
            }
            else
            {
                _txtScore.color = new Color32(53, 74, 84, 255);
                _txtName.color = new Color32(53, 74, 84, 255);
            }
        }
    }
}
