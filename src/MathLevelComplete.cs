/*
 * A level-complete popup that halves MathManager's volume for ten seconds. Close restores full
 * volume and clears isShowPopupMath; the update button opens the store. Both destroy the popup.
 */
using UnityEngine;
using static DataManager;

public class MathLevelComplete : MonoBehaviour
{
    void Start()
    {
        MathManager.instance.SetVolume(0.5f);
        TaskUtil.Delay(this, () =>
        {
            MathManager.instance.SetVolume(1f);
        }, 10f);
    }

    public void OnClose()
    {
        MathManager.instance.SetVolume(1f);
        Instance.jalnenixMathConfig.isShowPopupMath = false;
        Destroy(gameObject);
    }

    public void OnUpdateApp()
    {
        Define.GoToStore();
        Destroy(gameObject);
    }
}
