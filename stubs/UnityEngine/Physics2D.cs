// Stand-in for Unity's 2D physics: colliders keep their shape; Physics2D's point and box queries test the
// colliders' boxes on the objects' places (no simulation); Rigidbody2D keeps velocity and forces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // The world box of the shape.
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }

        /// <summary>
        /// The test uses the collider's axis-aligned bounds box, so a CircleCollider2D also matches
        /// points in the corners of its square, unlike Unity, which tests the real shape.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(offset, s), Vector3.Scale(size, s));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float d = radius * 2f * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                return new Bounds(transform.position + Vector3.Scale(offset, s), new Vector3(d, d, 0f));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        /// <summary>
        /// The force is added straight to the velocity, with no mass and no time step, unlike
        /// Unity, which applies it through the physics steps.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force; }
    }

    public class Collision
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

    }

    // Unity's built-in layers, then the project's own: a name first asked for takes the next free user layer (8..31).
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i < 0 && names.Count < 32) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Live(int layerMask)
        {
            return Engine.FindObjects(typeof(Collider2D)).Cast<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static bool Overlaps(Bounds a, Bounds b) { return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y; }

        public static Collider2D OverlapPoint(Vector2 point) { return Live(~0).FirstOrDefault(c => c.OverlapPoint(point)); }

        /// <summary>
        /// Only the zero-size box at the origin is tested here, so direction and distance are
        /// ignored, unlike Unity, which follows the ray.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask, float.NegativeInfinity);
        }

        // Only the box at the origin is tested (the game casts with distance 0).
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Bounds box = new Bounds(origin, size);
            return Live(layerMask).Where(c => Overlaps(box, c.bounds)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        /// <summary>
        /// This gives the first match in the order FindObjects returns, unlike Unity, which gives
        /// the nearest hit along the cast.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, float minDepth)
        {
            return BoxCastAll(origin, size, angle, direction, distance, layerMask).FirstOrDefault(h => h.collider.transform.position.z >= minDepth);
        }
    }
}
