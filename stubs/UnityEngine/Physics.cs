// Stands in for Unity's physics: unrotated boxes, rigidbodies moved by their velocity and slowed by
// drag, trigger and collision messages on a new overlap, and raycasts. No gravity, no response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float drag;
        /// <summary>
        /// Step moves the body whatever this holds, so FreezeAll freezes nothing here, unlike
        /// Unity, where it stops all physics movement and rotation.
        /// </summary>
        public RigidbodyConstraints constraints;

        /// <summary>
        /// The position is ignored, so an off-center force adds no spin, unlike Unity, where it
        /// also adds torque.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            velocity = velocity + force / mass * Time.deltaTime;
        }

        public void AddTorque(Vector3 torque)
        {
            angularVelocity = angularVelocity + torque / mass * Time.deltaTime;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Colliders()
        {
            var found = new List<BoxCollider>();
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider box = go.activeInHierarchy ? go.GetComponent<BoxCollider>() : null;
                if (box != null)
                {
                    found.Add(box);
                }
            }
            return found;
        }

        internal static void Step(float deltaTime)
        {
            List<BoxCollider> boxes = Colliders();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (body == null)
                {
                    continue;
                }
                go.transform.position = go.transform.position + body.velocity * deltaTime;
                Vector3 spin = body.angularVelocity * (deltaTime * 57.29578f);
                go.transform.rotation = Quaternion.Euler(spin.x, spin.y, spin.z) * go.transform.rotation;
                float slow = Mathf.Clamp01(1 - body.drag * deltaTime);
                body.velocity = body.velocity.magnitude * slow < 0.1f ? Vector3.zero : body.velocity * slow;
                body.angularVelocity = body.angularVelocity * slow;
            }
            // Only box colliders take part, and only OnTriggerEnter and OnCollisionEnter are sent.
            // Unity also handles other collider shapes and sends Stay and Exit messages.
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in boxes.FindAll(box => box.attachedRigidbody != null))
            {
                foreach (BoxCollider b in boxes)
                {
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    if (a.gameObject == b.gameObject || !Overlap(a, b) || !now.Add(pair) || touching.Contains(pair))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Engine.SendMessage(a.gameObject, "OnCollisionEnter", Hit(a, b));
                        Engine.SendMessage(b.gameObject, "OnCollisionEnter", Hit(b, a));
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static Collision Hit(BoxCollider self, BoxCollider other)
        {
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            Vector3 low = new Vector3(Math.Max(self.min.x, other.min.x), Math.Max(self.min.y, other.min.y), Math.Max(self.min.z, other.min.z));
            Vector3 high = new Vector3(Math.Min(self.max.x, other.max.x), Math.Min(self.max.y, other.max.y), Math.Min(self.max.z, other.max.z));
            return new Collision
            {
                gameObject = other.gameObject,
                transform = other.transform,
                rigidbody = theirs,
                relativeVelocity = (mine == null ? Vector3.zero : mine.velocity) - (theirs == null ? Vector3.zero : theirs.velocity),
                contacts = new[] { new ContactPoint { point = (low + high) / 2 } }
            };
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (BoxCollider box in Colliders())
            {
                // Trigger boxes are skipped, where Unity's raycasts hit triggers under the default
                // query setting.
                if (!box.isTrigger && Enter(origin, direction, box.min, box.max, out float distance) && distance <= hit.distance)
                {
                    hit = new RaycastHit { point = origin + direction * distance, distance = distance, collider = box };
                }
            }
            return hit.collider != null;
        }

        static bool Enter(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] > lo[i] && o[i] < hi[i];
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return !inside && near <= far;
        }
    }
}
