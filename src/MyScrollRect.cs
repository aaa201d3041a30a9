using UnityEngine.UI;

/// <summary>
/// The project's scroll view component: a ScrollRect that screens name by this type in their
/// serialized fields and GetComponent calls.
/// </summary>
public class MyScrollRect : ScrollRect
{
}
