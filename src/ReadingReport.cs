/*
 * One row of the reading report: its setters write the content and point text and toggle the top
 * and bottom separator lines.
 */
using TMPro;
using UnityEngine;
public class ReadingReport : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI txtContent;
    [SerializeField] TextMeshProUGUI txtPoint;
    [SerializeField] GameObject lineTop;
    [SerializeField] GameObject lineBottom;
    
    public void SetContent(string _content)
    {
        // Unity's bool conversion is false for an unassigned or destroyed reference, so each
        // setter does nothing when its target is missing.
        if (!txtContent)
        {
            return;
        }
        txtContent.text = _content;
    }
    
    public void SetPoint(string _point)
    {
        if (!txtPoint)
        {
            return;
        }
        txtPoint.text = _point;
    }
    
    public void SetLineTop(bool _isActive)
    {
        if (!lineTop)
        {
            return;
        }
        lineTop.SetActive(_isActive);
    }
    
    public void SetLineBottom(bool _isActive)
    {
        if (!lineBottom)
        {
            return;
        }
        lineBottom.SetActive(_isActive);
    }
}
