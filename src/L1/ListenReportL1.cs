/*
 * Drives one row of a listening report in the UI. Callers set the text of the content and point
 * labels and show or hide a top and a bottom divider line, and each setter does nothing when its
 * serialized reference is unassigned.
 */
using UnityEngine;
using TMPro;

namespace L1
{
    public class ListenReportL1 : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI txtContent;
        [SerializeField] private TextMeshProUGUI txtPoint;
        [SerializeField] private GameObject lineTop;
        [SerializeField] private GameObject lineBottom;

        #region Public

        public void SetContent(string _content)
        {
            // Unity's bool conversion also treats a destroyed object as missing, so the row never
            // writes to a removed label.
            if (!txtContent)
                return;
            txtContent.text = _content;
        }

        public void SetPoint(string _point)
        {
            if (!txtPoint)
                return;
            txtPoint.text = _point;
        }

        public void SetLineTop(bool _isActive)
        {
            if (!lineTop)
                return;
            lineTop.SetActive(_isActive);
        }

        public void SetLineBottom(bool _isActive)
        {
            if (!lineBottom)
                return;
            lineBottom.SetActive(_isActive);
        }

        #endregion
    }
}
