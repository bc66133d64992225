/*
 * Exploding monster. A blast hit or a lethal collision sets isBoomb through CollisionBoom, and the
 * next FixedUpdate applies a radial explosion. That explosion pushes bodies and passes
 * distance-scaled damage to items, monsters and cords, so other Monster1s in range chain-explode.
 * A coroutine then plays the explosion effect and sound and returns the monster to the pool. A
 * Spine completion handler also reacts to the "anim_va_cham" animation by resetting the pose,
 * posting OnPower and spawning an explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventFramework;
using Spine.Unity;
using Spine.Unity.Examples;
using Spine;
public class Monster1 : Monsters
{
    [SerializeField]
    private AnimationReferenceAsset idle;
    [SerializeField]
    private AnimationReferenceAsset boomb;
    bool isBoomb;
    [SerializeField]
    private float radius;
    [SerializeField]
    private float power;
    public override void Start()
    {
        base.Start();
        // Compares the finished entry's string form with the animation name; any other completed
        // animation is ignored.
        skeletonAnimation.AnimationState.Complete += delegate (TrackEntry trackEntry)
        {
            if (trackEntry.ToString() == "anim_va_cham")
            {
                skeletonAnimation.state.ClearTrack(0);
                skeletonAnimation.skeleton.SetToSetupPose();
                this.PostEvent(EventID.OnPower, numberPower);
                var explosion = ObjectPools.Instance.GetPooledObject(9, transform.position, Quaternion.identity);
                var animationSpine = explosion.GetComponent<AnimationSpineComplete>();
                animationSpine.PlayAnimation("animation");
            }
        };
    }
    public override void CollisionBoom(float speed)
    {
        // Base call adds numberPower score; the flag defers the blast to the next physics step.
        base.CollisionBoom(speed);
        isBoomb = true;
    }
    private void FixedUpdate()
    {
        if (isBoomb)
        {
            Vector3 explosionPos = transform.position;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, radius);
            // If the monster's own collider is in the circle, its zero offset gives damage 0, but
            // its CollisionBoom sets isBoomb again.
            foreach (Collider2D hit in colliders)
            {
                if (hit != null && hit.GetComponent<Rigidbody2D>() != null)
                {
                    Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
                     rb.AddExplosionForce(power, explosionPos, radius);
                    Vector3 offset = rb.transform.position - explosionPos;
                    float wearoff = 1 - (offset.magnitude / radius);


                    if (hit.GetComponent<ItemController>() != null)
                    {
                        ItemController itemController = hit.GetComponent<ItemController>();
                        itemController.CollisionBoom((offset.normalized * power * wearoff).magnitude);
                    }
                    if (hit.GetComponent<Monsters>() != null)
                    {
                        Monsters monster = hit.GetComponent<Monsters>();
                        monster.CollisionBoom((offset.normalized * power * wearoff).magnitude);
                    }

                    if (hit.GetComponent<Cord>() != null)
                    {
                        Cord cord = hit.GetComponent<Cord>();
                        cord.CollisionBoom((offset.normalized * power * wearoff).magnitude);
                    }

                }
            }
            // Clearing the flag after the loop also cancels the re-flagging done by a self-hit, so
            // each trigger explodes once.
            isBoomb = false;
            StartCoroutine(DeactivateAfterExplosion());
        }

    }
    IEnumerator DeactivateAfterExplosion()
    {
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.Play("BomNo");
        var explosion = ObjectPools.Instance.GetPooledObject(9, transform.position, Quaternion.identity);
        var animationSpine = explosion.GetComponent<AnimationSpineComplete>();
        animationSpine.PlayAnimation("animation");
        ObjectPools.Instance.Deactivate(gameObject);
    }
    /// <summary>
    /// After the base cleanup, spawns an explosion effect from pool 9 at the monster's position.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        var explosion = ObjectPools.Instance.GetPooledObject(9, transform.position, Quaternion.identity);
        var animationSpine = explosion.GetComponent<AnimationSpineComplete>();
        animationSpine.PlayAnimation("animation");
        ObjectPools.Instance.Deactivate(gameObject);
    }
}
