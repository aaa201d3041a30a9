/*
 * Each obstacle starts on a random side: at Start its local X is kept or mirrored with even odds,
 * so an X of 2 becomes 2 or -2, while an X of 0 stays at 0.
 */
using UnityEngine;
namespace RacingVer2
{
    public class ObstacleRandomLeftRight : MonoBehaviour
    {
        void Start()
        {
            transform.localPosition = new Vector3(
                transform.localPosition.x * (Random.Range(0, 2) == 0 ? 1 : -1),
                transform.localPosition.y,
                transform.localPosition.z);
        }
    }
}
