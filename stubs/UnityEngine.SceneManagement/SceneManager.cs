// Stand-in for the Unity engine's scene management: scenes load by name as events; their contents are not written.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }

        public bool isLoaded
        {
            get { return SceneManager.loaded.Contains(this); }
        }

        public bool IsValid()
        {
            return name != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return Engine.GameObjects().Where(go => go.transform.parent == null && go.scene == self && !go.isPrefab).ToArray();
        }

        /// <summary>
        /// Equality here compares names only, so two loaded scenes with one name count as the same
        /// scene; Unity compares the scene's handle.
        /// </summary>
        public bool Equals(Scene other)
        {
            return name == other.name;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene other && Equals(other);
        }

        public override int GetHashCode()
        {
            return name?.GetHashCode() ?? 0;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !a.Equals(b);
        }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        private static Scene active;

        /// <summary>The scenes of the build, in build-index order (the engine's build settings): set by the start or a test.</summary>
        public static List<string> BuildScenes { get; } = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene GetSceneAt(int index)
        {
            return loaded[index];
        }

        public static Scene GetSceneByName(string name)
        {
            return loaded.FirstOrDefault(s => s.name == name);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }

            Scene previous = active;
            active = scene;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(BuildScenes[sceneBuildIndex], mode);
        }

        /// <summary>Loads the scene on the next frame: a single-mode load first destroys the objects of every other scene but DontDestroyOnLoad.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                // A name missing from BuildScenes still loads here, with buildIndex -1; Unity
                // refuses to load a scene that is not in the build settings.
                var scene = new Scene(sceneName, BuildScenes.IndexOf(sceneName));
                if (mode == LoadSceneMode.Single)
                {
                    Engine.UnloadScenes();
                    foreach (Scene old in loaded.ToArray())
                    {
                        loaded.Remove(old);
                        sceneUnloaded?.Invoke(old);
                    }

                    Time.levelLoadTime = Time.time;
                }

                loaded.Add(scene);
                if (mode == LoadSceneMode.Single)
                {
                    SetActiveScene(scene);
                }

                sceneLoaded?.Invoke(scene, mode);
                operation.Complete();
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                // A name that is not loaded gives the invalid default scene here and still raises
                // sceneUnloaded; unloading the last loaded scene also goes ahead here, which Unity
                // does not allow.
                Scene scene = GetSceneByName(sceneName);
                foreach (GameObject go in scene.GetRootGameObjects())
                {
                    Engine.DestroyNow(go);
                }

                loaded.Remove(scene);
                sceneUnloaded?.Invoke(scene);
                operation.Complete();
            });
            return operation;
        }

        /// <summary>Back to the one scene that the player starts in, the first of the build (or "Boot").</summary>
        internal static void Reset()
        {
            loaded.Clear();
            active = new Scene(BuildScenes.Count > 0 ? BuildScenes[0] : "Boot", 0);
            loaded.Add(active);
        }
    }
}
