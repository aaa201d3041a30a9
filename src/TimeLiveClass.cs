using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finds the parent LiveClassController at start.
/// </summary>
public class TimeLiveClass : MonoBehaviour
{
    private LiveClassController liveClassController;

    // Start is called before the first frame update
    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }
}
