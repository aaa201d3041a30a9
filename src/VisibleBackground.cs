/*
 * Enables the Image while this object's renderer is visible to any camera, and disables it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibleBackground : MonoBehaviour
{
    [SerializeField] Image backGround;

    private void OnBecameInvisible()
    {
        backGround.enabled = false;
    }

    private void OnBecameVisible()
    {
        backGround.enabled = true;
    }
}
