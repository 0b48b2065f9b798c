// Stand-in for Unity's engine (UnityEngine): the frame loop and the life cycle of behaviours
// (stand-in API for the host and the tests; Unity runs this loop itself).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static UnityEngine.SceneManagement.SceneManager.Scene Building;
        // Bumped whenever the set of live, active components may have changed.
        internal static int version;
        internal static bool InFrame;

        // Forgets every object, scene, invoke, input state and clock.
        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyedSelf = true;
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            Building = null;
            InFrame = false;
            SceneManager.Reset();
            Physics.Reset();
            Input.Reset();
            Time.Reset();
        }

        public static void Frame(float dt)
        {
            InFrame = true;
            Time.BeginFrame(dt);
            Input.BeginFrame();
            try
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
                Physics.TriggerPass();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.started && Runs(mb)) Send(mb, "Update");
                foreach (var call in invokes.ToArray())
                {
                    if (call.time > Time.time) continue;
                    invokes.Remove(call);
                    if (call.target) Send(call.target, call.method);
                }
                foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
                pendingDestroys.Clear();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
            }
            SceneManager.RunPending();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Stand-in API: every live object, active or not, in creation order.
        public static IEnumerable<GameObject> Objects { get { return Live(); } }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => !go.destroyedSelf);
        }

        // Calls a message by name, whatever its access, as Unity does.
        internal static void Send(Component target, string method, object argument = null)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
                messages[(type, method)] = info;
            }
            if (info == null) return;
            try
            {
                // The method's return value is dropped, so a Start written as an IEnumerator only
                // builds an iterator and none of its body runs, whereas Unity runs such a Start as
                // a coroutine.
                info.Invoke(target, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(type.Name + "." + method + ": " + e.InnerException);
            }
        }

        internal static void Created(GameObject go)
        {
            if (Building == null && go.activeInHierarchy) Activate(go);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.running) return;
            mb.running = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.running) return;
            mb.running = false;
            Send(mb, "OnDisable");
        }

        // Awake and OnEnable for every component of an object that has become active, and its children.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyedSelf) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        // Wakes what a scene's build function made, once it has returned.
        internal static void WakeBuilt(int firstObject)
        {
            foreach (GameObject go in objects.Skip(firstObject).ToArray())
                if (!go.destroyedSelf && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Wake(c);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyedSelf) return;
            version++;
            if (o is GameObject go)
            {
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyedSelf = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) behaviours.Remove(m);
            }
            else o.destroyedSelf = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            go.destroyedSelf = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
            objects.Remove(go);
        }
    }
}
