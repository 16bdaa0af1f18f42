// Stand-in for the Unity engine (not the engine itself): plain box physics, raycasts, contacts and the nav agent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledFlag = true;
        /// <summary>Disabling drops the collider's contacts at once, so enabling it again gives a new Enter.</summary>
        public bool enabled { get => enabledFlag; set { if (!value) Physics.Drop(this); enabledFlag = value; } }
        public bool isTrigger;
        /// <summary>
        /// Every collider here is an axis-aligned box about the transform's position, with no
        /// center offset, rotation or scale. A sphere of radius 0.5 thus fills a 1 × 1 × 1 cube,
        /// unlike Unity's true shapes.
        /// </summary>
        internal virtual Vector3 Half => Vector3.zero;
        internal Vector3 Min => transform.position - Half;
        internal Vector3 Max => transform.position + Half;
        internal bool Live => enabled && !destroyed && go.activeInHierarchy;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Half => size / 2f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Half => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Half => new Vector3(radius, Math.Max(height / 2f, radius), radius);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        /// <summary>Mass 1: the velocity changes by force × the fixed step.</summary>
        public void AddForce(Vector3 force) => velocity += force * Engine.Step02;
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contacts, impulse and relative
    /// velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        /// <summary>Colliders on the two layers stop touching, as the project's layer collision matrix sets.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) ignoredLayers.Add(Layers(layer1, layer2)); else ignoredLayers.Remove(Layers(layer1, layer2));
        }

        static (int, int) Layers(int a, int b) => (Math.Min(a, b), Math.Max(a, b));

        static bool Meet(Collider a, Collider b) => !ignoredLayers.Contains(Layers(a.gameObject.layer, b.gameObject.layer));

        internal static void Drop(Collider c) => contacts.RemoveWhere(p => p.Item1 == c || p.Item2 == c);

        static Collider[] All() => Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();

        static bool Overlap(Vector3 amin, Vector3 amax, Collider b) =>
            amin.x < b.Max.x && amax.x > b.Min.x && amin.y < b.Max.y && amax.y > b.Min.y && amin.z < b.Max.z && amax.z > b.Min.z;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>The nearest box within reach on the mask's layers, triggers too; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min = c.Min, max = c.Max;
                float near = 0f, far = float.MaxValue;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (origin[i] <= min[i] || origin[i] >= max[i]) inside = false;
                    if (Math.Abs(d[i]) < 1e-8f) { miss = origin[i] < min[i] || origin[i] > max[i]; continue; }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || inside || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }

        /// <summary>One fixed step: bodies and agents move, then contacts give their messages.</summary>
        internal static void Simulate()
        {
            var touching = new HashSet<(Collider, Collider)>();
            Collider[] all = All();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic) continue;
                StandOn(body, all);
                if (body.useGravity) body.velocity += gravity * Engine.Step02;
                // Moves one axis at a time and never rotates; angularVelocity is kept but not
                // applied here, unlike Unity.
                for (int axis = 0; axis < 3; axis++)
                {
                    if (body.velocity[axis] == 0f) continue;
                    Vector3 move = Vector3.zero;
                    move[axis] = body.velocity[axis] * Engine.Step02;
                    Collider blocker = Blocker(body, move, all, out float reach);
                    if (blocker == null) { body.transform.position += move; continue; }
                    move[axis] = reach;
                    body.transform.position += move;
                    Vector3 v = body.velocity;
                    v[axis] = 0f;
                    body.velocity = v;
                    foreach (Collider own in body.GetComponents<Collider>().Where(c => c.Live && !c.isTrigger)) touching.Add(Pair(own, blocker));
                }
            }
            foreach (AI.NavMeshAgent agent in Object.FindObjectsOfType<AI.NavMeshAgent>()) if (agent.enabled) agent.Move(Engine.Step02);

            // Colliders of one Rigidbody are one body and never touch each other.
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i].Min, all[i].Max, all[j]) && (bodies[i] == null || bodies[i] != bodies[j]) && Meet(all[i], all[j]))
                        touching.Add(Pair(all[i], all[j]));

            foreach (var pair in contacts.ToArray())
                if (!pair.Item1.Live || !pair.Item2.Live) contacts.Remove(pair);
            foreach (var pair in touching.OrderBy(p => Array.IndexOf(all, p.Item1)))
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                // Trigger pairs fire even when neither collider has a Rigidbody; Unity sends
                // trigger messages only when at least one of the two has one.
                if (!trigger && pair.Item1.attachedRigidbody == null && pair.Item2.attachedRigidbody == null) continue;
                bool isNew = contacts.Add(pair);
                if (trigger) Tell(pair, isNew ? "OnTriggerEnter" : "OnTriggerStay");
                else if (isNew) Tell(pair, "OnCollisionEnter");
            }
            // Only trigger pairs get an exit message. Unity also sends OnCollisionExit when solid
            // pairs part, and OnCollisionStay each step while they touch.
            foreach (var pair in contacts.ToArray())
            {
                if (touching.Contains(pair)) continue;
                contacts.Remove(pair);
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Tell(pair, "OnTriggerExit");
            }
        }

        static (Collider, Collider) Pair(Collider a, Collider b) => a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        /// <summary>The message goes to the collider's object and, once, to the object of the Rigidbody it belongs to.</summary>
        static void Tell(Collider self, Collider other, string message)
        {
            if (!self.Live) return;
            object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : other;
            Rigidbody body = self.attachedRigidbody;
            Engine.SendAll(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) Engine.SendAll(body.gameObject, message, arg);
        }

        /// <summary>A solid collider outside the body's object that the move would newly overlap, or overlap deeper;
        /// reach is how far the body can go along the move before it touches that collider.</summary>
        static Collider Blocker(Rigidbody body, Vector3 move, Collider[] all, out float reach)
        {
            Collider[] own = body.GetComponents<Collider>().Where(c => c.Live && !c.isTrigger).ToArray();
            int axis = move.x != 0 ? 0 : move.y != 0 ? 1 : 2;
            reach = 0f;
            foreach (Collider other in all)
            {
                if (other.isTrigger || other.gameObject == body.gameObject) continue;
                foreach (Collider c in own)
                {
                    Vector3 min = c.Min, max = c.Max;
                    if (!Meet(c, other) || !Overlap(min + move, max + move, other)) continue;
                    if (Overlap(min, max, other) && Depth(min + move, max + move, other) <= Depth(min, max, other) + 1e-6f) continue;
                    float gap = move[axis] > 0 ? other.Min[axis] - max[axis] : other.Max[axis] - min[axis];
                    reach = gap * move[axis] > 0 ? gap : 0f;
                    return other;
                }
            }
            return null;
        }

        /// <summary>A body sunk into a solid collider below it (a collider that grew) is lifted onto it.</summary>
        static void StandOn(Rigidbody body, Collider[] all)
        {
            foreach (Collider c in body.GetComponents<Collider>().Where(c => c.Live && !c.isTrigger))
                foreach (Collider other in all)
                    if (!other.isTrigger && other.gameObject != body.gameObject && Meet(c, other) && Overlap(c.Min, c.Max, other) && c.Min.y < other.Max.y && c.transform.position.y > other.Max.y)
                        body.transform.position += new Vector3(0, other.Max.y - c.Min.y, 0);
        }

        static float Depth(Vector3 min, Vector3 max, Collider b)
        {
            float d = 0f;
            for (int i = 0; i < 3; i++) d += Math.Min(max[i], b.Max[i]) - Math.Max(min[i], b.Min[i]);
            return d;
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        /// <summary>The stand-in's navmesh is the plane y = 0.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    /// <summary>Moves its object toward the destination in x and z at its speed, keeping its height. Like the engine's,
    /// the destination is the navmesh point closest to the one set: here that point dropped onto the plane y = 0.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 target;
        bool hasPath;
        public Vector3 destination { get => hasPath ? target : transform.position; set { target = new Vector3(value.x, 0f, value.z); hasPath = true; } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        /// <summary>
        /// No acceleration, stopping distance or turning: the agent moves at full speed at once,
        /// stops exactly on the destination and keeps its rotation, unlike Unity's agent.
        /// </summary>
        internal void Move(float dt)
        {
            Vector3 p = transform.position;
            Vector3 to = new Vector3(destination.x - p.x, 0f, destination.z - p.z);
            float step = speed * dt;
            transform.position = to.magnitude <= step ? new Vector3(destination.x, p.y, destination.z) : p + to.normalized * step;
        }
    }
}
