// Stand-in for Unity (UnityEngine): 2D physics queries over the enabled box colliders of active
// objects, at their current positions.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Unity scales a box collider with its transform; here size and offset are used as given,
        /// whatever the localScale.
        /// </summary>
        internal Vector2 center { get { return (Vector2)transform.position + offset; } }

        internal bool Overlaps(Vector2 point, float radius)
        {
            Vector2 c = center;
            float dx = Math.Max(Math.Abs(point.x - c.x) - size.x / 2, 0), dy = Math.Max(Math.Abs(point.y - c.y) - size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        }

        /// <summary>Distance along the ray to the box, 0 when the ray starts inside it, or null.</summary>
        internal float? Hit(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 c = center;
            double enter = 0, exit = distance;
            float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { c.x - size.x / 2, c.y - size.y / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2 };
            for (int i = 0; i < 2; i++) {
                if (d[i] == 0) {
                    if (o[i] < lo[i] || o[i] > hi[i]) {
                        return null;
                    }
                    continue;
                }
                double t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? (float?)enter : null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Only Unity's built-in layer names are known; any layer defined in a project gives -1
            // here.
            return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName);
        }
    }

    public static class Physics2D
    {
        static Collider2D[] Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).FirstOrDefault(c => c.Overlaps(point, radius));
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return OverlapCircle(point, 0, layerMask);
        }

        /// <summary>The nearest hit; a ray that starts inside a collider hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            foreach (Collider2D c in Colliders(layerMask)) {
                float? at = c.Hit(origin, direction.normalized, distance);
                if (at.HasValue && (best.collider == null || at.Value < best.distance)) {
                    best = new RaycastHit2D { collider = c, distance = at.Value };
                }
            }
            return best;
        }
    }
}
