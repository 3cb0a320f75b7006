// Stand-in for UnityEngine's physics (Rigidbody, joints, colliders, CharacterController, Physics):
// a plain step that integrates bodies, pulls joint anchors together in a few position passes,
// moves character controllers at once, and answers Linecast against colliders by layer.
// No collision response, no triggers.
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
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            halfExtents = new Vector3(r, r, r);
            rotation = Quaternion.identity;
        }
    }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        protected override void CopyShape(Collider target) { var c = (CharacterController)target; c.radius = radius; c.height = height; }

        /// <summary>Moves the transform at once; nothing stops it.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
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

        public Joint() { Physics.joints.Add(this); }

        public Rigidbody connectedBody { get => body; set { body = value; if (autoConfigureConnectedAnchor) connectedSet = false; } }
        public Vector3 anchor { get; set; }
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
            j.connected = connected; j.connectedSet = connectedSet;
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
        public JointSpring spring { get; set; }
        public bool useSpring { get; set; }

        protected override void CopyDrives(Joint target) { var h = (HingeJoint)target; h.spring = spring; h.useSpring = useSpring; }
    }

    public class ConfigurableJoint : Joint
    {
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

        /// <summary>One fixed step: integrate bodies, then pull joints together.</summary>
        public static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            joints.RemoveAll(j => j.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var b in bodies.ToArray())
            {
                if (!Live(b)) continue;
                if (b.isKinematic) { b.force = b.acceleration = b.torque = Vector3.zero; continue; }
                Integrate(b, dt);
            }
            for (int pass = 0; pass < jointPasses; pass++)
                foreach (var j in joints.ToArray())
                    if (Live(j)) Solve(j, dt);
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
