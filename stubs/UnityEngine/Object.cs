// A plain stand-in for the Unity engine (not the engine itself): UnityEngine.Object, GameObject,
// the component classes and Transform, holding only what src/ uses, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object equals null and is false as a bool.
    /// </summary>
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// A component passed here fails the cast to GameObject in this stub, while Unity also
        /// accepts a component and keeps its whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).dontDestroyOnLoad = true;

        /// <summary>
        /// Only a GameObject can be cloned in this stub, because a component as the original fails
        /// the cast. Unity instead copies the component's whole object and returns the matching
        /// component on the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject clone = Engine.Clone((GameObject)(Object)original, parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return (T)(Object)clone;
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                if (obj.activeInHierarchy && obj.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        private bool active = true;

        public string tag { get; set; } = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>
        /// As in the engine, naming typeof(RectTransform) gives the object a RectTransform, as UI
        /// objects have.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (!value)
            {
                Engine.StopInactiveCoroutines();
            }
        }

        /// <summary>
        /// This stub only compares the strings, so any tag is accepted, while Unity reports an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Serialized fields start as the engine's deserializer leaves them: empty strings,
        /// arrays, lists and events rather than null.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Engine.InitSerializedFields(component);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (activeInHierarchy && GetComponent<T>() is T found)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.GetComponentInChildren<T>() is T inChild)
                {
                    return inChild;
                }
            }
            return default;
        }

        /// <summary>
        /// Calls the method, of any visibility, on each MonoBehaviour of this object: animation
        /// events, UI buttons and inspector events reach the scripts this way.
        /// </summary>
        public void SendMessage(string methodName) => Engine.Send(this, methodName);

        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value);

        /// <summary>
        /// This stub matches exact names only, while Unity also reads a name that contains '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(obj => obj.activeInHierarchy && obj.name == name);

        /// <summary>
        /// A tag that is not defined just finds nothing in this stub, while Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(obj => obj.activeInHierarchy && obj.tag == tag);
    }

    /// <summary>
    /// Position, scale and rotation are kept local to the parent; the world values follow the
    /// parents, as in the engine. Rotation is about z only.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : new Quaternion(parentTransform.rotation.angle + localRotation.angle);
            set => localRotation = parentTransform == null ? value : new Quaternion(value.angle - parentTransform.rotation.angle);
        }

        public Vector3 up => Quaternion.RotateZ(rotation.angle, new Vector3(0, 1, 0));

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 axis, float angle) => localRotation = new Quaternion(localRotation.angle + axis.z * angle);

        public Vector3 TransformPoint(Vector3 point) => position + Quaternion.RotateZ(rotation.angle, Vector3.Scale(lossyScale, point));

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.RotateZ(-rotation.angle, point - position);
            Vector3 scale = lossyScale;
            return new Vector3(scale.x == 0 ? 0 : local.x / scale.x, scale.y == 0 ? 0 : local.y / scale.y, scale.z == 0 ? 0 : local.z / scale.z);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
