using UnityEngine;

public class DelaySetActive : MonoBehaviour
{
    [SerializeField]
    private float duration;

    [SerializeField]
    private bool active;

    // Start is called before the first frame update
    void Start()
    {
        // The object starts in the opposite state and switches to `active` after duration seconds.
        gameObject.SetActive(!active);
        Invoke("SetActive", duration);
    }

    void SetActive()
    {
        gameObject.SetActive(active);
    }
}
