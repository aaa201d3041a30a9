// Stand-in for Unity (UnityEngine): 2D physics and the 3D Collider as value holders (no simulation, no contacts raised); Physics2D overlap queries test the colliders' bounds, raycasts hit nothing.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class PhysicsMaterial2D : Object { public float friction { get; set; } = 0.4f; public float bounciness { get; set; } }

    /// <summary>
    /// No simulation runs here, so velocity, gravity and drag never move the body, unlike Unity,
    /// where each physics step integrates them into the position.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        RigidbodyType2D m_Type;
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyType2D bodyType { get => m_Type; set => m_Type = value; }
        public bool isKinematic { get => m_Type == RigidbodyType2D.Kinematic; set => m_Type = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public bool useFullKinematicContacts { get; set; }
        public bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
        bool m_Sleep;
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        /// <summary>
        /// Velocity changes as soon as this is called, unlike Unity, which gathers the force and
        /// applies it during the next physics step.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode) { if (m_Type != RigidbodyType2D.Dynamic || mass <= 0) return; velocity += mode == ForceMode2D.Impulse ? f / mass : f / mass * Time.fixedDeltaTime; m_Sleep = false; }
        public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * (Vector3)f, mode);
        /// <summary>
        /// The position is ignored, so no torque results, unlike Unity, which adds torque from the
        /// offset between the position and the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 f, Vector2 p, ForceMode2D mode = ForceMode2D.Force) => AddForce(f, mode);
        /// <summary>
        /// Divides by mass rather than by rotational inertia, which is what Unity uses to turn
        /// torque into angular velocity.
        /// </summary>
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force) { if (m_Type == RigidbodyType2D.Dynamic && mass > 0) angularVelocity += mode == ForceMode2D.Impulse ? t / mass : t / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Sets the position at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float a) => rotation = a;
        public void MoveRotation(Quaternion q) => transform.rotation = q;
        public void Sleep() => m_Sleep = true;
        public void WakeUp() => m_Sleep = false;
        public bool IsSleeping() => m_Sleep;
        public bool IsAwake() => !m_Sleep;
        /// <summary>
        /// Always false, since this stub tracks no contacts.
        /// </summary>
        public bool IsTouching(Collider2D c) => false;
        public bool IsTouchingLayers(int mask = -1) => false;
        /// <summary>
        /// Subtracts the position only and ignores rotation, unlike Unity, which converts the point
        /// fully into the body's local space.
        /// </summary>
        public Vector2 GetPoint(Vector2 worldPoint) => worldPoint - position;
    }

    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> s_All = new List<Collider2D>();
        public Collider2D() { s_All.Add(this); }
        internal static IEnumerable<Collider2D> Live() { s_All.RemoveAll(c => !c); return s_All.Where(c => c.isActiveAndEnabled).ToList(); }
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public bool usedByComposite { get; set; }
        public float density { get; set; } = 1f;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public float friction => sharedMaterial != null ? sharedMaterial.friction : 0.4f;
        public float bounciness => sharedMaterial != null ? sharedMaterial.bounciness : 0f;
        protected Vector2 Center => (Vector2)transform.position + Vector2.Scale(offset, transform.lossyScale);
        internal virtual Vector2 Size => Vector2.zero;
        public Bounds bounds { get { var s = Size; var l = transform.lossyScale; return new Bounds(Center, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0)); } }
        /// <summary>
        /// Tests the collider's axis-aligned bounds rather than its real shape, so a rotated box or
        /// a polygon counts as its bounding rectangle. Unity tests the actual shape.
        /// </summary>
        internal virtual bool Overlaps(Vector2 c, float r)
        {
            var b = bounds; float dx = Math.Max(b.min.x - c.x, Math.Max(0, c.x - b.max.x)), dy = Math.Max(b.min.y - c.y, Math.Max(0, c.y - b.max.y));
            return dx * dx + dy * dy <= r * r;
        }
        public bool OverlapPoint(Vector2 p) => Overlaps(p, 0);
        public Vector2 ClosestPoint(Vector2 p) { var b = bounds; return new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y)); }
        public bool IsTouching(Collider2D other) => other != null && bounds.Intersects(other.bounds) && other != this;
        public bool IsTouchingLayers(int mask = -1) => Live().Any(c => c != this && (mask & (1 << c.gameObject.layer)) != 0 && bounds.Intersects(c.bounds));
        /// <summary>
        /// The filter is ignored, and any live collider whose bounds intersect is reported, unlike
        /// Unity, which applies the filter's layer mask and trigger settings.
        /// </summary>
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results) { int n = 0; foreach (var c in Live()) if (c != this && n < results.Length && bounds.Intersects(c.bounds)) results[n++] = c; return n; }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }
        internal override Vector2 Size => size + Vector2.one * (2 * edgeRadius);
    }
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        float R { get { var l = transform.lossyScale; return radius * Math.Max(Math.Abs(l.x), Math.Abs(l.y)); } }
        internal override Vector2 Size => Vector2.one * (2 * radius);
        internal override bool Overlaps(Vector2 c, float r) => (c - Center).magnitude <= R + r;
    }
    public sealed class CapsuleCollider2D : Collider2D { public Vector2 size { get; set; } = new Vector2(0.5f, 1f); internal override Vector2 Size => size; }
    public sealed class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> m_Paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public Vector2[] points { get => m_Paths[0]; set => m_Paths[0] = value ?? new Vector2[0]; }
        public int pathCount { get => m_Paths.Count; set { while (m_Paths.Count > Math.Max(1, value)) m_Paths.RemoveAt(m_Paths.Count - 1); while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); } }
        public Vector2[] GetPath(int i) => m_Paths[i];
        public void SetPath(int i, Vector2[] p) => m_Paths[i] = p;
        internal override Vector2 Size { get { var a = m_Paths.SelectMany(p => p).ToList(); if (a.Count == 0) return Vector2.zero; return new Vector2(a.Max(p => p.x) - a.Min(p => p.x), a.Max(p => p.y) - a.Min(p => p.y)); } }
    }
    public sealed class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius { get; set; }
        public int pointCount => points.Length;
        internal override Vector2 Size { get { if (points.Length == 0) return Vector2.zero; return new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y)); } }
    }

    public class Effector2D : Behaviour { public bool useColliderMask { get; set; } = true; public int colliderMask { get; set; } = -1; }
    public sealed class PlatformEffector2D : Effector2D
    {
        public bool useOneWay { get; set; } = true;
        public bool useOneWayGrouping { get; set; }
        public bool useSideFriction { get; set; }
        public bool useSideBounce { get; set; }
        public float surfaceArc { get; set; } = 180f;
        public float sideArc { get; set; } = 1f;
        public float rotationalOffset { get; set; }
    }

    public struct ContactFilter2D { public bool useTriggers, useLayerMask; public LayerMask layerMask; public ContactFilter2D NoFilter() => new ContactFilter2D { useTriggers = true }; public void SetLayerMask(LayerMask m) { layerMask = m; useLayerMask = true; } }
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector2 relativeVelocity { get; internal set; }
    }
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector2 relativeVelocity { get; internal set; }
        public bool enabled { get; set; } = true;
        public ContactPoint2D[] contacts => m_Contacts;
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int i) => m_Contacts[i];
        public int GetContacts(ContactPoint2D[] a) { int n = Math.Min(a.Length, m_Contacts.Length); Array.Copy(m_Contacts, a, n); return n; }
    }
    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        static IEnumerable<Collider2D> Query(int mask, Vector2 c, float r) => Collider2D.Live().Where(x => (mask & (1 << x.gameObject.layer)) != 0 && (queriesHitTriggers || !x.isTrigger) && x.Overlaps(c, r));
        public static Collider2D OverlapPoint(Vector2 p, int layerMask = DefaultRaycastLayers) => Query(layerMask, p, 0).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 p, int layerMask = DefaultRaycastLayers) => Query(layerMask, p, 0).ToArray();
        public static Collider2D OverlapCircle(Vector2 p, float r, int layerMask = DefaultRaycastLayers) => Query(layerMask, p, r).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 p, float r, int layerMask = DefaultRaycastLayers) => Query(layerMask, p, r).ToArray();
        public static int OverlapCircleNonAlloc(Vector2 p, float r, Collider2D[] results, int layerMask = DefaultRaycastLayers) { int n = 0; foreach (var c in Query(layerMask, p, r)) { if (n >= results.Length) break; results[n++] = c; } return n; }
        public static Collider2D OverlapBox(Vector2 p, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) => OverlapBoxAll(p, size, angle, layerMask).FirstOrDefault();
        /// <summary>
        /// The angle is ignored and queriesHitTriggers is not checked, unlike Unity, which tests a
        /// rotated box and skips triggers when queriesHitTriggers is off.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 p, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { var b = new Bounds(p, size); return Collider2D.Live().Where(x => (layerMask & (1 << x.gameObject.layer)) != 0 && b.Intersects(x.bounds)).ToArray(); }
        public static Collider2D OverlapArea(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers) => OverlapBox((a + b) / 2, Vector2.Max(a, b) - Vector2.Min(a, b), 0, layerMask);
        /// <summary>
        /// Every raycast, linecast and shape cast here returns no hit, unlike Unity, which tests
        /// the colliders in the scene.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth = float.PositiveInfinity) => default;
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => 0;
        public static RaycastHit2D Linecast(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D[] LinecastAll(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static RaycastHit2D CircleCast(Vector2 o, float r, Vector2 d, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D BoxCast(Vector2 o, Vector2 s, float a, Vector2 d, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
        /// <summary>
        /// Always false, even after IgnoreLayerCollision has been called, unlike Unity, which
        /// returns the value that was set.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int a, int b) => false;
        public static void SyncTransforms() { }
        /// <summary>
        /// Returns true without stepping anything, unlike Unity, which advances the simulation by
        /// the given step.
        /// </summary>
        public static bool Simulate(float step) => true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// A zero-size box at the transform, unlike Unity, which returns the world bounds of the
        /// collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The centre is added without scale or rotation, and the box is not rotated, unlike Unity,
        /// which transforms the whole box to world space.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale));
    }
}
