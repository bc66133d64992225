/*
 * After each frame's updates, eases the camera toward the target plus offset, with every axis
 * clamped to the min–max box.
 */
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class ConstrainedCamera : MonoBehaviour
    {

        public Transform target;
        public Vector3 offset;
        public Vector3 min;
        public Vector3 max;
        public float smoothing = 5;

        void LateUpdate()
        {
            Vector3 next = target.position + offset;

            next.x = Mathf.Clamp(next.x, min.x, max.x);
            next.y = Mathf.Clamp(next.y, min.y, max.y);
            next.z = Mathf.Clamp(next.z, min.z, max.z);
            // The lerp factor is smoothing times frame time, so 5 at 0.02 seconds closes 10% of
            // the remaining gap each frame.
            transform.position = Vector3.Lerp(transform.position, next, smoothing * Time.deltaTime);
        }
    }
}
