/*
 * Deactivates its GameObject timeAlive seconds after each enable, through an Invoke scheduled in
 * OnEnable.
 */
using UnityEngine;

public class Class_AutoHide_Component : TimeAlive
{
    private void OnEnable()
    {
        Invoke(nameof(DisableGameObject), timeAlive);
    }

    private void DisableGameObject()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
