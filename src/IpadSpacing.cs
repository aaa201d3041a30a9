/*
 * On iPad devices, replaces the VerticalLayoutGroup spacing with the serialized value once in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using static FullScreen;

public class IpadSpacing : MonoBehaviour
{
    [SerializeField] float spacing;

    void Awake()
    {
        if (instance.IsIpad())
        {
            GetComponent<VerticalLayoutGroup>().spacing = spacing;
        }
    }
}
