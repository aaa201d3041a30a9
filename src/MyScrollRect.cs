using UnityEngine.UI;

/// <summary>The project's scroll view: a ScrollRect its screens name on their own.</summary>
public class MyScrollRect : ScrollRect
{
}
