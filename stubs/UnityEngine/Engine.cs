// A plain stand-in for the Unity engine (not the engine itself): the frame loop that the engine
// runs, with coroutines, Invoke, messages sent by name, Destroy and Instantiate. The start and the
// tests call Engine.Step to run one frame, as the engine's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>
        /// The project's script execution order: FixedUpdate, Update and LateUpdate reach lower
        /// numbers first; types not named here are 0.
        /// </summary>
        public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Routine> invokes = new List<Routine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static double now;
        private static int frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public double resumeAt;
            public int frame;
        }

        /// <summary>
        /// One frame: Awake and Start where due, FixedUpdate, the physics step, the mouse,
        /// Update, the coroutines and Invokes that are due, LateUpdate, then destroys and a
        /// scene load.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)now;
            WakeUp();
            // FixedUpdate runs exactly once per Step, with the same deltaTime as Update. Unity
            // instead runs it zero or more times per frame on its own fixed timestep.
            Broadcast("FixedUpdate");
            Physics2D.Simulate(deltaTime);
            Physics2D.Mouse();
            Broadcast("Update");
            RunRoutines();
            Broadcast("LateUpdate");
            FlushDestroys();
            SceneManager.FinishLoad();
            Input.EndFrame();
        }

        /// <summary>Empties the world, as when the engine starts again.</summary>
        public static void Reset()
        {
            foreach (GameObject obj in objects.ToArray())
            {
                DestroyNow(obj);
            }
            routines.Clear();
            invokes.Clear();
            exceptions.Clear();
            toDestroy.Clear();
            Physics2D.Reset();
            Input.Reset();
            SceneManager.Reset();
            now = 0;
            Time.time = 0;
        }

        /// <summary>Sets a field, serialized or private, as a scene file would.</summary>
        public static void Set(object target, string field, object value) => FindField(target.GetType(), field).SetValue(target, value);

        public static T Get<T>(object target, string field) => (T)FindField(target.GetType(), field).GetValue(target);

        private static FieldInfo FindField(Type type, string field)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Members);
                if (info != null)
                {
                    return info;
                }
            }
            throw new MissingFieldException(field);
        }

        private static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            if (!methods.TryGetValue((type, name, arguments), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
                }
                methods[(type, name, arguments)] = found;
            }
            return found;
        }

        internal static object Call(MonoBehaviour target, string name, params object[] arguments)
        {
            MethodInfo method = FindMethod(target.GetType(), name, arguments.Length);
            try
            {
                return method?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a script's exception is logged and the frame goes on.
                exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void Send(GameObject target, string name, params object[] arguments)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.destroyed)
                {
                    Call(behaviour, name, arguments);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.activeInHierarchy)
                {
                    foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToArray())
                    {
                        yield return behaviour;
                    }
                }
            }
        }

        private static void WakeUp()
        {
            bool woke = true;
            while (woke)
            {
                woke = false;
                foreach (MonoBehaviour behaviour in ActiveBehaviours())
                {
                    if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.awoken = woke = true;
                        // This loop sends Awake and then Start, but never OnEnable. Unity sends
                        // OnEnable right after Awake for an enabled behaviour.
                        Call(behaviour, "Awake");
                    }
                }
                foreach (MonoBehaviour behaviour in ActiveBehaviours())
                {
                    if (behaviour.awoken && !behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.started = woke = true;
                        Call(behaviour, "Start");
                    }
                }
            }
        }

        /// <summary>
        /// As in the engine, a behaviour enabled or activated during the pass is first called on
        /// the next frame.
        /// </summary>
        private static void Broadcast(string message)
        {
            MonoBehaviour[] due = ActiveBehaviours().Where(Runs).OrderBy(b => executionOrder.TryGetValue(b.GetType(), out int order) ? order : 0).ToArray();
            foreach (MonoBehaviour behaviour in due)
            {
                if (Runs(behaviour))
                {
                    Call(behaviour, message);
                }
            }
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string method = null)
        {
            Routine routine = new Routine { owner = owner, body = body, method = method };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.frame = frame;
            // Any value yielded other than WaitForSeconds resumes on the next frame, including a
            // nested IEnumerator or a Coroutine. Unity instead waits for such a nested routine to
            // finish before resuming.
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? now + wait.seconds : now;
            return true;
        }

        /// <summary>The owner's coroutines, or only those started by the method's name.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, string method = null) => routines.RemoveAll(r => r.owner == (object)owner && (method == null || r.method == method));

        internal static void StopInactiveCoroutines() => routines.RemoveAll(r => !r.owner || !r.owner.gameObject.activeInHierarchy);

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add(new Routine { owner = owner, method = method, resumeAt = now + time, frame = frame });

        private static bool Due(Routine routine) => routine.frame < frame && now >= routine.resumeAt - 1e-6;

        private static void RunRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routines.Contains(routine) || !Due(routine))
                {
                    continue;
                }
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy || !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (Routine invoke in invokes.ToArray())
            {
                if (Due(invoke))
                {
                    invokes.Remove(invoke);
                    if (invoke.owner)
                    {
                        Call(invoke.owner, invoke.method);
                    }
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj)
            {
                toDestroy.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            foreach (Object obj in toDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            toDestroy.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                Physics2D.Removed(gameObject);
                foreach (Transform child in gameObject.transform)
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (Component component in gameObject.components)
                {
                    // Components are only marked as destroyed here; OnDisable and OnDestroy are
                    // not sent. Unity sends OnDestroy to the destroyed behaviours.
                    component.destroyed = true;
                }
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            routines.RemoveAll(r => !r.owner);
        }

        /// <summary>
        /// Fields that the engine serializes: public ones and those marked SerializeField.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    if ((field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField)))
                    {
                        yield return field;
                    }
                }
            }
        }

        internal static void InitSerializedFields(Component component)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null || typeof(Object).IsAssignableFrom(type))
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(component, "");
                }
                else if (type.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (typeof(UnityEvent).IsAssignableFrom(type) || type.IsSerializable || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>
        /// Copies an object with its children and components; references into the copied tree
        /// point into the copy, the others stay.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // The copy's behaviours get Awake and Start only when the next Step runs WakeUp.
            // Unity's Instantiate calls Awake on an active copy before it returns.
            GameObject copy = CopyTree(original, copies);
            copy.name = original.name + "(Clone)";
            foreach (Object obj in copies.Values)
            {
                if (obj is Component component && !(component is Transform))
                {
                    for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(Members))
                        {
                            if (field.GetValue(component) is Object target && copies.TryGetValue(target, out Object inCopy))
                            {
                                field.SetValue(component, inCopy);
                            }
                        }
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            Transform from = original.transform;
            GameObject copy = from is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = from.localPosition;
            copy.transform.localScale = from.localScale;
            copy.transform.localRotation = from.localRotation;
            if (from is RectTransform rect)
            {
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            }
            copies[original] = copy;
            copies[from] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                for (Type type = component.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Members))
                    {
                        // Every field, private and unserialized ones included, is copied by
                        // reference, so a list or serializable object is shared with the original.
                        // Unity's Instantiate gives the copy its own serialized data.
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).enabled = behaviour.enabled;
                }
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in from)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
