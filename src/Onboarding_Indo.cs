/*
 * Caches the parent controller in Start and holds the register and login buttons as serialized
 * references.
 */
using UnityEngine;

public class Onboarding_Indo : MonoBehaviour
{
    [SerializeField]
    public GameObject registerBtn;
    [SerializeField]
    public GameObject loginBtn;

    private RegisterLoginController_Indo root;
    private void Start()
    {
        root = GetComponentInParent<RegisterLoginController_Indo>();
    }

}
