// Stand-in for Unity's 2D physics (namespace UnityEngine), plain: box colliders, gravity and
// velocity for dynamic bodies, enter messages once per touching pair, the moving body stops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 velocity;

        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity += force / mass * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal Vector2 Center => (Vector2)transform.position + new Vector2(offset.x * transform.localScale.x, offset.y * transform.localScale.y);
        internal Vector2 Half => new Vector2(Math.Abs(size.x * transform.localScale.x) / 2, Math.Abs(size.y * transform.localScale.y) / 2);
    }

    /// <summary>Holds its body in place while enabled.</summary>
    public class DistanceJoint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToLayer(string layerName)
        {
            // Unknown names are added on demand here, starting at layer 1, whereas Unity's
            // NameToLayer gives -1 for a name not defined in the project and fills layers 0 to 7
            // with built-in layers.
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        const float Skin = 0.01f;

        static List<BoxCollider2D> Colliders() => Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToList();

        internal static void Step()
        {
            var colliders = Colliders();
            float dt = Time.fixedDeltaTime;
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var joint = body.GetComponent<DistanceJoint2D>();
                // A body with an enabled DistanceJoint2D is skipped entirely, getting neither
                // gravity nor motion, unlike Unity, where the joint only keeps a distance to its
                // anchor and the body still moves.
                if (body.isKinematic || (joint != null && joint.enabled))
                {
                    continue;
                }
                body.velocity += gravity * body.gravityScale * dt;
                var own = body.GetComponent<BoxCollider2D>();
                Vector2 move = body.velocity * dt;
                int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / 0.1f));
                for (int i = 0; i < steps && body.gameObject.activeInHierarchy; i++)
                {
                    body.transform.position += (Vector3)(move / steps);
                    if (own != null && own.enabled && Touch(body, own, colliders))
                    {
                        break;
                    }
                }
                if (own != null)
                {
                    foreach (var other in colliders.Where(o => o != own && !Overlap(own, o, Skin)))
                    {
                        contacts.Remove(Key(own, other));
                    }
                }
            }
        }

        // One sub-step's contacts of a moving body; true when it hit something solid and stopped.
        static bool Touch(Rigidbody2D body, BoxCollider2D own, List<BoxCollider2D> colliders)
        {
            bool stopped = false;
            foreach (var other in colliders)
            {
                if (other == null || other.gameObject == body.gameObject || !other.gameObject.activeInHierarchy || !Overlap(own, other, 0))
                {
                    continue;
                }
                // Only enter messages exist here; Unity also sends OnCollisionStay2D,
                // OnCollisionExit2D, OnTriggerStay2D and OnTriggerExit2D.
                bool first = contacts.Add(Key(own, other));
                if (own.isTrigger || other.isTrigger)
                {
                    if (first)
                    {
                        Engine.SendTo(own.gameObject, "OnTriggerEnter2D", other);
                        Engine.SendTo(other.gameObject, "OnTriggerEnter2D", own);
                    }
                    continue;
                }
                var otherBody = other.GetComponent<Rigidbody2D>();
                Vector2 relative = body.velocity - (otherBody != null ? otherBody.velocity : Vector2.zero);
                Vector2 point = PushOut(own, other);
                // The moving body's whole velocity is zeroed on any solid contact, with no bounce,
                // friction or sliding along the surface as Unity's solver would give.
                body.velocity = Vector2.zero;
                stopped = true;
                if (first)
                {
                    Engine.SendTo(own.gameObject, "OnCollisionEnter2D", Hit(other, relative, point));
                    Engine.SendTo(other.gameObject, "OnCollisionEnter2D", Hit(own, relative * -1, point));
                }
            }
            return stopped;
        }

        static Collision2D Hit(Collider2D collider, Vector2 relative, Vector2 point)
        {
            return new Collision2D
            {
                gameObject = collider.gameObject, relativeVelocity = relative,
                contacts = new[] { new ContactPoint2D { point = point } }
            };
        }

        static (int, int) Key(Object a, Object b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        static bool Overlap(BoxCollider2D a, BoxCollider2D b, float skin)
        {
            Vector2 d = a.Center - b.Center, reach = a.Half + b.Half;
            return Math.Abs(d.x) < reach.x + skin && Math.Abs(d.y) < reach.y + skin;
        }

        // Moves a out of b along the shallower axis; answers the middle of the touching edge.
        static Vector2 PushOut(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 d = a.Center - b.Center, reach = a.Half + b.Half;
            float px = reach.x - Math.Abs(d.x), py = reach.y - Math.Abs(d.y);
            var shift = px < py ? new Vector2(Math.Sign(d.x) * px, 0) : new Vector2(0, (d.y >= 0 ? 1 : -1) * py);
            a.transform.position += (Vector3)shift;
            return b.Center + new Vector2(shift.x != 0 ? Math.Sign(d.x) * b.Half.x : d.x, shift.y != 0 ? Math.Sign(shift.y) * b.Half.y : d.y);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector2 lo = c.Center - c.Half, hi = c.Center + c.Half;
                var closest = new Vector2(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y));
                return (closest - point).magnitude <= radius;
            }).ToArray<Collider2D>();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector2 lo = c.Center - c.Half, hi = c.Center + c.Half;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, lo.x, hi.x, ref near, ref far) && Slab(origin.y, direction.y, lo.y, hi.y, ref near, ref far) && near < best.distance)
                {
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + direction * near };
                }
            }
            return best.collider == null ? default : best;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
