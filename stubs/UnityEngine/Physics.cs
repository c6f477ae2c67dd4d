// A plain stand-in for the Unity engine's 2D physics (not the engine itself): Dynamic bodies fall
// by gravity and solid colliders with no body of their own (floors, walls, shelves) stop them, with
// simple floor friction; bodies do not push each other. Colliders are boxes by their bounds, and
// their overlaps send the trigger and collision messages that src/ relies on. It also picks the
// collider under the mouse for OnMouseDown, OnMouseDrag and OnMouseUp, and holds the camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        internal Vector2 velocity;
        // Set when a script gives the body a velocity; a body on the ground that keeps its old
        // velocity loses it to friction.
        internal bool velocitySet, grounded;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public RigidbodyType2D bodyType;
        public PhysicsMaterial2D sharedMaterial;

        public Vector2 linearVelocity
        {
            get => velocity;
            set
            {
                velocity = value;
                velocitySet = true;
            }
        }

        public float linearVelocityY { get => velocity.y; set => linearVelocity = new Vector2(velocity.x, value); }

        public bool IsTouchingLayers(int layerMask) => Physics2D.Touching(this, layerMask);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float scale = (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime) / mass;
            linearVelocity = new Vector2(linearVelocity.x + force.x * scale, linearVelocity.y + force.y * scale);
        }

        public void AddTorque(float torque, ForceMode2D mode) => angularVelocity += torque * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime) / mass;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size => new Vector2(0, 0);

        /// <summary>
        /// This box ignores the transform's rotation and has zero depth, while Unity's bounds
        /// enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(scale, offset);
                return new Bounds(center, new Vector3(Math.Abs(Size.x * scale.x), Math.Abs(Size.y * scale.y), 0));
            }
        }

        /// <summary>The body on this object or on the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    /// <summary>Stands as the box of its points, given here as a size.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        private const float Gravity = -9.81f;
        // Resting bodies keep this much overlap with what holds them, so that they still touch it.
        private const float Slop = 0.005f;
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static GameObject mouseTarget;

        private static IEnumerable<T> Active<T>() where T : Component
        {
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                if (obj.activeInHierarchy)
                {
                    foreach (T component in obj.components.OfType<T>().ToArray())
                    {
                        if (!(component is Behaviour behaviour) || behaviour.enabled)
                        {
                            yield return component;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The angle is ignored in this stub, while Unity turns the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Bounds box = new Bounds(point, size);
            return Active<Collider2D>().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(box));
        }

        /// <summary>Colliders of the body against colliders on the mask's layers.</summary>
        internal static bool Touching(Rigidbody2D body, int layerMask)
        {
            Collider2D[] colliders = Active<Collider2D>().ToArray();
            return colliders.Any(own => own.attachedRigidbody == body && colliders.Any(other => other.attachedRigidbody != body
                && (layerMask & (1 << other.gameObject.layer)) != 0 && own.bounds.Intersects(other.bounds)));
        }

        internal static void Simulate(float deltaTime)
        {
            Collider2D[] colliders = Active<Collider2D>().ToArray();
            Collider2D[] solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToArray();
            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    if (body.grounded && !body.velocitySet)
                    {
                        body.velocity.x = 0;
                        body.angularVelocity = 0;
                    }
                    body.velocity.y += Gravity * body.gravityScale * deltaTime;
                }
                body.velocitySet = false;
                if (body.bodyType != RigidbodyType2D.Static)
                {
                    body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0) * deltaTime;
                    body.transform.Rotate(Vector3.forward, body.angularVelocity * deltaTime);
                }
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    Collide(body, colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToArray(), solids);
                }
            }

            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA != null || bodyB != null) && bodyA != bodyB && a.bounds.Intersects(b.bounds))
                    {
                        touching.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }

            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    string message = contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Message(a, message, b);
                    Message(b, message, a);
                }
                else if (!contacts.Contains((a, b)) && (IsDynamic(a) || IsDynamic(b)))
                {
                    Message(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Message(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts)
            {
                if (!touching.Contains((a, b)) && (a.isTrigger || b.isTrigger))
                {
                    Message(a, "OnTriggerExit2D", b);
                    Message(b, "OnTriggerExit2D", a);
                }
            }
            contacts = touching;
        }

        /// <summary>
        /// Pushes the body out of each solid it overlaps, along the smaller overlap, and stops its
        /// velocity into that solid; pushed up, it stands on the ground.
        /// </summary>
        private static void Collide(Rigidbody2D body, Collider2D[] own, Collider2D[] solids)
        {
            body.grounded = false;
            foreach (Collider2D collider in own)
            {
                foreach (Collider2D solid in solids)
                {
                    Bounds a = collider.bounds, b = solid.bounds;
                    if (!a.Intersects(b))
                    {
                        continue;
                    }
                    float overlapX = (a.size.x + b.size.x) / 2 - Math.Abs(a.center.x - b.center.x);
                    float overlapY = (a.size.y + b.size.y) / 2 - Math.Abs(a.center.y - b.center.y);
                    if (overlapY <= overlapX)
                    {
                        float side = a.center.y >= b.center.y ? 1 : -1;
                        body.transform.position += new Vector3(0, side * Math.Max(0, overlapY - Slop), 0);
                        body.velocity.y = body.velocity.y * side < 0 ? 0 : body.velocity.y;
                        body.grounded |= side > 0;
                    }
                    else
                    {
                        float side = a.center.x >= b.center.x ? 1 : -1;
                        body.transform.position += new Vector3(side * Math.Max(0, overlapX - Slop), 0, 0);
                        body.velocity.x = body.velocity.x * side < 0 ? 0 : body.velocity.x;
                    }
                }
            }
        }

        /// <summary>
        /// As in the engine, the trigger contacts of a destroyed object and its children end on both
        /// sides while the whole object is still there.
        /// </summary>
        internal static void Removed(GameObject obj)
        {
            foreach ((Collider2D a, Collider2D b) in contacts.ToArray())
            {
                if (IsIn(a, obj) || IsIn(b, obj))
                {
                    contacts.Remove((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        Message(a, "OnTriggerExit2D", b);
                        Message(b, "OnTriggerExit2D", a);
                    }
                }
            }
        }

        private static bool IsIn(Collider2D collider, GameObject obj)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                if (t == obj.transform)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsDynamic(Collider2D collider) => collider.attachedRigidbody?.bodyType == RigidbodyType2D.Dynamic;

        /// <summary>The collider's object gets the message, and so does its body's object.</summary>
        private static void Message(Collider2D self, string message, object other)
        {
            if (!self || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            Engine.Send(self.gameObject, message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, message, other);
            }
        }

        /// <summary>
        /// Button 0 going down picks the collider under the mouse nearest the camera (smallest z).
        /// </summary>
        internal static void Mouse()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mouseTarget = Active<Collider2D>().Where(c => c.bounds.Contains(point))
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
                if (mouseTarget != null)
                {
                    Engine.Send(mouseTarget, "OnMouseDown");
                }
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null)
            {
                Engine.Send(mouseTarget, "OnMouseDrag");
            }
            else if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                Engine.Send(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
        }

        internal static void Reset()
        {
            contacts.Clear();
            mouseTarget = null;
        }
    }

    /// <summary>An orthographic camera centred on its object.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed at 640 by 360 pixels in this stub, while Unity's follows the
        /// real display or render target.
        /// </summary>
        public int pixelWidth = 640;
        public int pixelHeight = 360;
        public float orthographicSize = 5.625f;

        /// <summary>
        /// A disabled Camera still counts in this stub, while Unity's Camera.main returns only an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - pixelWidth / 2f) * unit, center.y + (position.y - pixelHeight / 2f) * unit, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            Vector3 center = transform.position;
            return new Vector3((position.x - center.x) / unit + pixelWidth / 2f, (position.y - center.y) / unit + pixelHeight / 2f, position.z - center.z);
        }
    }
}
