/*
 * Breakable item whose forceNeeded acts as remaining health. Impact force from collisions and
 * blast damage from CollisionBoom are subtracted from it. ChangeItem then swaps the sprite to show
 * damage or breaks the item. Breaking removes its audio source from GameManager's list, adds
 * numberPower score, spawns a break effect from the pool and returns the item to the pool with its
 * health restored. It also shakes briefly whenever Character raises its ultimate delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemController : MonoBehaviour
{
    [SerializeField]
    private Sprite spriteChange1;
    [SerializeField]
    private Sprite spriteChange2;
    [SerializeField]
    private float forceChange1;
    [SerializeField]
    private float forceChange2;
    public float forceNeeded;
    [SerializeField]
    private float forceNeededDefault;
    private SpriteRenderer theSpriteRenderer;
    private Sprite spriteDefault;
    UltimateDelegate OnShake;
    float timeShake;
    [HideInInspector]
    public Rigidbody2D rigidbody2D;
    public int indexPool;
    [SerializeField]
    private int numberPower;
    private AudioSource audioSource;


    [SerializeField]
    private string nameAudioClipVo;
    [SerializeField]
    private string nameAudioClip_Dat;
    [SerializeField]
    private string nameAudioClip_Go;
    [SerializeField]
    private string nameAudioClip_Da;

    [SerializeField]
    private string nameWeaponHit;

    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        // Subscribes to a static delegate; OnDestroy removes it so destroyed items are no longer
        // called.
        Character.OnUltimateDelegate += OnShaked;
        theSpriteRenderer = GetComponent<SpriteRenderer>();
        spriteDefault = theSpriteRenderer.sprite;
        forceNeeded = forceNeededDefault;
    }
    private void Update()
    {
        if (timeShake > 0)
        {
            timeShake -= Time.deltaTime;
            // Each shaking frame adds a random offset of up to 0.5 to the current position, with y
            // flipped so the offset never points down.
            Vector2 rand = Random.insideUnitCircle;
            if (rand.y < 0)
                rand.y = -rand.y;
            transform.position = new Vector2(transform.position.x, transform.position.y) + rand * 0.5f;
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            Vector2 vector = new Vector2();
            // The loop always reads contacts[0], so vector ends as the first contact point, or
            // stays zero if there are none.
            foreach (ContactPoint2D hit in other.contacts)
            {
                vector = other.contacts[0].point;
            }
            // Impact force is the squared relative speed, times the other body's mass when it has
            // one, so it grows fast with speed.
            float force = collisionForce(other);
            forceNeeded -= force;
            ChangeItem();
            // Only impacts above 20 play a tag-based sound and spawn smoke from pool 10, scaled by
            // the force.
            if (force > 20)
            {
                if (other.gameObject.tag == "Item_ThanhGo")
                {
                    AudioManager.Instance.Play(audioSource, nameAudioClip_Go);
                }
                else if (other.gameObject.tag == "Item_Da")
                {
                    AudioManager.Instance.Play(audioSource, nameAudioClip_Da);
                }
                else if(other.gameObject.tag=="Weapon")
                {
                    AudioManager.Instance.Play(audioSource, nameWeaponHit);
                }else if(other.gameObject.tag=="Platform")
                {
                    AudioManager.Instance.Play(audioSource, nameAudioClip_Dat);
                }
                var smoke = ObjectPools.Instance.GetPooledObject(10, vector, Quaternion.identity);
                var smokeAnimation = smoke.GetComponent<AnimationSpineKhoi>();
                smokeAnimation.SetScale(force);
                smokeAnimation.PlayAnimation("animation");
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
    public void CollisionBoom(float speed)
    {
        forceNeeded -= speed;
        ChangeItem();
    }
    /// <summary>
    /// Bands depend on the remaining health: (0, forceChange1] shows spriteChange1, (forceChange1,
    /// forceChange2] shows spriteChange2, and zero or below breaks the item. With forceChange1 30
    /// and forceChange2 60, 45 shows sprite 2 and 20 shows sprite 1. Above forceChange2 nothing
    /// changes.
    /// </summary>
    public void ChangeItem()
    {
        if (forceNeeded <= forceChange1 && forceNeeded > 0)
        {
            theSpriteRenderer.sprite = spriteChange1;
        }
        else if (forceNeeded > forceChange1 && forceNeeded <= forceChange2)
        {
            theSpriteRenderer.sprite = spriteChange2;
        }
        else if (forceNeeded <= 0)
        {
            AudioManager.Instance.Play(audioSource, nameAudioClipVo);
            Deactivate();
        }
    }
    /// <summary>
    /// The break clip is played on the effect's audio source, since this item's own object is
    /// disabled right after.
    /// </summary>
    public void Deactivate()
    {
        GameManager.Instance.listAudioSource.Remove(audioSource);
        GameManager.Instance.SetScore_NumberPower(numberPower);
        var breakEffect = ObjectPools.Instance.GetPooledObject(indexPool, transform.position, Quaternion.identity);
        var breakAnimation = breakEffect.GetComponent<AnimationSpineComplete>();
        breakAnimation.PlayAnimation("animation");
        breakAnimation.SetAudioSource();
        AudioManager.Instance.Play(breakAnimation.audioSource, nameAudioClipVo);
        ObjectPools.Instance.Deactivate(gameObject);
        // Reset runs after deactivation so a reused item starts with full health, no shake and its
        // default sprite.
        Reset();
    }

    /// <summary>
    /// Same bookkeeping as Deactivate, including the score, but with no break effect or sound.
    /// </summary>
    public void Deactivate_CollisionObjectDeactivate()
    {
        GameManager.Instance.listAudioSource.Remove(audioSource);
        GameManager.Instance.SetScore_NumberPower(numberPower);
        ObjectPools.Instance.Deactivate(gameObject);
        Reset();
    }
    void OnShaked()
    {
        timeShake = 0.1f;
    }
    void OnDestroy()
    {
        Character.OnUltimateDelegate -= OnShaked;
    }
    public void Reset()
    {
        forceNeeded = forceNeededDefault;
        timeShake = 0;
        theSpriteRenderer.sprite = spriteDefault;
    }
}
