/*
 * Base monster whose forceNeeded acts as remaining health, reduced by impact force on each
 * collision. Strong hits spawn smoke scaled by the force. Once health reaches zero, CollisionBoom
 * is called, which here only adds numberPower score; subclasses such as Monster1 extend it.
 * Monsters also shake briefly when Character raises its ultimate delegate, and Deactivate returns
 * them to the pool with health restored.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Examples;
using Spine;
public class Monsters : MonoBehaviour
{
    public int numberPower;
    float timeShake;
    [HideInInspector]
    public Rigidbody2D rigidbody2D;
    protected SkeletonAnimation skeletonAnimation;
    public float forceNeeded;
    [SerializeField]
    private float forceNeededDefault;
    protected AudioSource audioSource;
    public virtual void Start()
    {
        Character.OnUltimateDelegate += OnShaked;
        rigidbody2D = GetComponent<Rigidbody2D>();
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // forceNeededDefault is kept apart so Reset can restore full health for pooled reuse.
        forceNeeded = forceNeededDefault;
        audioSource = GetComponent<AudioSource>();
    }
    private void Update()
    {
        if (timeShake > 0)
        {
            timeShake -= Time.deltaTime;
            Vector2 rand = Random.insideUnitCircle;
            if (rand.y < 0)
                rand.y = -rand.y;
            // Adds up to 0.5 units of upward-biased jitter to the current position on every
            // shaking frame.
            transform.position = new Vector2(transform.position.x, transform.position.y) + rand * 0.5f;
        }
    }
    void OnShaked()
    {
        timeShake = 0.1f;
    }
    void Reset()
    {
        timeShake = 0;
        forceNeeded = forceNeededDefault;
    }
    void OnDestroy()
    {
        Character.OnUltimateDelegate -= OnShaked;
    }

    public virtual void CollisionBoom(float speed)
    {
        
        GameManager.Instance.SetScore_NumberPower(numberPower);
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            // Impact is squared relative speed times the other body's mass, e.g. speed 4 against
            // mass 1 gives 16, below the smoke threshold of 20.
            float force = collisionForce(other);
            forceNeeded -= force;

            Vector2 vector = new Vector2();
            foreach (ContactPoint2D hit in other.contacts)
            {
                vector = other.contacts[0].point;
            }
            if (force > 20)
            {
                var smoke = ObjectPools.Instance.GetPooledObject(10, vector, Quaternion.identity);
                var smokeAnimation = smoke.GetComponent<AnimationSpineKhoi>();
                smokeAnimation.SetScale(force);
                smokeAnimation.PlayAnimation("animation");
            }
            // Any further hit while health stays at or below zero calls CollisionBoom again,
            // adding score each time.
            if (forceNeeded <= 0)
            {
                // The virtual call lets subclasses react; the value 100 is passed as the blast
                // strength.
                CollisionBoom(100);
            }

        }
    }
    float collisionForce(Collision2D other)
    {
        var impVelocity = other.relativeVelocity.sqrMagnitude;
        if (other.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            return impVelocity * other.gameObject.GetComponent<Rigidbody2D>().mass;
        }
        return impVelocity;
    }
    public virtual void Deactivate()
    {
        GameManager.Instance.listAudioSource.Remove(audioSource);
        ObjectPools.Instance.Deactivate(gameObject);
        Reset();
    }
}
