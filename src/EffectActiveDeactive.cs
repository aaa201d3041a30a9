/*
 * While enabled, flips the object's scale between full and zero every 0.75 s, so it blinks.
 */
using UnityEngine;

public class EffectActiveDeactive : MonoBehaviour
{
    private bool isActive;

    private void OnEnable()
    {
        InvokeRepeating("DoEffect", 0.75f, 0.75f);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }


    private void DoEffect()
    {
        isActive = !isActive;
        transform.localScale = isActive ? Vector3.one : Vector3.zero;
    }
}
