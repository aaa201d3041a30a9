/*
 * Error panel buttons: CallPhone forwards to Define.PhoneCall, and OnClose shows a waiting
 * indicator under Canvas2, then loads the home scene 0.5 s later.
 */
using UnityEngine;

public class PanelLoadErrorGame : MonoBehaviour
{
    [SerializeField] private GameObject Canvas2;

    public void CallPhone()
    {
        Define.PhoneCall();
    }

    public void OnClose()
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, delegate
        {
            Define.loadScene(Define.SCENE_HOME);
            return;
        }, 0.5f);
    }
}
