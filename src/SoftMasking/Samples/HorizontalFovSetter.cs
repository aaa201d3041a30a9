/*
 * Keeps a camera's horizontal view angle roughly fixed by recomputing its vertical fieldOfView
 * from horizontalFov every frame, so aspect changes are followed.
 */
using UnityEngine;

namespace SoftMasking.Samples
{
    [RequireComponent(typeof(Camera))]
    public class HorizontalFovSetter: MonoBehaviour
    {
        public float horizontalFov;

        private Camera _camera;

        public void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        public void Update()
        {
            // Example: horizontalFov 90 at aspect 1.78 gives fieldOfView of about 50.6.
            _camera.fieldOfView = horizontalFov / _camera.aspect;
        }
    }
}
