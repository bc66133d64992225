using UnityEngine;

public class CameraPinchToZoom : MonoBehaviour
{  
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;

    void LateUpdate()
    {
        if (GameManager.gameState != GameState.Play)
            return;
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            float size = Mathf.Clamp(prevTouchDeltaMag * Camera.main.orthographicSize / touchDeltaMag, 3, Singleton<CameraController>.Instance.cameraSizeMax);

            Camera.main.orthographicSize = size;

            GetComponent<CameraController>().SetLimits();

            Singleton<CameraController>.Instance.MoveToPosition(transform.position, 0);
        }
    }
}
