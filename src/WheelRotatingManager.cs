/*
 * Rotates registered wheel transforms from a scroll rect's horizontal position, using a
 * Burst-compiled parallel transform job.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Burst;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;
using UnityEngine.UI;

[BurstCompile]
public struct WheelRotateJob : IJobParallelForTransform
{
    /// <summary>
    /// Absolute z angle in degrees; each run replaces the rotation rather than adding to it.
    /// </summary>
    public float delta;

    public void Execute(int index, TransformAccess transform)
    {
        transform.localRotation = Quaternion.Euler(0, 0, delta);
    }
}

public class WheelRotatingManager : MonoBehaviour
{
    private MyScrollRect scroll;
    [SerializeField]
    private List<Transform> wheels;
    private TransformAccessArray wheelsArray;
    private WheelRotateJob rotateJob;

    private void Awake()
    {
        scroll = GetComponent<MyScrollRect>();
        scroll.onValueChanged.AddListener(OnScroll);
        // Replaces any serialized list, so only wheels passed to AddWheel are rotated.
        wheels = new List<Transform>();
        rotateJob = new WheelRotateJob();
    }

    public void AddWheel(Transform wheel)
    {
        wheels.Add(wheel);
    }

    public void OnScroll(Vector2 valueChange)
    {
        if (valueChange.sqrMagnitude > Mathf.Epsilon)
        {
            if (!wheelsArray.isCreated)
            {
                // Built once, from the wheels registered before the first noticeable scroll.
                wheelsArray = new TransformAccessArray(wheels.ToArray());
            }
            // For example, a position of 0.5 gives 7500 degrees; the job is completed at once on
            // the main thread.
            rotateJob.delta = scroll.horizontalNormalizedPosition * 15000;
            rotateJob.Schedule(wheelsArray).Complete();
        }
    }

    private void OnDisable()
    {
        if (wheelsArray.isCreated)
        {
            wheelsArray.Dispose();
        }
    }
}
