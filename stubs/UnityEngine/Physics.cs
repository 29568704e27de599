// Stand-in for the engine's (Unity) physics: bodies move by their velocity (no gravity, no contact
// response); overlapping colliders raise trigger enter/exit and collision enter; ray, sphere and
// capsule queries test the colliders' world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { m_Name = name; }
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        bool sleeping;

        /// <summary>Setting a velocity wakes the body.</summary>
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; if (value != Vector3.zero) sleeping = false; }
        }

        public void Sleep() { sleeping = true; m_Velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            angularVelocity += Change(torque, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }

        /// <summary>Pushes away from the point, weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            Vector3 dir = transform.position - position + Vector3.up * upwardsModifier;
            // A radius of zero gives no force here, or NaN when the body sits on the point. Unity
            // instead applies the full force at any distance when the radius is zero.
            float falloff = 1f - Mathf.Clamp01((transform.position - position).magnitude / radius);
            AddForce(dir.normalized * force * falloff, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        /// <summary>
        /// Bodies only move by their velocity here. useGravity and contact response are ignored,
        /// whereas Unity applies gravity to non-kinematic bodies that have useGravity set and
        /// pushes touching colliders apart.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping) return;
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 1E-8f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world bounds; a plain collider covers its object's scale around its position.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            Bounds b = bounds;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
            hitInfo.point = ray.GetPoint(d);
            hitInfo.distance = d;
            // The normal is the reversed ray direction, not the surface normal that Unity reports.
            hitInfo.normal = -ray.direction;
            hitInfo.collider = this;
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The axis-aligned box around the rotated, scaled box.</summary>
        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int mask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy || (1 << go.layer & mask) == 0) continue;
                foreach (Component c in go.m_Components)
                    if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
            }
            return list;
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is Rigidbody) ((Rigidbody)c).Integrate(dt);

            List<Collider> all = Colliders(AllLayers);
            Bounds[] bounds = new Bounds[all.Count];
            Rigidbody[] bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++) { bounds[i] = all[i].bounds; bodies[i] = all[i].attachedRigidbody; }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, bool)> entered = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (bodies[i] == null && bodies[j] == null || bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    var pair = (all[i], all[j]);
                    now.Add(pair);
                    // Only enter events are raised, and exits only for trigger pairs. Unity also
                    // sends OnTriggerStay, OnCollisionStay and OnCollisionExit. It also raises
                    // collision messages only when a non-kinematic body takes part, which is not
                    // checked here.
                    if (!contacts.Contains(pair)) entered.Add((all[i], all[j], all[i].isTrigger || all[j].isTrigger));
                }
            List<(Collider, Collider)> left = new List<(Collider, Collider)>();
            foreach (var pair in contacts)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && (pair.Item1.isTrigger || pair.Item2.isTrigger)) left.Add(pair);
            contacts = now;

            foreach (var e in entered)
            {
                if (e.Item3)
                {
                    Notify(e.Item1, "OnTriggerEnter", e.Item2);
                    Notify(e.Item2, "OnTriggerEnter", e.Item1);
                }
                else
                {
                    Notify(e.Item1, "OnCollisionEnter", MakeCollision(e.Item1, e.Item2));
                    Notify(e.Item2, "OnCollisionEnter", MakeCollision(e.Item2, e.Item1));
                }
            }
            foreach (var pair in left)
            {
                Notify(pair.Item1, "OnTriggerExit", pair.Item2);
                Notify(pair.Item2, "OnTriggerExit", pair.Item1);
            }
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody a = self.attachedRigidbody, b = other.attachedRigidbody;
            Vector3 va = a != null ? a.velocity : Vector3.zero, vb = b != null ? b.velocity : Vector3.zero;
            Vector3 point = other.ClosestPointOnBounds(self.bounds.center);
            return new Collision
            {
                collider = other,
                relativeVelocity = vb - va,
                contacts = new[] { new ContactPoint { point = point, normal = (self.bounds.center - point).normalized } }
            };
        }

        static void Notify(Collider target, string message, object arg)
        {
            if (!target || !target.gameObject.activeInHierarchy) return;
            Engine.SendToObject(target.gameObject, message, arg);
            Rigidbody body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest collider whose bounds the ray enters within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            // This tests the colliders' bounds, so a rotated or round collider can be returned
            // where Unity, which tests the real shape, would leave it out.
            return Colliders(layerMask).FindAll(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>Sweeps the capsule by casting from its two ends and middle against bounds grown by the radius.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                foreach (Vector3 start in new[] { point1, point2, (point1 + point2) * 0.5f })
                {
                    float d;
                    if (b.IntersectRay(new Ray(start, direction), out d) && d <= maxDistance && (!found || d < hitInfo.distance))
                    {
                        // The normal is minus the direction, not the surface normal Unity gives.
                        hitInfo = new RaycastHit { point = start + direction.normalized * d, distance = d, normal = -direction.normalized, collider = c };
                        found = true;
                    }
                }
            }
            return found;
        }
    }
}
