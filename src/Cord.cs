/*
 * Treats each 2D collision as damage: the hit's strength is its squared relative speed, times the
 * other body's mass when it has a Rigidbody2D. Once forceNeeded reaches zero, the Girl's wire
 * breaks: her distance joint turns off and this object hides.
 */
using UnityEngine;

public class Cord : MonoBehaviour
{
    public float forceNeeded;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            float force = other.relativeVelocity.sqrMagnitude;
            if (other.gameObject.GetComponent<Rigidbody2D>() != null)
            {
                force *= other.gameObject.GetComponent<Rigidbody2D>().mass;
            }
            CollisionBoom(force);
        }
    }

    public void CollisionBoom(float speed)
    {
        forceNeeded -= speed;
        if (forceNeeded <= 0 && !Singleton<Girl>.Instance.isBreakWire)
        {
            Singleton<Girl>.Instance.isBreakWire = true;
            Singleton<Girl>.Instance.distanceJoint2D.enabled = false;
            gameObject.SetActive(false);
        }
    }
}
