/*
 * Closes the registration success panel, first setting the linked name field's text to null when a
 * field is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterVipMathSuccess : MonoBehaviour
{
    [SerializeField]
    private InputField ipfName;
    [SerializeField]
    private GameObject Canvas2;
    public void OnClose()
    {
        if (ipfName)
        {
            ipfName.text = null;
        }
        gameObject.SetActive(false);
    }
}
