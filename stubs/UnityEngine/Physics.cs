// Stand-in for UnityEngine's physics (Rigidbody, joints, colliders, CharacterController, Physics):
// a plain step that integrates bodies, pulls joint anchors together in a few position passes and
// turns jointed parts with the part that turns them; character controllers move at once but stop
// at box colliders; Linecast answers against colliders by layer. No other collision response, no
// triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object { }

    public class Collider : Component, ICopyState
    {
        public Collider() { Physics.colliders.Add(this); }

        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map)
        {
            var c = (Collider)target;
            c.enabled = enabled;
            c.material = material;
            CopyShape(c);
        }

        protected virtual void CopyShape(Collider target) { }
        public bool enabled { get; set; } = true;
        public PhysicMaterial material { get; set; }

        /// <summary>The world box this collider is tested as (centre, half extents, rotation).</summary>
        internal virtual void WorldBox(out Vector3 center, out Vector3 halfExtents, out Quaternion rotation)
        {
            center = transform.position;
            Vector3 s = transform.lossyScale;
            halfExtents = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            rotation = transform.rotation;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        protected override void CopyShape(Collider target) { var b = (BoxCollider)target; b.center = center; b.size = size; }

        internal override void WorldBox(out Vector3 c, out Vector3 halfExtents, out Quaternion rotation)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            halfExtents = new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
            rotation = transform.rotation;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; } = Vector3.zero;

        protected override void CopyShape(Collider target) { var c = (SphereCollider)target; c.radius = radius; c.center = center; }

        internal override void WorldBox(out Vector3 c, out Vector3 halfExtents, out Quaternion rotation)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            // A sphere is tested as an axis-aligned cube with half side r in this stub, so lines
            // and sweeps can hit its corners. Unity tests the true sphere.
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            halfExtents = new Vector3(r, r, r);
            rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// This stub gives the mesh collider no mesh, so it is tested as the unit box scaled by its
    /// transform. Unity tests the collider's mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        protected override void CopyShape(Collider target) { var c = (CharacterController)target; c.radius = radius; c.height = height; }

        /// <summary>
        /// Moves the transform at once, one axis after the other, each up to the face of an enabled
        /// BoxCollider it would enter; a box it is already inside (the ground under a foot) does not stop it.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            Vector3[] steps = { new Vector3(motion.x, 0f, 0f), new Vector3(0f, 0f, motion.z), new Vector3(0f, motion.y, 0f) };
            foreach (var step in steps)
            {
                if (step == Vector3.zero) continue;
                Vector3 from = transform.position;
                // Only the single point at transform.position is swept, and only against
                // BoxColliders. Radius and height play no part in the stop, and there are no
                // slopes or step offset. Unity sweeps the whole capsule against every collider.
                float allowed = Physics.BoxFreeDistance(from, step);
                if (allowed < step.magnitude)
                    flags |= step.y == 0f ? CollisionFlags.Sides : step.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                transform.position = from + step.normalized * allowed;
            }
            return flags;
        }

        internal override void WorldBox(out Vector3 c, out Vector3 halfExtents, out Quaternion rotation)
        {
            c = transform.position;
            halfExtents = new Vector3(radius, height * 0.5f, radius);
            rotation = Quaternion.identity;
        }
    }

    public class Rigidbody : Component, ICopyState
    {
        internal Vector3 force, acceleration, torque;

        public Rigidbody() { Physics.bodies.Add(this); }

        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: this.force += force; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocity += force / Mass; break;
                default: velocity += force; break;
            }
        }

        /// <summary>Torque with a unit inertia per unit mass.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: this.torque += torque / Mass; break;
                case ForceMode.Acceleration: this.torque += torque; break;
                case ForceMode.Impulse: angularVelocity += torque / Mass; break;
                default: angularVelocity += torque; break;
            }
        }

        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map)
        {
            var b = (Rigidbody)target;
            b.mass = mass; b.velocity = velocity; b.angularVelocity = angularVelocity; b.drag = drag; b.angularDrag = angularDrag;
            b.useGravity = useGravity; b.isKinematic = isKinematic; b.constraints = constraints; b.maxAngularVelocity = maxAngularVelocity;
        }

        internal float Mass => mass > 1e-6f ? mass : 1e-6f;

        /// <summary>Joints may move it: not kinematic and carrying no enabled CharacterController.</summary>
        internal bool Movable
        {
            get
            {
                if (isKinematic) return false;
                var cc = GetComponent<CharacterController>();
                return cc == null || !cc.enabled;
            }
        }
    }

    public class Joint : Component, ICopyState
    {
        Vector3 connected;
        bool connectedSet;
        Rigidbody body;
        /// <summary>The connected body's heading less this body's, taken at the first physics step the joint is live.</summary>
        internal float? yawOffset;

        public Joint() { Physics.joints.Add(this); }

        public Rigidbody connectedBody { get => body; set { body = value; if (autoConfigureConnectedAnchor) connectedSet = false; } }
        public Vector3 anchor { get; set; }
        /// <summary>
        /// The axis is only stored and copied. In this stub no joint limits rotation about it or
        /// away from it, whereas in Unity a hinge turns only about its axis.
        /// </summary>
        public Vector3 axis { get; set; } = Vector3.right;
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public bool enableCollision { get; set; }
        public bool enablePreprocessing { get; set; } = true;

        /// <summary>With autoConfigureConnectedAnchor, computed from the pose the first time it is needed, as Unity does when the joint is set up.</summary>
        public Vector3 connectedAnchor
        {
            get { if (!connectedSet && autoConfigureConnectedAnchor) AutoConfigure(); return connected; }
            set { connected = value; connectedSet = true; }
        }

        void ICopyState.CopyStateTo(Component target, Dictionary<Object, Object> map)
        {
            var j = (Joint)target;
            j.body = body != null && map.TryGetValue(body, out var mapped) ? (Rigidbody)mapped : body;
            j.anchor = anchor; j.axis = axis; j.autoConfigureConnectedAnchor = autoConfigureConnectedAnchor;
            j.enableCollision = enableCollision; j.enablePreprocessing = enablePreprocessing;
            j.connected = connected; j.connectedSet = connectedSet; j.yawOffset = yawOffset;
            CopyDrives(j);
        }

        protected virtual void CopyDrives(Joint target) { }

        void AutoConfigure()
        {
            if (gameObject == null) return;
            Vector3 world = transform.TransformPoint(anchor);
            connected = body != null ? body.transform.InverseTransformPoint(world) : world;
            connectedSet = true;
        }
    }

    public class HingeJoint : Joint
    {
        /// <summary>
        /// The spring and useSpring are only stored and copied; the step never applies a spring
        /// force. A Unity hinge drives toward the spring's target position.
        /// </summary>
        public JointSpring spring { get; set; }
        public bool useSpring { get; set; }

        protected override void CopyDrives(Joint target) { var h = (HingeJoint)target; h.spring = spring; h.useSpring = useSpring; }
    }

    public class ConfigurableJoint : Joint
    {
        /// <summary>
        /// The motions, drives and secondaryAxis are only stored and copied. Solve treats this
        /// joint like any other, as a point link plus the shared heading, so no limits are locked
        /// and no drives push. Unity applies all of them.
        /// </summary>
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public JointDrive angularXDrive { get; set; }
        public JointDrive xDrive { get; set; }
        public JointDrive yDrive { get; set; }
        public JointDrive zDrive { get; set; }
        public Vector3 secondaryAxis { get; set; } = Vector3.up;

        protected override void CopyDrives(Joint target)
        {
            var c = (ConfigurableJoint)target;
            c.angularXMotion = angularXMotion; c.angularYMotion = angularYMotion; c.angularZMotion = angularZMotion;
            c.angularXDrive = angularXDrive; c.xDrive = xDrive; c.yDrive = yDrive; c.zDrive = zDrive; c.secondaryAxis = secondaryAxis;
        }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Joint> joints = new List<Joint>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Position passes per step for the joints.</summary>
        public static int jointPasses = 4;

        internal static void ResetAll()
        {
            colliders.Clear(); bodies.Clear(); joints.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;

        /// <summary>One fixed step: integrate bodies, pull joints together, then turn jointed parts with the bodies that torque turned.</summary>
        public static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            joints.RemoveAll(j => j.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var j in joints)
            {
                if (j.yawOffset != null || !Live(j) || j.connectedBody == null) continue;
                var own = j.GetComponent<Rigidbody>();
                if (own != null && Heading(own, out float ownYaw) && Heading(j.connectedBody, out float connectedYaw))
                    j.yawOffset = Turn(ownYaw, connectedYaw);
            }
            var turned = new List<Rigidbody>();
            foreach (var b in bodies.ToArray())
            {
                if (!Live(b)) continue;
                if (b.isKinematic) { b.force = b.acceleration = b.torque = Vector3.zero; continue; }
                if (b.torque != Vector3.zero) turned.Add(b);
                Integrate(b, dt);
            }
            for (int pass = 0; pass < jointPasses; pass++)
                foreach (var j in joints.ToArray())
                    if (Live(j)) Solve(j, dt);
            TurnJointedParts(turned);
        }

        /// <summary>
        /// A joint keeps the heading (the turn about the vertical) between its two parts: starting
        /// from the bodies that torque turned this step, each part reached through a joint takes the
        /// heading of the part it is reached from, so a foot faces the way its character's pelvis faces.
        /// A kinematic part is not turned.
        /// </summary>
        static void TurnJointedParts(List<Rigidbody> turned)
        {
            var byBody = new Dictionary<Rigidbody, List<Joint>>();
            foreach (var j in joints)
            {
                var own = j.GetComponent<Rigidbody>();
                if (!Live(j) || own == null || j.connectedBody == null || !Live(j.connectedBody)) continue;
                foreach (var b in new[] { own, j.connectedBody })
                {
                    if (!byBody.TryGetValue(b, out var list)) byBody[b] = list = new List<Joint>();
                    list.Add(j);
                }
            }
            var reached = new HashSet<Rigidbody>(turned);
            var queue = new Queue<Rigidbody>(turned);
            while (queue.Count > 0)
            {
                var from = queue.Dequeue();
                if (!byBody.TryGetValue(from, out var attached)) continue;
                foreach (var j in attached)
                {
                    var own = j.GetComponent<Rigidbody>();
                    var other = own == from ? j.connectedBody : own;
                    if (!reached.Add(other)) continue;
                    if (j.yawOffset != null && !other.isKinematic && Heading(own, out float ownYaw) && Heading(j.connectedBody, out float connectedYaw))
                    {
                        float target = other == own ? connectedYaw - j.yawOffset.Value : ownYaw + j.yawOffset.Value;
                        float current = other == own ? ownYaw : connectedYaw;
                        other.transform.rotation = Quaternion.AngleAxis(Turn(current, target), Vector3.up) * other.transform.rotation;
                    }
                    queue.Enqueue(other);
                }
            }
        }

        /// <summary>The shortest turn in degrees from one heading to another.</summary>
        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>The body's heading in degrees about the vertical; false while its forward points nearly straight up or down.</summary>
        static bool Heading(Rigidbody b, out float yaw)
        {
            Vector3 f = b.transform.forward;
            yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
            return f.x * f.x + f.z * f.z > 0.01f;
        }

        /// <summary>How far a point may go along a step before it enters an enabled BoxCollider that it is not already inside.</summary>
        internal static float BoxFreeDistance(Vector3 from, Vector3 step)
        {
            float length = step.magnitude, allowed = length;
            foreach (var c in colliders)
            {
                if (!(c is BoxCollider) || !c.enabled || !Live(c)) continue;
                c.WorldBox(out var center, out var half, out var rot);
                var inv = Quaternion.Inverse(rot);
                Vector3 o = inv * (from - center);
                if (Mathf.Abs(o.x) <= half.x && Mathf.Abs(o.y) <= half.y && Mathf.Abs(o.z) <= half.z) continue;
                if (SegmentBox(o, inv * step, half, out float t, out _))
                    allowed = Mathf.Min(allowed, Mathf.Max(0f, t * length - 0.001f));
            }
            return allowed;
        }

        static void Integrate(Rigidbody b, float dt)
        {
            Vector3 v = b.velocity + (b.force / b.Mass + b.acceleration) * dt;
            if (b.useGravity) v += gravity * dt;
            v *= Mathf.Clamp01(1f - b.drag * dt);
            Vector3 w = b.angularVelocity + b.torque * dt;
            w *= Mathf.Clamp01(1f - b.angularDrag * dt);
            if (w.magnitude > b.maxAngularVelocity) w = w.normalized * b.maxAngularVelocity;
            var c = b.constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            b.velocity = v;
            b.angularVelocity = w;
            b.force = b.acceleration = b.torque = Vector3.zero;
            b.transform.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 1e-6f) b.transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * b.transform.rotation;
        }

        static void Solve(Joint j, float dt)
        {
            var a = j.GetComponent<Rigidbody>();
            var other = j.connectedBody;
            if (other is object && other.destroyed) return;
            Vector3 pa = j.transform.TransformPoint(j.anchor);
            Vector3 pb = other != null ? other.transform.TransformPoint(j.connectedAnchor) : j.connectedAnchor;
            Vector3 delta = pb - pa;
            if (delta.sqrMagnitude < 1e-12f) return;
            float wa = a != null && a.Movable ? 1f / a.Mass : 0f;
            float wb = other != null && other.Movable && Live(other) ? 1f / other.Mass : 0f;
            float sum = wa + wb;
            if (sum <= 0f) return;
            if (wa > 0f) Shift(a, delta * (wa / sum), dt);
            if (wb > 0f) Shift(other, delta * (-wb / sum), dt);
        }

        static void Shift(Rigidbody b, Vector3 correction, float dt)
        {
            // The correction moves the body on every axis, including one frozen by its
            // constraints, because only Integrate honours them. In Unity, frozen axes stay put
            // under joints too.
            b.transform.position += correction;
            b.velocity += correction / (dt * jointPasses);
        }

        /// <summary>The nearest enabled collider on a layer in the mask that the line from start to end crosses; a zero-length line hits nothing.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = end - start;
            float length = dir.magnitude;
            if (length < 1e-6f) return false;
            float best = float.MaxValue;
            bool hit = false;
            foreach (var c in colliders)
            {
                if (!c.enabled || !Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.WorldBox(out var center, out var half, out var rot);
                var inv = Quaternion.Inverse(rot);
                Vector3 o = inv * (start - center), d = inv * dir;
                // A line that starts inside a collider hits it at t = 0 here, with the normal
                // pointing back along the line. Unity's Linecast reports no hit for a collider the
                // line begins inside.
                if (!SegmentBox(o, d, half, out float t, out Vector3 localNormal) || t >= best) continue;
                best = t;
                hit = true;
                hitInfo = new RaycastHit { point = start + dir * t, normal = rot * localNormal, collider = c };
            }
            return hit;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);

        static bool SegmentBox(Vector3 o, Vector3 d, Vector3 half, out float tHit, out Vector3 normal)
        {
            float tMin = 0f, tMax = 1f;
            normal = Vector3.zero;
            tHit = 0f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = new Vector3(i == 0 ? sign : 0f, i == 1 ? sign : 0f, i == 2 ? sign : 0f);
                }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (normal == Vector3.zero) normal = -d.normalized;
            tHit = tMin;
            return true;
        }
    }
}
