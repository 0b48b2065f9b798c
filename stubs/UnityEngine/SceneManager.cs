// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are build functions that the
// host registers; a load takes effect at the end of the frame, or at once outside a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>
        /// A nested class with public fields in this stub, unlike Unity's Scene, which is a struct
        /// in UnityEngine.SceneManagement that exposes buildIndex and name as properties.
        /// </summary>
        public class Scene
        {
            public int buildIndex;
            public string name;
            public Action build;
        }

        internal const int DontDestroyOnLoadIndex = -1;
        static readonly Dictionary<int, Scene> registered = new Dictionary<int, Scene>();
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> pending = new List<Action>();
        static int activeIndex = -2;

        internal static int CurrentSceneIndex { get { return UnityEngine.EngineLoop.Building != null ? UnityEngine.EngineLoop.Building.buildIndex : activeIndex; } }

        // Stand-in API: the host's scene list.
        public static void Register(int buildIndex, string name, Action build)
        {
            registered[buildIndex] = new Scene { buildIndex = buildIndex, name = name, build = build };
        }

        // Stand-in API: the names of the loaded scenes, in load order.
        public static IEnumerable<string> LoadedSceneNames { get { return loaded.Select(s => s.name); } }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            activeIndex = -2;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene scene = registered.Values.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the build settings");
            else Schedule(() => Load(scene, mode));
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!registered.TryGetValue(sceneBuildIndex, out Scene scene)) Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings");
            else Schedule(() => Load(scene, mode));
        }

        /// <summary>
        /// Returns nothing in this stub, while Unity's UnloadSceneAsync returns an AsyncOperation
        /// for following the unload.
        /// </summary>
        public static void UnloadSceneAsync(int sceneBuildIndex)
        {
            Schedule(() =>
            {
                Scene scene = loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex);
                if (scene == null) return;
                loaded.Remove(scene);
                DestroyScene(sceneBuildIndex);
            });
        }

        static void Schedule(Action action)
        {
            if (UnityEngine.EngineLoop.InFrame) pending.Add(action);
            else action();
        }

        internal static void RunPending()
        {
            Action[] actions = pending.ToArray();
            pending.Clear();
            foreach (Action action in actions) action();
        }

        static void DestroyScene(int buildIndex)
        {
            foreach (GameObject go in UnityEngine.EngineLoop.Live().Where(g => g.transform.parentTransform == null && g.sceneIndex == buildIndex).ToArray())
                UnityEngine.EngineLoop.DestroyNow(go);
        }

        static void Load(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in UnityEngine.EngineLoop.Live().Where(g => g.transform.parentTransform == null && g.sceneIndex != DontDestroyOnLoadIndex).ToArray())
                    UnityEngine.EngineLoop.DestroyNow(go);
                UnityEngine.EngineLoop.invokes.RemoveAll(i => !i.target);
                loaded.Clear();
                activeIndex = scene.buildIndex;
            }
            loaded.Add(scene);
            int first = UnityEngine.EngineLoop.objects.Count;
            UnityEngine.EngineLoop.Building = scene;
            try
            {
                scene.build();
            }
            finally
            {
                UnityEngine.EngineLoop.Building = null;
            }
            UnityEngine.EngineLoop.WakeBuilt(first);
        }
    }
}
