/*
 * Holds an icon, title and content for a popup that destroys itself on click.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopUpThanhToan : MonoBehaviour
{
    public Image Icon;
    public Text textTilte;
    public Text textContent;

    public void OnClickDestroyObject()
    {
        Destroy(this.gameObject);
    }
    
    
}
