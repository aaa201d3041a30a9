/*
 * OnClose destroys the panel's own game object.
 */
using UnityEngine;
public class PanelEarnEnoughCategory : MonoBehaviour
{
    public void OnClose()
    {
        Destroy(gameObject);

    }

}
