// Stand-in for Unity's physics, animation and navigation (UnityEngine, UnityEngine.AI): plain boxes,
// no physics engine. Colliders are axis-aligned boxes; bodies move by their velocity; triggers report
// enter and exit; a character controller stands on what is below it and reports what it touches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        internal HashSet<Collider> triggersInside = new HashSet<Collider>();

        internal abstract Vector3 Extents { get; }
        internal virtual Vector3 Center => transform.position;
        internal Vector3 Min => Center - Extents;
        internal Vector3 Max => Center + Extents;

        internal Vector3 ClosestPoint(Vector3 p) => new Vector3(Mathf.Clamp(p.x, Min.x, Max.x), Mathf.Clamp(p.y, Min.y, Max.y), Mathf.Clamp(p.z, Min.z, Max.z));

        internal bool Overlaps(Collider other, float margin = 0) =>
            Min.x <= other.Max.x + margin && Max.x >= other.Min.x - margin &&
            Min.y <= other.Max.y + margin && Max.y >= other.Min.y - margin &&
            Min.z <= other.Max.z + margin && Max.z >= other.Min.z - margin;

        internal bool Usable => enabled && gameObject.Live && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        internal override Vector3 Extents => Vector3.Scale(size, transform.lossyScale) / 2;
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            var scale = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
            var step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
            velocity += force * scale * step;
        }

        /// <summary>
        /// The position argument is ignored here, so no torque results, unlike Unity, which also
        /// spins the body when the force acts away from its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector3 point { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        float fallSpeed;

        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Extents => new Vector3(radius, height / 2, radius);

        /// <summary>
        /// Move returns nothing here, unlike Unity, which returns CollisionFlags. It also only
        /// lifts the controller onto a surface it comes down on, whereas Unity also blocks sideways
        /// motion at walls and slides along them.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var before = transform.position;
            var bottomBefore = Min.y;
            transform.position += motion;
            isGrounded = false;
            var hits = new List<Collider>();
            foreach (var other in Physics.AllColliders().Where(c => !c.isTrigger && c.gameObject != gameObject && Overlaps(c, 0.001f)))
            {
                if (motion.y <= 0 && bottomBefore >= other.Max.y - 0.01f)
                {
                    transform.position += new Vector3(0, other.Max.y - Min.y, 0);
                    isGrounded = true;
                }
                hits.Add(other);
            }
            if (Time.deltaTime > 0) velocity = (transform.position - before) / Time.deltaTime;
            foreach (var other in hits)
                foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Host.Send(b, "OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = other, point = other.ClosestPoint(transform.position), moveDirection = motion.normalized });
        }

        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed - 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public static class Physics
    {
        public static bool autoSimulation { get; set; } = true;

        internal static IEnumerable<Collider> AllColliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.Usable);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            AllColliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 &&
                                      Vector3.Distance(position, c.ClosestPoint(position)) <= radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = ~0) =>
            OverlapSphere(position, radius, layerMask).Length > 0;

        /// <summary>One physics step: bodies move by their velocity, then triggers report enter and exit.</summary>
        internal static void Simulate(float step)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.transform.position += body.velocity * step;

            var colliders = AllColliders().ToList();
            var movers = colliders.Where(c => c is CharacterController || c.attachedRigidbody != null);
            foreach (var mover in movers)
            {
                var now = new HashSet<Collider>(colliders.Where(t => t.isTrigger && t != mover && t.gameObject != mover.gameObject && mover.Overlaps(t)));
                foreach (var entered in now.Except(mover.triggersInside).ToList()) Notify(mover, entered, "OnTriggerEnter");
                foreach (var left in mover.triggersInside.Except(now).ToList()) Notify(mover, left, "OnTriggerExit");
                mover.triggersInside = now;
            }
        }

        static void Notify(Collider mover, Collider trigger, string message)
        {
            foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(b, message, mover);
            foreach (var b in mover.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(b, message, trigger);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed { get; set; } = 1;

        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>Moves toward the value by the share of the damp time that deltaTime covers.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            floats[name] = dampTime <= 0 ? value : current + (value - current) * Mathf.Min(1, deltaTime / dampTime);
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => bools[name] = true;

        private void LateUpdate()
        {
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(b, "OnAnimatorMove");
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward its destination at its speed; no navigation mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? simulated;
        Vector3 target;
        bool hasPath;

        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        /// <summary>
        /// Always false in this stub, unlike Unity, where it stays true while the path to a newly
        /// set destination is still being computed.
        /// </summary>
        public bool pathPending => false;

        public Vector3 nextPosition => simulated ?? transform.position;

        public Vector3 destination
        {
            get => hasPath ? target : nextPosition;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(nextPosition, target) : 0;

        private void Update()
        {
            if (!hasPath || isStopped) return;
            simulated = Vector3.MoveTowards(nextPosition, target, speed * Time.deltaTime);
            if (updatePosition) transform.position = simulated.Value;
        }
    }
}
