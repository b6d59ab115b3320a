// Stand-in for the Unity engine (not Unity itself): a small 2D physics of circles, with only
// the members that the game's scripts and play/ call. No built-in gravity, bounce or spin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;
        internal Vector2 force;

        /// <summary>A force acts in the next physics step; an impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Vector2 centre => transform.position;
        internal abstract float worldRadius { get; }

        internal bool Overlaps(Collider2D other) =>
            (centre - other.centre).magnitude < worldRadius + other.worldRadius;

        /// <summary>Whether this collider overlaps an enabled collider of another object on the mask's layers.</summary>
        public bool IsTouchingLayers(int layerMask) => Physics2D.Colliders()
            .Any(c => c.gameObject != gameObject && Physics2D.InMask(c, layerMask) && Overlaps(c));

        /// <summary>
        /// Sweeps this circle along the direction and counts the solid colliders of other objects that it
        /// meets within the distance, those it already overlaps included, nearest first.
        /// </summary>
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var other in Physics2D.Colliders())
            {
                if (other.gameObject == gameObject || other.isTrigger
                    || !Physics2D.Collides(gameObject.layer, other.gameObject.layer))
                    continue;
                float at = Physics2D.RayMeetsCircle(centre, direction.normalized, other.centre,
                    other.worldRadius + worldRadius);
                if (at >= 0 && at <= distance)
                    hits.Add(new RaycastHit2D { collider = other, distance = at });
            }
            int count = Math.Min(hits.Count, results.Length);
            hits.OrderBy(h => h.distance).Take(count).ToArray().CopyTo(results, 0);
            return count;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float worldRadius => radius * Math.Abs(transform.localScale.x);
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
                ignoredLayers.Add(pair);
            else
                ignoredLayers.Remove(pair);
        }

        /// <summary>The enabled colliders on the mask's layers that contain the point, triggers included.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) => Colliders()
            .Where(c => InMask(c, layerMask) && (point - c.centre).magnitude <= c.worldRadius).ToArray();

        /// <summary>The nearest collider that the ray meets; a collider holding the origin is met at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var nearest = new RaycastHit2D();
            foreach (var collider in Colliders().Where(c => InMask(c, layerMask)))
            {
                float at = RayMeetsCircle(origin, direction.normalized, collider.centre, collider.worldRadius);
                if (at >= 0 && at <= distance && (nearest.collider == null || at < nearest.distance))
                    nearest = new RaycastHit2D { collider = collider, distance = at };
            }
            return nearest;
        }

        internal static bool Collides(int layer1, int layer2) =>
            !ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        internal static bool InMask(Collider2D collider, int layerMask) => (layerMask & (1 << collider.gameObject.layer)) != 0;

        internal static IEnumerable<Collider2D> Colliders() => Loop.objects.Where(o => o.activeSelf)
            .SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled);

        /// <summary>Distance along a unit ray to a circle, 0 from inside it, -1 when it misses.</summary>
        internal static float RayMeetsCircle(Vector2 origin, Vector2 direction, Vector2 centre, float radius)
        {
            var offset = origin - centre;
            float outside = Vector2.Dot(offset, offset) - radius * radius;
            if (outside <= 0)
                return 0;
            float along = Vector2.Dot(offset, direction);
            float discriminant = along * along - outside;
            if (along >= 0 || discriminant < 0)
                return -1;
            return -along - MathF.Sqrt(discriminant);
        }

        internal static void Clear()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        /// <summary>
        /// Moves every body, pushes it out of the solid colliders of other objects, then sends
        /// OnTriggerEnter2D for each pair with a trigger that began to overlap.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            var colliders = Colliders().ToList();
            foreach (var body in Loop.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                body.velocity += body.force / body.mass * deltaTime;
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                foreach (var own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                    foreach (var other in colliders)
                    {
                        if (other.gameObject == body.gameObject || other.isTrigger
                            || !Collides(own.gameObject.layer, other.gameObject.layer))
                            continue;
                        var offset = own.centre - other.centre;
                        float depth = own.worldRadius + other.worldRadius - offset.magnitude;
                        if (depth <= 0 || offset.magnitude == 0)
                            continue;
                        var normal = offset.normalized;
                        body.transform.position += (Vector3)(normal * depth);
                        float into = Vector2.Dot(body.velocity, normal);
                        if (into < 0)
                            body.velocity -= into * normal;
                    }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var b in colliders)
                    if (b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b)
                        && !now.Contains((b, a)))
                        now.Add((a, b));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToList())
            {
                foreach (var script in a.gameObject.GetComponents<MonoBehaviour>())
                    script.Send("OnTriggerEnter2D", b);
                foreach (var script in b.gameObject.GetComponents<MonoBehaviour>())
                    script.Send("OnTriggerEnter2D", a);
            }
            touching = now;
        }
    }
}
