/*
 * Spins its object about its local Z axis at speed degrees per second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
    [SerializeField]
    private float speed;

    private void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
    }

}
