/*
 * Scrolls the camera sideways by one-finger drag, clamped between two scene markers. Start insets
 * both limits by half the visible width, so the view's edges stay within pointStart and pointEnd,
 * and places the camera at the left limit. LateUpdate resets the drag anchor when a touch begins,
 * when one of two fingers lifts, or when the finger rests, and otherwise moves the camera by the
 * anchor's offset.
 */
using UnityEngine;

public class CameraMoving : MonoBehaviour
{
  private Vector3 currentPoint;

  /// <summary>
  /// Time of the last anchor reset; moves within 0.05 s of it are ignored.
  /// </summary>
  private float timeDragStarted;

  /// <summary>
  /// World point under the finger when the anchor was last reset.
  /// </summary>
  private Vector3 previousPosition;

  private float Xmin;

  private float Xmax = 200;

  private float bgX = 28.8f;

  public Canvas canvas;
  
  [SerializeField]
  private Transform pointXMax;
  
  [SerializeField]
  private Transform pointStart;
  
  [SerializeField]
  private Transform pointEnd;

  private void Start()
  {
    // Half the visible width is orthographicSize times the aspect ratio: size 5 on 1920x1080 gives
    // about 8.89 units.
    Xmin = pointStart.transform.position.x + (Camera.main.orthographicSize * Screen.width / Screen.height);
    Xmax = pointEnd.transform.position.x - (Camera.main.orthographicSize * Screen.width / Screen.height);
    transform.position = new Vector3(Xmin, transform.position.y, transform.position.z);
    currentPoint = transform.position;
  }

  private void LateUpdate()
  {
    if (Input.touchCount == 1)
    {
      if (Input.GetTouch(0).phase == TouchPhase.Began)
      {
        previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        timeDragStarted = Time.time;
        return;
      }
    }
    if (Input.touchCount > 1)
    {
      // When one of two fingers lifts, the anchor moves to the other finger, so the drag goes on
      // without a jump.
      if (Input.GetTouch(0).phase == TouchPhase.Ended)
      {
        previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
        timeDragStarted = Time.time;
        return;
      }
    }
    if (Input.touchCount > 1)
    {
      if (Input.GetTouch(1).phase == TouchPhase.Ended)
      {
        previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        timeDragStarted = Time.time;
        return;
      }
    }
    if (Input.touchCount == 1)
    {
      if (Input.GetTouch(0).phase == TouchPhase.Stationary)
      {
        previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        timeDragStarted = Time.time;
        return;
      }
    }
    if (Input.touchCount == 1)
    {
      if (Input.GetTouch(0).phase == TouchPhase.Moved && Time.time - timeDragStarted > 0.05f)
      {
        Vector3 vector = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        // The screen point is converted with the camera's current position, so moving by d puts
        // the anchored world point back under the finger, and the view follows the finger until it
        // hits a limit.
        float d = previousPosition.x - vector.x;
        float x = Mathf.Clamp(transform.position.x + d, Xmin, Xmax);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
      }
    }
  }
}
