// Stand-in for the Unity engine, not the engine itself: objects, components, transforms, behaviours,
// renderers, audio and UI text, with only the members that the game's scripts and its start use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// False when null or destroyed by a scene load.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Copies the whole hierarchy of original with every component and its field values; references
        /// inside the copy point at the copied objects, and each copied renderer gets its own material.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copies = new List<(Component from, Component to)>();
            foreach (var from in root.transform.Hierarchy().Select(t => t.gameObject).ToList())
            {
                var to = new GameObject(from.name) { layer = from.layer };
                to.SetActive(from.activeSelf);
                map[from] = to;
                foreach (var c in from.components)
                {
                    var copy = c is Transform ? to.transform : to.Add((Component)Activator.CreateInstance(c.GetType()));
                    map[c] = copy;
                    copies.Add((c, copy));
                }
            }
            object Map(object v)
            {
                if (v is Object o && map.ContainsKey(o))
                    return map[o];
                if (v is Material m)
                    return new Material { color = m.color };
                if (!(v is IList list) || !v.GetType().IsGenericType)
                    return v;
                var items = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list)
                    items.Add(Map(item));
                return items;
            }
            foreach (var (from, to) in copies)
                for (var t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Map(f.GetValue(from)));
            ((GameObject)map[root]).transform.parent = parent;
            Engine.Awake(copies.Select(p => p.to).OfType<MonoBehaviour>());
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        public int layer;
        bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// The first active object of the scene with that name.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => transform.Hierarchy().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// The parent's position plus localPosition; scale and rotation don't move children here.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Rotate(Vector3 axis, float angle) => localEulerAngles += axis * angle;

        internal IEnumerable<Transform> Hierarchy() => children.SelectMany(c => c.Hierarchy()).Prepend(this);
    }

    /// <summary>
    /// Messages (Awake, Start, FixedUpdate, Update, OnDisable, the physics ones) are found by name on
    /// the script, so no member here bears one of those names.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);

        internal void Send(string message, params object[] args)
        {
            var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    /// <summary>
    /// A clip is only its name: nothing is heard.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public AudioClip lastPlayed;
        public void Play() => lastPlayed = clip;
    }

    public class SerializeField : Attribute { }
    public class Space : Attribute { }
    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}
