/*
 * A quarter second after Start, sets this RectTransform's anchored z to 0 and keeps x and y.
 */
using UnityEngine;

public class ZPositionReset : MonoBehaviour
{
    private void Start()
    {
        Invoke("ResetZPosition", .25f);
    }

    private void ResetZPosition()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 0);
    }
}
