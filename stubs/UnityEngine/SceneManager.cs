// Stand-in for UnityEngine.SceneManagement (Unity is not here): loading a scene replaces the scene's
// objects (DontDestroyOnLoad ones stay) with what the host builds for that name, at the start of the
// next frame as in Unity; LoadSceneAsync's progress rises to 0.9 over frames and holds there until
// allowSceneActivation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool isDoneValue;
        public float progress { get { return progressValue; } }
        public bool isDone { get { return isDoneValue; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Scene names by build index, as the build settings list them (set by the host).</summary>
        public static List<string> BuildScenes = new List<string>();
        /// <summary>The host's part: makes the objects of the named scene.</summary>
        public static Action<string> SceneBuilder;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static Scene active;
        static string pending;
        static readonly List<(string scene, AsyncOperation op)> loading = new List<(string, AsyncOperation)>();

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(BuildScenes[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loading.Add((sceneName, op));
            return op;
        }

        /// <summary>Called by EngineLoop at the start of each frame.</summary>
        internal static void ProcessPending()
        {
            foreach (var (scene, op) in loading.ToArray())
            {
                if (op.progressValue < 0.9f) op.progressValue = Math.Min(0.9f, op.progressValue + 0.15f);
                else if (op.allowSceneActivation)
                {
                    loading.Remove((scene, op));
                    Load(scene);
                    op.progressValue = 1f;
                    op.isDoneValue = true;
                }
            }
            if (pending != null)
            {
                string scene = pending;
                pending = null;
                Load(scene);
            }
        }

        /// <summary>Loads a scene at once (the host's first scene, tests).</summary>
        public static void Load(string sceneName)
        {
            foreach (GameObject root in GameObject.Roots())
                if (!root.dontDestroyOnLoad) root.DestroyNow();
            active = new Scene { name = sceneName };
            SceneBuilder?.Invoke(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
