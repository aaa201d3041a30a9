/*
 * Closes the registration success popup, clearing the name field first when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterVipStorySuccess : MonoBehaviour
{
    [SerializeField] private InputField ipfName;

    public void OnClose()
    {
        if (ipfName)
        {
            ipfName.text = null;
        }
        gameObject.SetActive(false);
    }
}
