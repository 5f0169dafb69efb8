// Stand-in for the Unity engine, which cannot run here: objects, components, their messages and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload here, unlike Unity, where a destroyed object compares equal to
    /// null. After Destroy in this stub, the object stays non-null; it is only inactive and
    /// detached.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Clones the whole hierarchy of the original: new components with Unity's serialized fields copied,
        /// references into the original pointed at the clone's own objects.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var clones = new Dictionary<Object, Object>();
            GameObject clone = source.CloneHierarchy(clones);
            clone.SetActive(false);
            clone.name = source.name + "(Clone)";
            foreach (var (from, to) in clones)
            {
                if (from is Component)
                {
                    CopySerializedFields(from, to, clones);
                }
            }

            clone.transform.SetParent(parent, worldPositionStays);
            clone.SetActive(source.activeSelf);
            return (T)clones[original];
        }

        /// <summary>
        /// Destroys at once a GameObject with everything below it: OnDisable, then OnDestroy.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            // Unity delays Destroy until the end of the current frame; here OnDisable and
            // OnDestroy run before the call returns.
            gameObject.SetActive(false);
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                behaviour.SendDestroy();
            }

            gameObject.transform.SetParent(null, false);
        }

        static void CopySerializedFields(object from, object to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly
                        && !field.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(field.FieldType))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), clones));
                    }
                }
            }
        }

        /// <summary>
        /// The types Unity serializes: primitives, enums, strings, engine objects, [Serializable] types and
        /// lists of them; not HashSet, Dictionary, Nullable or delegates.
        /// </summary>
        static bool IsSerializable(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }

            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type));
        }

        static object CopyValue(object value, Dictionary<Object, Object> clones)
        {
            switch (value)
            {
                // A null field of a [Serializable] class type stays null in the clone, while
                // Unity's serializer gives it a new default instance. Structs also come back as
                // plain copies, so an engine object referenced inside a struct still points into
                // the original, where Unity redirects it to the clone.
                case null:
                case string:
                case ValueType:
                    return value;
                case Object obj:
                    return clones.TryGetValue(obj, out Object clone) ? clone : obj;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, clones));
                    }
                    return listCopy;
                default:
                    object copy = Activator.CreateInstance(value.GetType());
                    CopySerializedFields(value, copy, clones);
                    return copy;
            }
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Every object is a UI object here, so its transform is a RectTransform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }

            bool wasActive = activeInHierarchy;
            activeSelf = value;
            HierarchyChanged(wasActive);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            includeInactive || activeInHierarchy
                ? components.OfType<T>()
                    .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
                    .ToArray()
                : new T[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds first the components that [RequireComponent] asks for; on an active object Awake and
        /// OnEnable run at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(require.m_Type0.IsInstanceOfType))
                {
                    AddComponent(require.m_Type0);
                }
            }

            var component = (Component)Activator.CreateInstance(componentType);
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Enable();
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// Called when this object or a parent changed; sends the messages for a change of activeInHierarchy.
        /// </summary>
        internal void HierarchyChanged(bool wasActive)
        {
            if (!wasActive && activeInHierarchy)
            {
                Activate();
            }
            else if (wasActive && !activeInHierarchy)
            {
                Deactivate();
            }
        }

        void Activate()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                behaviour.Enable();
            }

            foreach (var child in transform.children.ToList())
            {
                if (activeInHierarchy && child.gameObject.activeSelf)
                {
                    child.gameObject.Activate();
                }
            }
        }

        void Deactivate()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Disable();
            }

            foreach (var child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        /// <summary>
        /// A new hierarchy of the same shape, with a fresh instance of each component.
        /// </summary>
        internal GameObject CloneHierarchy(Dictionary<Object, Object> clones)
        {
            var clone = new GameObject(name) { activeSelf = activeSelf };
            clones[this] = clone;
            clones[transform] = clone.transform;
            foreach (var component in components.Skip(1))
            {
                var componentClone = (Component)Activator.CreateInstance(component.GetType());
                clone.Attach(componentClone);
                clones[component] = componentClone;
            }

            foreach (var child in transform.children)
            {
                child.gameObject.CloneHierarchy(clones).transform.AttachTo(clone.transform);
            }

            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    /// <summary>
    /// Gets Unity's messages by reflection: Awake, OnEnable, Start, OnDisable and OnDestroy.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        bool awoken;
        bool enabledRan;
        bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{gameObject.name}' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in EngineLoop.coroutines)
            {
                if (coroutine.owner == this)
                {
                    coroutine.done = true;
                }
            }
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }

            if (enabledRan || !gameObject.activeInHierarchy)
            {
                return;
            }

            enabledRan = true;
            Send("OnEnable");
            if (!started)
            {
                EngineLoop.pendingStarts.Add(this);
            }
        }

        internal void Disable()
        {
            StopAllCoroutines();
            if (enabledRan)
            {
                enabledRan = false;
                Send("OnDisable");
            }
        }

        internal void RunStart()
        {
            if (!started && enabledRan)
            {
                started = true;
                Send("Start");
            }
        }

        internal void SendDestroy()
        {
            if (awoken)
            {
                Send("OnDestroy");
            }
        }

        void Send(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[key] = method;
            }

            // Exceptions from a message reach the caller here, unlike Unity, which logs them and
            // carries on. A Start that returns IEnumerator is invoked, but its enumerator never
            // runs, while Unity runs such a Start as a coroutine.
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only the one-type form exists here; Unity also has constructors for two or three
        /// required types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
