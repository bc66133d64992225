/*
 * Bomb weapon that blows up after a one-second fuse started by its first collision, or at once
 * once more than three seconds have passed since the throw. The fuse is set in OnCollisionEnter2D,
 * counted down in Update and checked in FixedUpdate. The blast pushes every Rigidbody2D in the
 * radius and passes distance-scaled damage to items, monsters and cords. The bomb then leaves the
 * pool through a short coroutine, and Reset clears the fuse so a reused bomb starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boomb : Weapon
{
    [SerializeField]
    private float radius;
    [SerializeField]
    private float power;
    float time;
    bool collisionBody;
    Animator theAnimator;
    public override void OnCollisionEnter2D(Collision2D other)
    {
        base.OnCollisionEnter2D(other);
        if (other != null)
        {
            // Only the first contact starts the fuse; later contacts do not restart the one-second
            // countdown.
            if (!collisionBody)
            {
                theAnimator.SetBool("IsEffectBoomb", true);
                collisionBody = true;
                time = 1;
            }
        }
    }
    public override void Start()
    {
        base.Start();
        theAnimator = GetComponent<Animator>();
    }

    private void FixedUpdate()
    {
        if (weaponState == WeaponState.Moving)
        {
            // The three-second path usually finds time at 0 after Reset, so it explodes on that
            // same physics step.
            if (collisionBody || Time.time - Character.Instance.TimeSinceThrown > 3)
            {
                if (time <= 0)
                {
                    Vector3 explosionPos = transform.position;
                    Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, radius);
                    foreach (Collider2D hit in colliders)
                    {
                        if (hit != null && hit.GetComponent<Rigidbody2D>() != null)
                        {
                            Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
                            rb.AddExplosionForce(power, explosionPos, radius);
                            Vector3 offset = rb.transform.position - explosionPos;
                            // Damage falls off linearly with distance: with radius 2 and a target
                            // 0.5 away, wearoff is 0.75, and power 10 gives 7.5.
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
                    // Leaving Moving stops later FixedUpdate steps from exploding again before the
                    // coroutine deactivates the bomb.
                    weaponState = WeaponState.Idle;
                    StartCoroutine(Deactivate());
                }
            }
        }
    }
    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
        }
    }
    IEnumerator Deactivate()
    {
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.Play("BomNo");
        var explosion = ObjectPools.Instance.GetPooledObject(9, transform.position, Quaternion.identity);
        var animationSpine = explosion.GetComponent<AnimationSpineComplete>();
        animationSpine.PlayAnimation("animation");
        ObjectPools.Instance.Deactivate(gameObject);
    }
    public override void Reset()
    {
        base.Reset();
        collisionBody = false;
        time = 0;
    }
}
