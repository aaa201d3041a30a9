/*
 * Shows one written item in a lesson report: its text, score and top and bottom divider lines.
 * Each setter skips its work when the matching reference is not assigned in the Inspector.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace L1
{
    public class WriteReportL1 : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI txtContent;
        [SerializeField]
        TextMeshProUGUI txtPoint;
        [SerializeField]
        GameObject lineTop;
        [SerializeField]
        GameObject lineBottom;

        public void SetContent(string _content)
        {
            // Unity's bool test is false for a missing or destroyed object, so nothing is written
            // then.
            if (!txtContent) return;
            txtContent.text = _content;
        }

        public void SetPoint(string _point)
        {
            if (!txtPoint) return;
            txtPoint.text = _point;
        }

        public void SetLineTop(bool _isActive)
        {
            if (!lineTop) return;
            lineTop.SetActive(_isActive);
        }

        public void SetLineBottom(bool _isActive)
        {
            if (!lineBottom) return;
            lineBottom.SetActive(_isActive);
        }
    }
}
