// Stand-in for Unity's engine (UnityEngine): the base object, game objects and components, written
// for this project's build. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyedSelf;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool destroyed { get { return destroyedSelf; } }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (a is null) return b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Copy(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Copy(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneIndex = SceneManager.DontDestroyOnLoadIndex;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) return go as T;
                foreach (Component c in go.components)
                    if (c is T t && !(c is Behaviour b && !b.enabled)) return t;
            }
            return null;
        }

        // Copies a GameObject (or a component's GameObject) with its children as a new root object;
        // references into the original's hierarchy are pointed at the copy's counterparts.
        static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            // The copy of a ScriptableObject gets an empty name, not the original's name plus
            // "(Clone)" as in Unity. With no map, its arrays and lists are the same instances as
            // the original's, while Unity gives the copy its own.
            if (original is ScriptableObject)
                return (Object)CopyFields(original, Activator.CreateInstance(original.GetType(), true), null);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copies = new List<(Component from, Component to)>();
            GameObject copy = CopyHierarchy(source, null, map, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var (from, to) in copies)
                if (!(from is Transform)) CopyFields(from, to, map);
            EngineLoop.Created(copy);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> copies)
        {
            GameObject go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
                go.transform.localScale = source.transform.localScale;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
                copies.Add((c, n));
            }
            foreach (Transform child in source.transform.children.ToArray())
                CopyHierarchy(child.gameObject, go.transform, map, copies);
            return go;
        }

        /// <summary>
        /// Every instance field is copied, including private and non-serialized ones. Arrays and
        /// List&lt;T&gt; get new containers, but any other reference, such as a serializable class
        /// instance or a dictionary, stays shared with the original. Unity's Instantiate copies
        /// only serialized fields, gives the copy its own serializable class instances, and leaves
        /// other fields at their initial values.
        /// </summary>
        static object CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
            return to;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || map == null) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array clone = (Array)array.Clone();
                for (int i = 0; i < clone.Length; i++) clone.SetValue(Remap(clone.GetValue(i), map), i);
                return clone;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList clone = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) clone.Add(Remap(item, map));
                return clone;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal int sceneIndex;
        /// <summary>
        /// Any tag string and any layer number are accepted here, while Unity throws for a tag not
        /// defined in its tag list and rejects layers outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            Attach(new Transform());
            sceneIndex = SceneManager.CurrentSceneIndex;
            EngineLoop.objects.Add(this);
            if (register) EngineLoop.Created(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            EngineLoop.version++;
            if (was && !activeInHierarchy) EngineLoop.Deactivate(this);
            else if (!was && activeInHierarchy) EngineLoop.Activate(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            EngineLoop.version++;
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            if (c is Collider collider) Physics.Attached(collider);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyedSelf) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (c is MeshCollider mc && GetComponent<MeshFilter>() != null) mc.sharedMesh = GetComponent<MeshFilter>().mesh;
            if (EngineLoop.Building == null && activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        /// <summary>
        /// The name must match exactly, while Unity reads a name that contains '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.Live())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal override bool destroyed { get { return destroyedSelf || owner.destroyedSelf; } }

        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                {
                    if (value) EngineLoop.Enable(mb);
                    else EngineLoop.Disable(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, running, started;

        /// <summary>
        /// If the name matches no parameterless method, the call is dropped silently when it falls
        /// due, while Unity logs an error for it.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add((this, methodName, Time.time + time));
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
