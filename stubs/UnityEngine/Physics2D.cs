// Unity engine stand-in: 2D colliders, ray picking against box colliders, Rigidbody2D and joints (stored values, no simulation).
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public class Collider : Component { public bool enabled = true, isTrigger; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        /// <summary>
        /// A zero-size box at the transform's position; the base OverlapPoint below returns false,
        /// so in this stub only BoxCollider2D can be hit or picked.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var p = transform.position; var s = transform.localScale;
                // Rotation is ignored, so a rotated box keeps its unrotated extent, unlike Unity,
                // where bounds enclose the rotated collider.
                return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
        public override bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject;
        public Collision2D(GameObject other) { gameObject = other; collider = other.GetComponent<Collider2D>(); }
        public Collision2D(Collider2D other) { collider = other; gameObject = other.gameObject; }
        public Transform transform => gameObject.transform;
        public Rigidbody2D rigidbody => gameObject.GetComponent<Rigidbody2D>();
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            // Only box colliders are tested, unlike Unity, which tests every 2D collider shape.
            foreach (var o in Engine.FindAll(typeof(BoxCollider2D), false))
            {
                var c = (BoxCollider2D)o;
                if (!c.enabled) continue;
                float z = c.transform.position.z, t;
                if (ray.direction.z == 0) { if (ray.origin.z != z) continue; t = 0; }
                else t = (z - ray.origin.z) / ray.direction.z;
                if (t < 0 || t > distance || t >= best.distance) continue;
                var p = ray.GetPoint(t);
                if (c.OverlapPoint(p)) best = new RaycastHit2D { collider = c, point = p, distance = t };
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var o in Engine.FindAll(typeof(Collider2D), false))
                if (((Collider2D)o).enabled && ((Collider2D)o).OverlapPoint(point)) return (Collider2D)o;
            return null;
        }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity, centerOfMass;
        public float angularVelocity, gravityScale = 1f, mass = 1f;
        public bool simulated = true;
        public CollisionDetectionMode2D collisionDetectionMode;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => MovePosition(value); }
        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);
        /// <summary>
        /// Changes velocity at once, and velocity never moves the body, unlike Unity, which applies
        /// forces during its next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Engine.DeltaTime);
    }

    public struct JointAngleLimits2D { public float min, max; }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits, useMotor;
        public JointAngleLimits2D limits;
    }
}
