using IxtaNix;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CategoryButton : MonoBehaviour
{
    /// <summary>
    /// Click handler with no action.
    /// </summary>
    public void OnClick ()
	{
	}
}
