/*
 * Fills one row of a part report with name, slot number, target and score text, a fill bar sized
 * from the score, and a colour taken from three score bands. The score string is parsed as both
 * float and int, so it must be a plain integer string for the parses to succeed.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class MartPartInfoReport : MonoBehaviour
{
    [Header("UI")] 
    [SerializeField] private Text txtName;
    [SerializeField] private Text txtNumber;
    [SerializeField] private Text txtTarget;
    [SerializeField] private Text txtScore;
    
    [SerializeField] private GameObject pointSlider;
    [SerializeField] private Image sliderScore;
    [SerializeField] private Image backgroundNumber;
    [SerializeField] private Image backgroundPoint;

    public void SetData(PartReportInfo partReportInfo, Color _colorScoreBad, Color _colorScoreGood, Color _colorScorePerfect, int _idSlot)
    {
        txtName.text = partReportInfo.name;
        txtNumber.text = _idSlot.ToString();
        txtTarget.text = partReportInfo.target;
        txtScore.text = partReportInfo.point.ToString();

        // The score is out of 100, so "75" becomes a fill of 0.75.
        float fPoint = float.Parse(partReportInfo.point)/100f;
        sliderScore.fillAmount = fPoint;

        // Up to 30 uses the bad colour, 31 to 60 the good colour and above 60 the perfect colour;
        // each band paints the bar and both backgrounds.
        if (int.Parse(partReportInfo.point) <= 30)
        {
            sliderScore.color = _colorScoreBad;
            backgroundNumber.color = _colorScoreBad;
            backgroundPoint.color = _colorScoreBad;
        }
        else if(int.Parse(partReportInfo.point) <= 60)
        {
            sliderScore.color = _colorScoreGood;
            backgroundNumber.color = _colorScoreGood;
            backgroundPoint.color = _colorScoreGood;
        }
        else
        {
            sliderScore.color = _colorScorePerfect;
            backgroundNumber.color = _colorScorePerfect;
            backgroundPoint.color = _colorScorePerfect;
        }
        
        
        // The marker moves along a bar 838 units wide, centred on zero and spanning -419 to 419.
        // At 0.25 it goes to -419 + 209.5 = -209.5, and at 0.75 to 838 * 0.25 = 209.5, with y kept
        // in both cases. Exactly 0.5 puts it at the centre and also resets y to zero.
        RectTransform rectPoint = pointSlider.GetComponent<RectTransform>();
        if (fPoint == .5f)
        {
            rectPoint.anchoredPosition = Vector3.zero;
        }

        if (fPoint < .5f)
        {
            rectPoint.anchoredPosition = new Vector3(-419 + (838 * fPoint), rectPoint.anchoredPosition.y);
        }

        if (fPoint > .5f)
        {
            rectPoint.anchoredPosition = new Vector3(838 * (fPoint - .5f), rectPoint.anchoredPosition.y);
        }
    }
}
