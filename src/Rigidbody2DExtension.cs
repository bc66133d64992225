/*
 * Adds explosion-style pushes to 2D bodies: a push along the line from the blast point to the body
 * that shrinks linearly with distance to none at the radius, and optionally an extra upward push.
 */
using UnityEngine;



public static class Rigidbody2DExtension
{
  public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
  {
    var dir = (body.transform.position - explosionPosition);
    // Example: with force 10, a body 2 units away and radius 5, wearoff is 0.6, giving a push of 6
    // away from the blast.
    float wearoff = Mathf.Clamp01(1 - (dir.magnitude / explosionRadius));
    body.AddForce(dir.normalized * explosionForce * wearoff);
  }
  public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
  {
    var dir = (body.transform.position - explosionPosition);
    float wearoff = Mathf.Clamp01(1 - (dir.magnitude / explosionRadius));
    Vector3 baseForce = dir.normalized * explosionForce * wearoff;
    body.AddForce(baseForce);

    // The uplift scale uses only upliftModifier and radius, not the distance. Modifier 1 and
    // radius 5 give 0.8, so force 10 adds 8 upward.
    float upliftWearoff = 1 - upliftModifier / explosionRadius;
    Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;
    body.AddForce(upliftForce);
  }
}
