using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal scroll with one page per item: SetValue jumps to a page.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollHorizontalSnap : MonoBehaviour
{
    public ScrollRect scrollRect;

    /// <summary>
    /// Shows page index (0-based) out of count pages.
    /// </summary>
    public void SetValue(int index, int count)
    {
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }
        float value = count > 1 ? Mathf.Clamp01((float)index / (count - 1)) : 0f;
        scrollRect.horizontalNormalizedPosition = value;
    }
}
