/*
 * Base thrown weapon. Awake makes the body kinematic so it stays put until thrown. Hard collisions
 * may play a landing sound and spawn the pool 3 effect. Reset returns a weapon to Idle, kinematic
 * and hidden, and registers its audio source with GameManager.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    protected Rigidbody2D theRigidbody2D;
    public float mass;
    [HideInInspector]
    public WeaponState weaponState;
    [HideInInspector]
    public SpriteRenderer spriteRenderer; 
    public int numberPower;
    public float throwSpeed;
    public AudioSource audioSource;
    public string nameAudioNem;
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        theRigidbody2D = GetComponent<Rigidbody2D>();
        theRigidbody2D.isKinematic = true;
    }
    public virtual void Start()
    {
        weaponState = WeaponState.Idle;
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            // 30 is compared with squared speed, so hits faster than about 5.48 units per second
            // count.
            if (other.relativeVelocity.sqrMagnitude > 30)
            {
                if (other.gameObject.tag == "Platform" || other.gameObject.tag == "Grild")
                {
                    AudioManager.Instance.Play(audioSource, "RoiXuongGo");
                }

                // The effect spawns on every hard hit, whatever the tag.
                ObjectPools.Instance.GetPooledObject(3, transform.position, Quaternion.identity);
            }
        }

    }

    public virtual void Reset()
    {
        weaponState = WeaponState.Idle;
        theRigidbody2D.isKinematic = true;
        spriteRenderer.enabled = false;
        audioSource.volume = AudioManager.Instance.effectVolume;
        // Adds the audio source to GameManager's list on every Reset call.
        GameManager.Instance.listAudioSource.Add(audioSource);
    }
   
}
