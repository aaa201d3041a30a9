/*
 * Plays the named animator state after a random delay of 0 to 1 second on every enable, so copies
 * start out of step.
 */
using UnityEngine;

public class FanAnimController : MonoBehaviour
{
    [SerializeField] string nameAnim;
    [SerializeField] Animator animator;

    private void OnEnable()
    {
        TaskUtil.Delay(this, () => { animator.Play(nameAnim); }, Random.Range(0, 1f));
    }
}
