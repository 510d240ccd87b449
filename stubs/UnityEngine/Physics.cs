// Stand-in for Unity's physics (Unity is not to be had here): no solver and no gravity. Contacts
// come from the host (Host.Touch); each physics step moves non-kinematic bodies by their velocity,
// slows them by their drag and holds joint-connected bodies at their joints. OverlapSphere and
// SphereCast compute from collider positions and box sizes (axis-aligned, rotation ignored).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
    }

    /// <summary>Mass is 1.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
                velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        /// <summary>Only the linear part: the stand-in has no solver to turn the body.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Extents => Vector3.zero;

        /// <summary>The closest point of the collider's box to a point.</summary>
        internal Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 center = transform.position, e = Extents;
            return new Vector3(Math.Clamp(point.x, center.x - e.x, center.x + e.x),
                Math.Clamp(point.y, center.y - e.y, center.y + e.y), Math.Clamp(point.z, center.z - e.z, center.z + e.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Extents => Vector3.Scale(size, transform.lossyScale) * 0.5f;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    /// <summary>What one side of a contact is told about the other side.</summary>
    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        static Collider[] Colliders() =>
            Runtime.SceneObjects().SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        /// <summary>The nearest collider of the masked layers that the swept sphere enters; one the ray
        /// starts inside is missed, as in Unity.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector3 center = c.transform.position, e = c.Extents + Vector3.one * radius;
                float enter = 0, exit = nearest;
                int axis = -1;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float offset = ray.origin[i] - center[i], direction = ray.direction[i];
                    if (Math.Abs(direction) < 1e-6f)
                    {
                        if (Math.Abs(offset) > e[i])
                            exit = -1;
                        continue;
                    }
                    float near = (-Math.Sign(direction) * e[i] - offset) / direction, far = (Math.Sign(direction) * e[i] - offset) / direction;
                    if (near > enter)
                    {
                        enter = near;
                        axis = i;
                    }
                    exit = Math.Min(exit, far);
                }
                if (axis < 0 || enter > exit)
                    continue;
                nearest = enter;
                float[] n = new float[3];
                n[axis] = -Math.Sign(ray.direction[axis]);
                hitInfo.normal = new Vector3(n[0], n[1], n[2]);
                hitInfo.point = c.ClosestPoint(ray.origin + ray.direction * enter);
                hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }

        internal static void Step()
        {
            var live = Runtime.SceneObjects().SelectMany(go => go.components).ToArray();
            foreach (var body in live.OfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * Time.deltaTime;
                body.velocity *= Math.Max(0, 1 - body.drag * Time.deltaTime);
                body.angularVelocity *= Math.Max(0, 1 - body.angularDrag * Time.deltaTime);
            }
            foreach (var joint in live.OfType<Joint>().Where(j => j.connectedBody != null))
                joint.connectedBody.transform.position = joint.transform.position;
        }

        /// <summary>Tells both sides of a contact: On{Trigger|Collision}{phase}. A trigger side is
        /// told about the other collider, a solid side gets a Collision with a contact halfway between
        /// them whose normal points from the other side to it.</summary>
        internal static void Touch(Collider a, Collider b, string phase)
        {
            if (!a.enabled || !b.enabled || !a.gameObject.InScene || !b.gameObject.InScene
                || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                return;
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object message = other;
                if (!trigger)
                {
                    Rigidbody otherBody = Attached(other), selfBody = Attached(self);
                    message = new Collision
                    {
                        gameObject = other.gameObject, transform = other.transform, rigidbody = otherBody,
                        relativeVelocity = (otherBody?.velocity ?? Vector3.zero) - (selfBody?.velocity ?? Vector3.zero),
                        contacts = new[] { new ContactPoint { point = (self.transform.position + other.transform.position) * 0.5f,
                            normal = (self.transform.position - other.transform.position).normalized } },
                    };
                }
                self.gameObject.SendMessage("On" + (trigger ? "Trigger" : "Collision") + phase, message);
            }
        }

        /// <summary>The rigidbody on the collider's object or its nearest parent with one.</summary>
        static Rigidbody Attached(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody body)
                    return body;
            return null;
        }
    }
}
