/*
 * Scrolls one alert text to the left every frame while it is running. Alerts link into a chain
 * through objNext: when one passes the left edge, it stops, jumps back to the right and starts the
 * next.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MathAlertServer : MonoBehaviour
{
    [SerializeField] private Text txtAlert;
    [SerializeField] private float speedMove;
    [SerializeField] private RectTransform rectContent;

    public MathAlertServer objNext;
    private bool isRun;

    public void InitData(string _text)
    {
        txtAlert.text = _text;
        isRun = false;
    }

    public void StartRun()
    {
        isRun = true;
    }

    public void SetObjNext(MathAlertServer _objNext)
    {
        this.objNext = _objNext;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isRun) return;
        // The speed is per frame and is not scaled by frame time.
        rectContent.anchoredPosition += new Vector2(-speedMove, 0);
        if (rectContent.anchoredPosition.x < -1200)
        {
            isRun = false;
            // The z of 1 is dropped because anchoredPosition is two-dimensional. objNext must be
            // assigned before the alert reaches the edge.
            rectContent.anchoredPosition = new Vector3(1200, rectContent.anchoredPosition.y, 1);
            objNext.StartRun();
        }
    }
}
