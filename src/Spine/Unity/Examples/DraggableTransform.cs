/*
 * Moves its object by the mouse's world-space movement while it is dragged. Update tracks the
 * mouse every frame, and OnMouseDrag applies the latest delta.
 */
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class DraggableTransform : MonoBehaviour
    {
        Vector2 mousePreviousWorld, mouseDeltaWorld;
        Camera mainCamera;

        void Start()
        {
            this.mainCamera = Camera.main;
        }

        void Update()
        {
            // Passing the negated camera z as depth maps the mouse onto the z = 0 plane; for
            // example, a camera at z = -10 projects ten units forward.
            Vector2 mouseCurrentWorld = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -mainCamera.transform.position.z));
            this.mouseDeltaWorld = mouseCurrentWorld - this.mousePreviousWorld;
            this.mousePreviousWorld = mouseCurrentWorld;
        }

        void OnMouseDrag()
        {
            transform.Translate(mouseDeltaWorld);
        }
    }
}
