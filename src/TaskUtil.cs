/*
 * Runs an action once after a delay in scaled game time by starting a coroutine on the given
 * component. The returned Coroutine can be used to stop it, and a null action just waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TaskUtil
{
    public static Coroutine Delay(this MonoBehaviour mon, System.Action action, float time)
    {
        return mon.StartCoroutine(IEDelay(time, action));
    }

    public static IEnumerator IEDelay(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);

        if (action != null)
        {
            action();
        }
    }
}
