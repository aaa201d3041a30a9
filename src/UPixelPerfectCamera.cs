using UnityEngine;

public class UPixelPerfectCamera : MonoBehaviour
{

    public float pixelsToUnits = 100;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Orthographic size is half the visible height in units. For example, 1080 px / 100 / 2 =
        // 5.4, so one unit spans 100 screen pixels.
        GetComponent<Camera>().orthographicSize = Screen.height / pixelsToUnits / 2;
    }

}
