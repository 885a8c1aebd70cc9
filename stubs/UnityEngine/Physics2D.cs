// Stand-in for the Unity engine (UnityEngine): 2D colliders as circles and boxes, trigger messages each fixed step,
// overlap queries and the collider under the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector3 Center => gameObject.transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
        internal Vector2 Scale { get { var s = gameObject.transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        public abstract Bounds bounds { get; }
        internal virtual float? Radius => null;
        /// <summary>
        /// A box is tested against its axis-aligned bounds, so a rotated box also answers for the
        /// corners of that bounding box; Unity tests the rotated shape itself.
        /// </summary>
        public bool OverlapPoint(Vector2 p) => Radius is float r ? ((Vector2)Center - p).magnitude <= r : bounds.Contains(p);

        /// <summary>A collider's radius (circles only), centre and bounds, worked out once for a step's overlap tests.</summary>
        internal readonly struct Shape
        {
            readonly float? radius;
            readonly Vector3 center;
            readonly Bounds bounds;

            internal Shape(Collider2D c) { radius = c.Radius; center = c.Center; bounds = c.bounds; }

            internal bool Overlaps(Shape o)
            {
                if (radius is float r1 && o.radius is float r2)
                    return ((Vector2)center - (Vector2)o.center).sqrMagnitude <= (r1 + r2) * (r1 + r2);
                if (radius is float r) return CircleBox(center, r, o.bounds);
                if (o.radius is float ro) return CircleBox(o.center, ro, bounds);
                // Two boxes overlap here whenever their bounds do, unlike Unity's exact test of
                // the rotated shapes.
                return bounds.Intersects(o.bounds);
            }
        }

        internal static bool CircleBox(Vector3 c, float r, Bounds b)
        {
            float dx = Math.Max(b.min.x - c.x, Math.Max(0, c.x - b.max.x));
            float dy = Math.Max(b.min.y - c.y, Math.Max(0, c.y - b.max.y));
            return dx * dx + dy * dy <= r * r;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float? Radius => radius * Math.Max(Scale.x, Scale.y);
        public override Bounds bounds { get { var r = Radius.Value; return new Bounds(Center, new Vector3(2 * r, 2 * r, 0)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>The axis-aligned box around the rotated, scaled rectangle.</summary>
        public override Bounds bounds
        {
            get
            {
                float w = size.x * Scale.x / 2, h = size.y * Scale.y / 2;
                var a = gameObject.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                float c = Math.Abs(Mathf.Cos(a)), s = Math.Abs(Mathf.Sin(a));
                return new Bounds(Center, new Vector3(2 * (w * c + h * s), 2 * (w * s + h * c), 0));
            }
        }
    }

    public static class Physics2D
    {
        static List<Collider2D> Active() => Engine.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();

        /// <summary>Trigger messages for this fixed step: Enter for new overlaps, Stay for lasting ones, Exit for ended ones,
        /// to the scripts of both objects when either collider is a trigger.</summary>
        internal static void Step(HashSet<(Collider2D, Collider2D)> touching)
        {
            var all = Active();
            var shapes = all.Select(c => new Collider2D.Shape(c)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // No Rigidbody2D is needed here for trigger messages, while Unity sends them
                    // only when at least one of the two objects has one.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !shapes[i].Overlaps(shapes[j])) continue;
                    now.Add((a, b));
                }
            foreach (var (a, b) in now)
            {
                var name = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(a, b, name);
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
                if (!a.destroyed && !b.destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Send(a, b, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a.destroyed || b.destroyed) return;
            Engine.SendMessage(a.gameObject, message, new object[] { b });
            if (a.destroyed || b.destroyed) return;
            Engine.SendMessage(b.gameObject, message, new object[] { a });
        }

        /// <summary>
        /// The default mask of -1 includes every layer, while Unity's default,
        /// DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Where(c => c.Radius is float r ? ((Vector2)c.Center - point).magnitude <= r + radius : Collider2D.CircleBox(point, radius, c.bounds)).ToArray();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) =>
            Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).LastOrDefault(c => c.OverlapPoint(point));

        /// <summary>The collider under a screen pixel: the nearest to the camera, the latest made among equals.</summary>
        internal static Collider2D ColliderAtScreen(Vector3 screen)
        {
            var p = (Vector2)Camera.main.ScreenToWorldPoint(screen);
            return Active().Where(c => c.OverlapPoint(p)).OrderBy(c => c.transform.position.z).ThenByDescending(c => c.GetInstanceID()).FirstOrDefault();
        }
    }
}
