// Stand-in for UnityEngine's 2D physics module: a plain one, with no gravity and no solid bodies
// pushing each other. Bodies move by their velocity; overlapping colliders send trigger messages;
// the queries are answered from the colliders in the scene. The project's layer collision matrix
// keeps the trigger pairs of ignored layers apart.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float mass = 1f;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            linearVelocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    // A circle or an axis-aligned box in world space
    internal struct Shape
    {
        public bool circle;
        public Vector2 center, half;
        public float radius;

        public Vector2 Closest(Vector2 p)
        {
            if (circle)
            {
                Vector2 d = p - center;
                return d.magnitude <= radius ? p : center + d.normalized * radius;
            }
            return new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));
        }

        public bool Overlaps(Shape other)
        {
            if (circle) return (other.Closest(center) - center).sqrMagnitude < radius * radius;
            if (other.circle) return other.Overlaps(this);
            return Mathf.Abs(center.x - other.center.x) < half.x + other.half.x && Mathf.Abs(center.y - other.center.y) < half.y + other.half.y;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual IEnumerable<Shape> Shapes() => Enumerable.Empty<Shape>();

        internal Vector2 Center => transform.TransformPoint(offset);

        internal float Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 best = position;
            float bestDistance = float.MaxValue;
            foreach (Shape s in Shapes())
            {
                Vector2 p = s.Closest(position);
                float d = (p - position).sqrMagnitude;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = p;
                }
            }
            return best;
        }

        internal bool Overlaps(Shape shape) => Shapes().Any(s => s.Overlaps(shape));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override IEnumerable<Shape> Shapes()
        {
            yield return new Shape { circle = true, center = Center, radius = radius * Scale };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box always stays axis-aligned, ignoring the transform's rotation, whereas Unity's
        /// BoxCollider2D turns with its transform.
        /// </summary>
        internal override IEnumerable<Shape> Shapes()
        {
            Vector3 s = transform.lossyScale;
            yield return new Shape { center = Center, half = new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2 };
        }
    }

    /// <summary>
    /// Only a layer mask is kept here; Unity's ContactFilter2D can also filter by triggers, depth
    /// and normal angle.
    /// </summary>
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    /// <summary>
    /// Empty here, whereas Unity's Collision2D carries the other collider, the contact points and
    /// the relative velocity; Step sends trigger messages only, never collision ones.
    /// </summary>
    public class Collision2D
    {
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static bool[,] ignoredLayers = new bool[32, 32];

        internal static void Reset()
        {
            touching = new HashSet<(Collider2D, Collider2D)>();
            ignoredLayers = new bool[32, 32];
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers[layer1, layer2];

        static List<Collider2D> Colliders(int layerMask = ~0) =>
            Engine.SceneObjects().Where(go => (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        // Moves every body by its velocity, then sends the trigger messages of the overlaps
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.SceneObjects().SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
                body.position += body.linearVelocity * Time.fixedDeltaTime;

            List<Collider2D> colliders = Colliders();
            // Each collider's body and shapes, found once a step
            List<Rigidbody2D> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            List<List<Shape>> shapes = colliders.Select(c => c.Shapes().ToList()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (!(a.isTrigger || b.isTrigger) || (ra is null && rb is null) || ra == (object)rb) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (shapes[i].Any(sa => shapes[j].Any(sa.Overlaps))) now.Add((a, b));
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.Item1, pair.Item2, message);
                Send(pair.Item2, pair.Item1, message);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)))
            {
                Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Send(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            touching = now;
        }

        // To the scripts of the collider's object, and of its body's object where that is another
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
                    Engine.Message(script, message, other);
            }
        }

        static Shape Circle(Vector2 point, float radius) => new Shape { circle = true, center = point, radius = radius };

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => c.Overlaps(Circle(point, radius))).ToArray();

        // Sweeps the circle along the direction in small steps; each collider is hit where it is first touched
        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = Mathf.Infinity)
        {
            // The cast is sampled every 0.02 units and never reaches beyond 100 units, so hit
            // distances are multiples of the step; Unity's CircleCast is continuous and has no
            // such limit.
            const float step = 0.02f;
            Vector2 dir = direction.normalized;
            float reach = Mathf.Min(distance, 100f);
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(contactFilter.useLayerMask ? contactFilter.layerMask.value : ~0))
            {
                for (float d = 0; d <= reach + 1e-4f; d += step)
                {
                    Vector2 center = origin + dir * d;
                    if (!c.Overlaps(Circle(center, radius))) continue;
                    Vector2 point = c.ClosestPoint(center);
                    Vector2 normal = (center - point).normalized;
                    hits.Add(new RaycastHit2D { collider = c, point = point, normal = normal == Vector2.zero ? -dir : normal, distance = d });
                    break;
                }
            }
            int count = 0;
            foreach (RaycastHit2D hit in hits.OrderBy(h => h.distance))
            {
                if (count == results.Length) break;
                results[count++] = hit;
            }
            return count;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    // Covers the filled cells of the Tilemap on its object
    public class TilemapCollider2D : Collider2D
    {
        /// <summary>
        /// Each filled cell is a whole one-unit square placed from the object's position,
        /// regardless of the tile's collider type, the grid's cell size or the object's scale and
        /// rotation, all of which Unity's TilemapCollider2D takes into account.
        /// </summary>
        internal override IEnumerable<Shape> Shapes()
        {
            Tilemap map = GetComponent<Tilemap>();
            if (map == null) yield break;
            Vector2 origin = transform.position;
            foreach (Vector3Int cell in map.tiles.Keys)
                yield return new Shape { center = origin + new Vector2(cell.x + 0.5f, cell.y + 0.5f), half = new Vector2(0.5f, 0.5f) };
        }
    }
}
