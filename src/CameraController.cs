/*
 * Drives the orthographic camera over the background through the game states. At Start it zooms
 * toward Girl and then toward Character. During Play it handles drag, shake and following the
 * flying weapon, and at Complete it pans to Girl before showing the result. SetLimits turns the
 * current orthographic size, screen aspect and background half extents into a clamp rectangle that
 * MoveToPosition and the other moves respect, so it must be rerun whenever orthographicSize
 * changes. Character.OnUltimateDelegate starts a shake; it is subscribed in Start and removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    [SerializeField]
    private float cameraSpeed;

    private BackGround backGround;
    private float bgX;
    private float bgY;

    private float Xmin;
    private float Xmax;
    private float Ymin;
    private float Ymax;

    /// <summary>
    /// Set to 0 when a touch anchor is taken.
    /// </summary>
    private float dragSpeed = 0.01f;
    /// <summary>
    /// The camera's starting position; the limits are centred on it.
    /// </summary>
    private Vector3 currentPoint;

    private float timeShake;

    private Vector3 previousPosition;
    private float timeDragStarted;

    [HideInInspector]
    public bool IsFollowingStart = false;
    [HideInInspector]
    public float timeComplete;

    /// <summary>
    /// This is cleared once the Complete pan reaches Girl, so the result is shown only once.
    /// </summary>
    private bool isDelayComplete = true;

    private bool checkZoomGirl = false;

    [HideInInspector]
    public float cameraSizeMax;  // size camera max

    void Start()
    {
        backGround = Singleton<BackGround>.Instance;
        // getSizeCamera also rescales the background, so the bounds read below already include the
        // stretch.
        cameraSizeMax = backGround.getSizeCamera();
        Camera.main.orthographicSize = cameraSizeMax;

        Character.OnUltimateDelegate += OnShaked;
        currentPoint = transform.position;
        bgX = backGround.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        bgY = backGround.GetComponent<SpriteRenderer>().bounds.size.y / 2;
        // The limits must exist before MoveToPosition clamps to them.
        SetLimits();

        // first position start
        MoveToPosition(Singleton<Girl>.Instance.transform.position, 0);
    }

    void Update()
    {
        if (GameManager.gameState == GameState.Start)
        {
            // The lerp only approaches 3, so the 3.1 threshold lets the zoom phase end. Limits are
            // recomputed each step because the view is shrinking.
            if (Camera.main.orthographicSize > 3.1f && checkZoomGirl == false)
            {
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 3, 2.5f * Time.deltaTime);
                SetLimits();
                MoveToPosition(Singleton<Girl>.Instance.transform.position, 0);
            } else
            {
                // A new coroutine starts each frame; after 0.2 s each one takes a single lerp step
                // toward Character's position at that time.
                StartCoroutine(MovePointObject(Singleton<Character>.Instance.gameObject, 0.2f, 2.5f));
                // The intro ends when the camera is within 0.2 of its left limit or within 0.1 of
                // Character. The view then returns to the full size, centred by clamping (0,0),
                // and the state becomes Play.
                if (Vector3.Distance(transform.position, new Vector3(Xmin, transform.position.y, transform.position.z)) < 0.2f
                    || Vector3.Distance(transform.position, new Vector3(Singleton<Character>.Instance.transform.position.x,
                    Singleton<Character>.Instance.transform.position.y, transform.position.z)) < 0.1f)
                {

                    Camera.main.orthographicSize = cameraSizeMax;
                    SetLimits();
                    MoveToPosition(new Vector3(0, 0, transform.position.z), 0);
                    if (Mathf.Abs(Camera.main.orthographicSize - cameraSizeMax) < 0.1f)
                    {
                        GameManager.gameState = GameState.Play;
                        Camera.main.orthographicSize = cameraSizeMax;
                    }
                    GameManager.gameState = GameState.Play;
                }
            }
        } else if (GameManager.gameState == GameState.Complete && isDelayComplete == true)
        {
            Vector3 girlPoint = Singleton<Girl>.Instance.transform.position;
            float Xpoint = Mathf.Clamp(girlPoint.x, Xmin, Xmax);
            float Ypoint = Mathf.Clamp(girlPoint.y, Ymin, Ymax);

            Vector3 vector = new Vector3(Xpoint, Ypoint, transform.position.z);

            // Each frame closes a 1*deltaTime fraction of the gap, so the pan slows as it nears
            // the clamped Girl position.
            transform.position = Vector3.Lerp(transform.position, vector, 1f * Time.deltaTime);
            if (Vector3.Distance(transform.position, vector) < 0.1f)
            {
                Singleton<GameManager>.Instance.DisplayNumberAddScore();
                StartCoroutine(DisplayComplete(vector));
                isDelayComplete = false;
            }
        }
    }

    IEnumerator DisplayComplete(Vector3 vect3)
    {
        yield return new WaitForSeconds(2.5f);
        Singleton<Canvas2GameController>.Instance.Complete();
        // This snaps exactly onto the target that the lerp only approached.
        transform.position = new Vector3(vect3.x, vect3.y, transform.position.z);
        isDelayComplete = false;
    }

    void LateUpdate()
    {
        if (GameManager.gameState == GameState.Play)
        {
            if (Singleton<Character>.Instance.characterState == CharacterState.WeaponOnHand)
            {
                #region Shake
                if (timeShake > 0)
                {
                    timeShake -= Time.deltaTime;
                    // Each frame offsets from the already shaken position by up to 0.25, so the
                    // camera wanders, with z forced to -10. Once timeShake runs out, the clamp
                    // below pulls it back inside the limits.
                    transform.position = new Vector2(transform.position.x, transform.position.y) + Random.insideUnitCircle * 0.25f;
                    transform.position = new Vector3(transform.position.x, transform.position.y, -10);
                } else
                {
                    float Xpoint = Mathf.Clamp(transform.position.x, Xmin, Xmax);
                    float Ypoint = Mathf.Clamp(transform.position.y, Ymin, Ymax);
                    transform.position = new Vector3(Xpoint, Ypoint, transform.position.z);
                }
                #endregion

                #region AndroiOSPhone
                // A new or held touch resets the drag anchor. When one of two fingers lifts, the
                // anchor moves to the remaining finger so the pan does not jump.
                if (Input.touchCount == 1 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Stationary))
                {
                    previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    timeDragStarted = Time.time;
                    dragSpeed = 0f;

                } else if (Input.touchCount > 1 && Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
                    timeDragStarted = Time.time;
                    dragSpeed = 0f;

                } else if (Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    previousPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    timeDragStarted = Time.time;
                    dragSpeed = 0f;

                } else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved && (Time.time - timeDragStarted) > 0.05f)
                {
                    Vector3 currentPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

                    // The delta is anchor minus finger in world units, so the camera moves
                    // opposite to the finger and the content follows it. The 0.05 s wait after an
                    // anchor reset ignores tiny initial moves.
                    float x = previousPosition.x - currentPosition.x;
                    float y = previousPosition.y - currentPosition.y;

                    float Xpoint = Mathf.Clamp(transform.position.x + x, Xmin, Xmax);
                    float Ypoint = Mathf.Clamp(transform.position.y + y, Ymin, Ymax);
                    transform.position = new Vector3(Xpoint, Ypoint, transform.position.z);
                }
                #endregion
                // The skill buttons are enabled only while Character.isBecame holds.
                if (Singleton<Character>.Instance.isBecame == true)
                {
                    Singleton<GameManager>.Instance.ActivateAllButtonSkill();
                } else
                {
                    Singleton<GameManager>.Instance.DeactivateAllButtonSkill();
                }
            }
            else if (Singleton<Character>.Instance.characterState == CharacterState.WeaponFlying)
            {
                if (IsFollowingStart == false)
                {
                    // The camera follows the weapon, clamped, unless a reset is pending this
                    // frame.
                    float Xpoint = Mathf.Clamp(Singleton<Character>.Instance.weapon.transform.position.x, Xmin, Xmax);
                    float Ypoint = Mathf.Clamp(Singleton<Character>.Instance.weapon.transform.position.y, Ymin, Ymax);
                    transform.position = new Vector3(Xpoint, Ypoint, transform.position.z);
                }
            }

            if (IsFollowingStart == true)
            {
                IsFollowingStart = false;
                Singleton<Character>.Instance.Reset();
                Singleton<GameManager>.Instance.ChangeButtonSkill();
                Singleton<CharacterAnimation>.Instance.GetAnimation("anim_dung_im");
                Singleton<CharacterAnimation>.Instance.ResetPointTargetThrow();
            }
        }
    }

    public void SetLimits()
    {
        float height = Camera.main.orthographicSize;
        float width = height * Screen.width / Screen.height;

        // Example: size 3 on 1920x1080 gives width 5.333; with bgX 10, bgY 5.625 and currentPoint
        // (0,0), X runs from -4.667 to 4.667 and Y from -2.625 to 2.625. At size 5.625 both ranges
        // shrink to 0, fixing the camera.
        Xmin = currentPoint.x + width - bgX;
        Xmax = currentPoint.x + bgX - width;
        Ymin = currentPoint.y + height - bgY;
        Ymax = currentPoint.y + bgY - height;
    }

    public void MoveToPosition(Vector3 point, float speedLerp)
    {
        float Xpoint = Mathf.Clamp(point.x, Xmin, Xmax);
        float Ypoint = Mathf.Clamp(point.y, Ymin, Ymax);

        // A speedLerp of 0 snaps. Otherwise one frame moves speedLerp*deltaTime of the gap; for
        // example, 2.5 at 0.02 s covers 5%, and the camera snaps once within 0.1.
        if (speedLerp == 0)
        {
            transform.position = new Vector3(Xpoint, Ypoint, transform.position.z);
        } else
        {
            Vector3 vectPosition = new Vector3(Xpoint, Ypoint, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, vectPosition, speedLerp * Time.deltaTime);
            if (Vector3.Distance(transform.position, vectPosition) < 0.1f)
            {
                transform.position = new Vector3(vectPosition.x, vectPosition.y, transform.position.z);
            }
        }
    }

    IEnumerator MovePointObject(GameObject character, float time, float spLerp)
    {
        yield return new WaitForSeconds(time);
        MoveToPosition(character.transform.position, spLerp);
    }

    private void OnShaked()
    {
        // Gives 0.3 s of shake, read in LateUpdate while a weapon is in hand.
        timeShake = 0.3f;
    }

    private void OnDestroy()
    {
        Character.OnUltimateDelegate -= OnShaked;
    }
}
