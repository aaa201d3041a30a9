/*
 * Animates a progress image from empty to full over 3 s and shows the rounded percentage on every
 * tween update. When the fill completes, it shows a waiting indicator, switches state to math
 * mode, sets the math guide flag and loads the current math level scene after 0.5 s.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelDirectMath : MonoBehaviour
{
    [SerializeField] private Image _slider;
    [SerializeField] private TextMeshProUGUI _status;

    private void Start()
    {
        _slider.fillAmount = 0;
        _slider.DOFillAmount(1, 3).OnUpdate(OnSliderUpdate).OnComplete(OnSliderComplete);
    }

    private void OnSliderUpdate()
    {
        // A fill of 0.427 rounds to 43.
        _status.text = "Đang tải " + Mathf.RoundToInt(_slider.fillAmount * 100) + " %";
    }

    private void OnSliderComplete()
    {
        WaitingCycle.WaitingForResponse(HomeManager.instance?.canvas2.transform);
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
        Define.SetJalnenixMath();
        PlayerPrefs.SetString(DataInfo.KEY_SHOW_GUIDING_MATH, DataInfo.YES);
        DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.MIMI_HOME;
        TaskUtil.Delay(this,
            () => { Define.loadScene(DataManager.Instance.getMathLevelCurrent()); }, 0.5f);
    }
}
