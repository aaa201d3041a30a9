/*
 * Shows two-state progress: ResetTop gives task2 its default colour and half-fills the bar, and
 * SetFullStep gives task2 its other colour and fills the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class TopController : MonoBehaviour
{
    [SerializeField]
    private ProceduralImage task1;
    [SerializeField]
    private ProceduralImage task2;
    [SerializeField]
    private ProceduralImage progress;
    [SerializeField]
    private Button back;

    /// <summary>
    /// ResetTop calls this without an argument, so the bar resets to half full rather than empty.
    /// </summary>
    private void SetProgressValue(float value = 0.5f)
    {
        progress.fillAmount = value;
    }

    private void SetTask2Color()
    {
        task2.color = ColorChange.ToColor("3CCC85");
    }

    private void SetDefaultTask2Color()
    {
        task2.color = ColorChange.ToColor("D9D9D9");
    }

    public void SetFullStep()
    {
        SetTask2Color();
        SetProgressValue(1f);
    }

    public void ResetTop()
    {
        SetDefaultTask2Color();
        SetProgressValue();
    }
}
