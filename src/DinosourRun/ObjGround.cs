/*
 * Marks a ground piece with a GroundType that the player and other scripts read, and adds
 * behaviour for some types. On every enable a Platform gets a one-way PlatformEffector2D (added if
 * missing) and a Cactus gets its box collider turned back on; a WoodenBridge dips when a
 * Player-tagged object enters its trigger.
 */
using DG.Tweening;
using UnityEngine;

namespace DinosourRun
{
    public class ObjGround : MonoBehaviour
    {
        public GroundType groundType = GroundType.None;

        public enum GroundType
        {
            Hill,
            Platform,
            WoodenBridge,
            Bridge,
            Swamp,
            Cactus,
            None,
        }

        private PlatformEffector2D platformEffector2;
        public bool movingEffect = true;

        public float speedMoveBack;

        [Header("For WoodenBridge!")]
        [SerializeField] int punchDownValue;
        [SerializeField]float durationPunchDown = 1;
        /// <summary>
        /// Runs on every enable, which turns back on a cactus collider that the player turned off
        /// on hit. A one-way effector with a 180 surface arc lets bodies land from above and pass
        /// up from below.
        /// </summary>
        private void OnEnable()
        {
            if (groundType == GroundType.Platform)
            {
                BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
                if (boxCollider2D != null)
                {
                    boxCollider2D.usedByEffector = true;
                    platformEffector2 = GetComponent<PlatformEffector2D>();
                    if (platformEffector2)
                    {
                        if (!platformEffector2.enabled)
                        {
                            platformEffector2.enabled = true;
                        }
                    }
                    else
                    {
                        Debug.Log("effector nu8lll");
                        platformEffector2 = gameObject.AddComponent<PlatformEffector2D>();
                        platformEffector2.useOneWay = true;
                        platformEffector2.surfaceArc = 180;
                    }
                }
            }

            if(groundType == GroundType.Cactus)
            {
                BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
                if(boxCollider2D != null)
                {
                    boxCollider2D.enabled = true;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.CompareTag("Player"))
            {
                if(groundType == GroundType.WoodenBridge)
                {
                    PunchDown();
                }
            }
        }

        public void PunchDown()
        {
            // Shakes the piece downward by punchDownValue units for durationPunchDown seconds with
            // vibrato 10; a punch tween ends at the starting position, so values 2 and 1 dip up to
            // 2 units and settle within 1 second.
            transform.DOPunchPosition(Vector3.down * punchDownValue, durationPunchDown, 10)
                .SetEase(Ease.Linear);
        }

        private void Update()
        {

        }
    }
}
