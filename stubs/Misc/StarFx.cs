// Stand-in for the asset-store star effect script (starFxController): shows `ea` stars one after another, then sets isEnd; nothing is drawn.
using UnityEngine;

public class starFxController : MonoBehaviour
{
    public int ea;
    public bool isEnd;
    public float delay = 0.5f, endDelay = 0.5f;
    float elapsed;

    void OnEnable() { elapsed = 0; isEnd = false; }

    void Update()
    {
        if (isEnd) return;
        elapsed += Time.deltaTime;
        if (elapsed >= Mathf.Max(0, ea) * delay + endDelay) isEnd = true;
    }
}
