// Stand-in for the Unity engine, not the real engine: spheres and axis-aligned boxes, triggers, rays,
// the water beam's particle hits and the camera's perspective.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center;

        /// <summary>
        /// The offset ignores the transform's rotation and scale, so every box stays axis-aligned
        /// and unscaled, unlike Unity, where colliders turn and scale with their transform.
        /// </summary>
        internal Vector3 worldCenter => transform.position + center;
        internal abstract Vector3 ClosestPoint(Vector3 point);
        internal abstract bool Overlaps(Collider other);
        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            var offset = point - worldCenter;
            return offset.magnitude <= radius ? point : worldCenter + offset.normalized * radius;
        }

        internal override bool Overlaps(Collider other) => (other.ClosestPoint(worldCenter) - worldCenter).magnitude < radius;

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            var offset = ray.origin - worldCenter;
            float b = Vector3.Dot(offset, ray.direction), c = Vector3.Dot(offset, offset) - radius * radius, disc = b * b - c;
            if (c <= 0 || disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 min => worldCenter - size / 2;
        Vector3 max => worldCenter + size / 2;

        internal override Vector3 ClosestPoint(Vector3 p) =>
            new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));

        bool Contains(Vector3 p) => (ClosestPoint(p) - p).magnitude == 0;

        internal override bool Overlaps(Collider other)
        {
            if (other is BoxCollider box)
                return min.x < box.max.x && box.min.x < max.x && min.y < box.max.y && box.min.y < max.y && min.z < box.max.z && box.min.z < max.z;
            return other.Overlaps(this);
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            if (Contains(ray.origin)) return false;
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live(IEnumerable<GameObject> all) =>
            all.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        // Like the engine's queries set not to hit triggers: rays pass through triggers and miss a collider they start in.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in Live(Engine.objects).ToArray())
            {
                if (c.isTrigger || !c.Intersect(ray, out float distance) || distance > maxDistance) continue;
                maxDistance = distance;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = c };
                found = true;
            }
            return found;
        }

        // Pairs with a trigger that start or stop overlapping get OnTriggerEnter / OnTriggerExit on both sides.
        // A pair whose collider went away (disabled, inactive, destroyed) just ends.
        internal static void Step(GameObject[] all)
        {
            var colliders = Live(all).ToArray();
            var live = new HashSet<Collider>(colliders);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A trigger overlap counts without any Rigidbody, while Unity sends trigger
                    // messages only when one of the pair has one; OnTriggerStay is never sent
                    // here.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var entered = now.Where(p => !touching.Contains(p)).ToArray();
            var left = touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToArray();
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in entered) Tell("OnTriggerEnter", a, b);
            foreach (var (a, b) in left) Tell("OnTriggerExit", a, b);
        }

        static void Tell(string message, Collider a, Collider b)
        {
            foreach (var behaviour in a.GetComponents<MonoBehaviour>()) Engine.Send(behaviour, message, b);
            foreach (var behaviour in b.GetComponents<MonoBehaviour>()) Engine.Send(behaviour, message, a);
        }
    }

    public class ParticleSystem : Component
    {
        const float reach = 30f;
        [NonSerialized] int playedFrame = -1;

        /// <summary>Whether the beam was fired in the latest frame.</summary>
        public bool isPlaying => playedFrame == Engine.frameCount;

        // The beam goes along the forward; the first collider it meets gets hit.
        public void Play()
        {
            playedFrame = Engine.frameCount;
            // Only the beam's own behaviours get OnParticleCollision here; Unity also sends it to
            // the scripts on the collider that was hit.
            if (Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, reach))
                foreach (var behaviour in GetComponents<MonoBehaviour>()) Engine.Send(behaviour, "OnParticleCollision", hit.collider.gameObject);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// A fixed size, whereas Unity reports the size of the screen or render target.
        /// </summary>
        public int pixelWidth => 1280;
        public int pixelHeight => 720;

        /// <summary>
        /// Any enabled camera on an active object counts, while Unity's main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Camera>().FirstOrDefault(c => c.enabled);

        float tanHalf => (float)Math.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
        float aspect => pixelWidth / (float)pixelHeight;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((position.x / pixelWidth * 2 - 1) * tanHalf * aspect, (position.y / pixelHeight * 2 - 1) * tanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (local.z <= 0) return new Vector3(0, 0, local.z);
            return new Vector3((local.x / local.z / (tanHalf * aspect) + 1) / 2 * pixelWidth, (local.y / local.z / tanHalf + 1) / 2 * pixelHeight, local.z);
        }
    }
}
