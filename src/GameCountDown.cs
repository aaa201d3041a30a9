using UnityEngine;
using UnityEngine.UI;

/// <summary>The slider that shows the turn's last seconds running out, from full to empty.</summary>
public class GameCountDown : MonoBehaviour
{
    public Slider slider;
    public float countDownTime = 10f;
    private float timeLeft;

    private void OnEnable()
    {
        ResetCountDown();
    }

    public void ResetCountDown()
    {
        timeLeft = countDownTime;
        if (slider != null) slider.value = 1f;
    }

    private void Update()
    {
        timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
        if (slider != null) slider.value = timeLeft / countDownTime;
    }
}
