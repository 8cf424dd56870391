// Stand-in for the Unity engine's 2D physics, not the engine itself: axis-aligned boxes with no
// rotation, friction or bounce, gravity, push-out, a ray cast, and the trigger and collision-exit
// messages that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The body that the collider belongs to: its own object's or a parent's.
        /// </summary>
        internal Rigidbody2D Body()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                    return body;
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 Half => new Vector2(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y)) * 0.5f;
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        /// <summary>
        /// An impulse on a mass of 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public class Collision2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        /// <summary>
        /// Boxes overlap only past this, so a body walks across the joins of a row of boxes.
        /// </summary>
        const float Tolerance = 0.001f;
        static HashSet<(BoxCollider2D, BoxCollider2D)> overlapping = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static HashSet<(Rigidbody2D, BoxCollider2D)> touching = new HashSet<(Rigidbody2D, BoxCollider2D)>();

        static List<BoxCollider2D> Boxes() => Engine.Active<BoxCollider2D>().Where(c => c.enabled).ToList();

        static Vector2 Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 pa = a.transform.position, pb = b.transform.position, ha = a.Half, hb = b.Half;
            return new Vector2(ha.x + hb.x - Math.Abs(pa.x - pb.x), ha.y + hb.y - Math.Abs(pa.y - pb.y));
        }

        static bool Overlaps(Vector2 o) => o.x > Tolerance && o.y > Tolerance;

        /// <summary>
        /// The nearest enabled box on an active object of a layer in layerMask; a ray that starts
        /// inside a box hits it at 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            var nearest = float.MaxValue;
            foreach (var c in Boxes().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector2 p = c.transform.position, h = c.Half;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, p.x - h.x, p.x + h.x, ref near, ref far)
                    && Slab(origin.y, direction.y, p.y - h.y, p.y + h.y, ref near, ref far) && near < nearest)
                {
                    nearest = near;
                    hit.collider = c;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>
        /// Moves every simulated body and pushes it out of the solid boxes of everything else, the
        /// deepest overlap first, along the axis of the smaller overlap; then sends OnCollisionExit2D
        /// for contacts that ended and OnTriggerEnter2D / OnTriggerExit2D for trigger overlaps.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var boxes = Boxes();
            var owner = boxes.ToDictionary(b => b, b => b.Body());
            var touchingNow = new HashSet<(Rigidbody2D, BoxCollider2D)>();
            foreach (var body in Engine.Active<Rigidbody2D>().Where(r => r.simulated))
            {
                body.velocity += new Vector2(0, -9.81f * body.gravityScale * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
                var solids = boxes.Where(b => !b.isTrigger && owner[b] != body).ToList();
                foreach (var own in boxes.Where(b => !b.isTrigger && owner[b] == body))
                    foreach (var solid in solids.OrderByDescending(s => Math.Max(Overlap(own, s).x, 0) * Math.Max(Overlap(own, s).y, 0)))
                    {
                        var o = Overlap(own, solid);
                        if (!Overlaps(o))
                            continue;
                        var away = own.transform.position - solid.transform.position;
                        if (o.x < o.y)
                        {
                            body.transform.position += new Vector3(away.x < 0 ? -o.x : o.x, 0, 0);
                            body.velocity.x = 0;
                        }
                        else
                        {
                            body.transform.position += new Vector3(0, away.y < 0 ? -o.y : o.y, 0);
                            body.velocity.y = 0;
                        }
                        touchingNow.Add((body, solid));
                    }
            }
            foreach (var (body, solid) in touching.Except(touchingNow).ToList())
            {
                Engine.Send(body.gameObject, "OnCollisionExit2D", new Collision2D());
                Engine.Send(solid.gameObject, "OnCollisionExit2D", new Collision2D());
            }
            touching = touchingNow;

            var overlappingNow = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (var i = 0; i < boxes.Count; i++)
                for (var j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && owner[boxes[i]] != owner[boxes[j]] && Overlaps(Overlap(boxes[i], boxes[j])))
                        overlappingNow.Add((boxes[i], boxes[j]));
            Pairs(overlappingNow.Except(overlapping), "OnTriggerEnter2D");
            Pairs(overlapping.Except(overlappingNow), "OnTriggerExit2D");
            overlapping = overlappingNow;
        }

        static void Pairs(IEnumerable<(BoxCollider2D a, BoxCollider2D b)> pairs, string message)
        {
            foreach (var (a, b) in pairs.ToList())
            {
                Engine.Send(a.gameObject, message, b);
                Engine.Send(b.gameObject, message, a);
            }
        }

        internal static void Forget()
        {
            overlapping.Clear();
            touching.Clear();
        }
    }
}
