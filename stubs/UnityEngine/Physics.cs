// Stand-in for Unity's physics (not the engine): gravity, resting on static colliders with friction,
// axis-aligned trigger messages and raycasts. Only what the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Changes linearVelocity at once, even on kinematic bodies. Unity applies the force in the
        /// next physics step and ignores it on a kinematic body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: linearVelocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: linearVelocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: linearVelocity += force / mass; break;
                default: linearVelocity += force; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public virtual Bounds bounds => new Bounds(transform.position + center, Vector3.zero);

        /// <summary>The nearest rigidbody on this object or above it, or null for a static collider.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// The box ignores the transform's rotation and scale, while Unity's bounds enclose the
        /// rotated and scaled collider in world space.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    /// <summary>Upright capsule.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public override Bounds bounds => new Bounds(transform.position + center, new Vector3(radius * 2f, height, radius * 2f));
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const float Friction = 6f;
        internal static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Object.FindObjectsByType<Collider>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Where(c => c.enabled).ToList();

        /// <summary>Whether a ray enters a collider's bounds at a distance from 0 to maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            direction = direction.normalized;
            foreach (Collider collider in Colliders())
            {
                Bounds b = collider.bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool bMissed = false;
                for (int i = 0; i < 3 && !bMissed; i++)
                {
                    if (direction[i] == 0f)
                    {
                        bMissed = origin[i] < b.min[i] || origin[i] > b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
                    enter = MathF.Max(enter, MathF.Min(t1, t2));
                    exit = MathF.Min(exit, MathF.Max(t1, t2));
                }
                if (!bMissed && enter <= exit && enter >= -1e-4f && enter <= maxDistance) return true;
            }
            return false;
        }

        /// <summary>Moves bodies and agents by one frame, then sends the trigger messages, enters before exits.</summary>
        internal static void Simulate()
        {
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in Object.FindObjectsByType<Rigidbody>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Where(b => !b.isKinematic))
                Move(body, colliders);
            foreach (NavMeshAgent agent in Object.FindObjectsByType<NavMeshAgent>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
                agent.Move(Time.fixedDeltaTime);

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA || bodyB) && !ReferenceEquals(bodyA, bodyB) && a.bounds.Intersects(b.bounds))
                        now.Add((a, b));
                }
            }
            // A collider that is disabled, inactive or destroyed leaves without an exit message.
            var exits = Touching.Where(pair => !now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)).ToList();
            var enters = now.Where(pair => !Touching.Contains(pair)).ToList();
            Touching.Clear();
            Touching.UnionWith(now);
            foreach (var (a, b) in enters) Message(a, b, "OnTriggerEnter");
            foreach (var (a, b) in exits) Message(a, b, "OnTriggerExit");
        }

        static void Message(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.Components.OfType<MonoBehaviour>().ToList()) Engine.Send(behaviour, message, b);
            foreach (MonoBehaviour behaviour in b.gameObject.Components.OfType<MonoBehaviour>().ToList()) Engine.Send(behaviour, message, a);
        }

        /// <summary>Gravity, then a falling body rests on the highest static top under it and loses horizontal speed to friction.</summary>
        static void Move(Rigidbody body, List<Collider> colliders)
        {
            float dt = Time.fixedDeltaTime;
            // Gravity acts on every non-kinematic body; there is no useGravity flag as on Unity's
            // Rigidbody.
            body.linearVelocity += gravity * dt;
            Vector3 step = body.linearVelocity * dt;
            List<Bounds> own = colliders.Where(c => !c.isTrigger && ReferenceEquals(c.attachedRigidbody, body)).Select(c => c.bounds).ToList();
            if (own.Count > 0 && step.y <= 0f)
            {
                float bottom = own.Min(b => b.min.y);
                float ground = float.NegativeInfinity;
                foreach (Collider other in colliders.Where(c => !c.isTrigger && !c.attachedRigidbody))
                {
                    Bounds b = other.bounds;
                    bool bAbove = own.Any(o => o.min.x + step.x < b.max.x && b.min.x < o.max.x + step.x && o.min.z + step.z < b.max.z && b.min.z < o.max.z + step.z);
                    if (bAbove && bottom >= b.max.y - 1e-3f && bottom + step.y <= b.max.y) ground = MathF.Max(ground, b.max.y);
                }
                if (ground > float.NegativeInfinity)
                {
                    Vector3 v = body.linearVelocity;
                    float speed = MathF.Sqrt(v.x * v.x + v.z * v.z);
                    float slowed = speed > 0f ? MathF.Max(0f, speed - Friction * dt) / speed : 0f;
                    body.linearVelocity = new Vector3(v.x * slowed, 0f, v.z * slowed);
                    step = new Vector3(body.linearVelocity.x * dt, ground - bottom, body.linearVelocity.z * dt);
                }
            }
            body.transform.position += step;
        }
    }
}
