/*
 * Girl character that wins the level once she touches ground after her wire is broken. Update
 * polls CheckIsGround every frame while the game is in Play. On the first success it plays a
 * sound, adds 1000 score, updates the score text and plays the touch-ground animation. The switch
 * to the Complete state waits for the animation's completion.
 */
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Examples;
using Spine;
public class Girl : Singleton<Girl>
{
    public float forceNeeded;
    SkeletonAnimation anima;
    [SerializeField]
    private AnimationReferenceAsset idle;
    [SerializeField]
    private AnimationReferenceAsset touch_Ground;
    [HideInInspector]
    public Rigidbody2D rigidbody2D;
    [HideInInspector]
    public DistanceJoint2D distanceJoint2D;
    bool isCheckGameComplete = true;
    [HideInInspector]
    public bool isBreakWire;
    [SerializeField]
    private Transform[] pointGrounds;
    [SerializeField]
    private AudioSource audioSource;
    private void Start()
    {
        anima = GetComponent<SkeletonAnimation>();
        anima.AnimationState.SetAnimation(0, idle, true);
        rigidbody2D = GetComponent<Rigidbody2D>();
        distanceJoint2D = GetComponent<DistanceJoint2D>();
    }
    /// <summary>
    /// Casts three 0.1-unit downward rays from each ground point, one each against Platform, Item
    /// and Monster layers, so standing on any of them counts.
    /// </summary>
    bool CheckIsGround()
    {
        for (int i = 0; i < pointGrounds.Length; i++)
        {
            RaycastHit2D hit = Physics2D.Raycast(pointGrounds[i].position, -Vector2.up, 0.1f, LayerMask.GetMask("Platform"));
            RaycastHit2D hitItem = Physics2D.Raycast(pointGrounds[i].position, -Vector2.up, 0.1f, LayerMask.GetMask("Item"));
            RaycastHit2D hitMonster = Physics2D.Raycast(pointGrounds[i].position, -Vector2.up, 0.1f, LayerMask.GetMask("Monster"));
            if (hit || hitItem || hitMonster)
                return true;
        }
        return false;
    }
    private void Update()
    {
        if (GameManager.gameState != GameState.Play)
        {
            return;
        }
        // isCheckGameComplete is cleared right after, so the score and Complete handler are
        // applied only once.
        if (CheckIsGround() && isCheckGameComplete && isBreakWire)
        {
            AudioManager.Instance.Play(audioSource, "RoiXuongDat");
            GameManager.Instance.score += 1000;
            Canvas2GameController.Instance.textScore.text = "SCORE: " + GameManager.Instance.score.ToString();
            anima.AnimationState.SetAnimation(0, touch_Ground, false);
            // The handler stays subscribed to AnimationState.Complete, so it also runs for any
            // later completed animation on this skeleton.
            anima.AnimationState.Complete += delegate
            {
                GameManager.Instance.ActivateAllButtonSkill();
                GameManager.gameState = GameState.Complete;
                CameraController.Instance.timeComplete = Time.time;
            };
            isCheckGameComplete = false;
        }
    }

    /// <summary>
    /// Squared relative speed times the other body's mass: speed 3 against mass 2 gives 18. Without
    /// a Rigidbody2D the squared speed alone is returned.
    /// </summary>
    float collisionForce(Collision2D other)
    {
        var impVelocity = other.relativeVelocity.sqrMagnitude;
        if (other.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            return impVelocity * other.gameObject.GetComponent<Rigidbody2D>().mass;
        }
        return impVelocity;
    }
}
