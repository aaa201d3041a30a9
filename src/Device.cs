/*
 * Row for one device entry, holding its name labels, ID and delete button; on a successful delete
 * result it removes its own row and hides the waiting spinner.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Device : MonoBehaviour
{
    private PanelQuanLyThietBi objectController;
    public TMP_Text nameDevice;
    public TMP_Text deviceCurrent;
    public string deviceID;
    public Button ButtonDelete;
    void Start()
    {
        objectController = GetComponentInParent<PanelQuanLyThietBi>();

    }

    private void CallbackDeleteDevice(bool callback, string message)
    {
        if (callback)
        {
            Destroy(gameObject);
            WaitingCycle.HideCycle();
        }
    }
}
