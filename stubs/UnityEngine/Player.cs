// Stand-in for Unity's player services (Unity is not here): Application (a desktop platform; OpenURL
// and Quit recorded and printed; Unity 4 LoadLevel), Debug (prints), Input/Touch/Screen (values the
// host sets), PlayerPrefs (real, kept in a file under persistentDataPath) and Resources (a table the
// host fills).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier { get; set; } = "com.example.game";
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// This path is settable here, and PlayerPrefs rereads its file when the path changes. In
        /// Unity, persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>URLs the game opened, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitRequested { get; set; }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }
        public static void Quit()
        {
            QuitRequested = true;
            Console.WriteLine("[Quit]");
        }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// This does nothing here. In the Unity editor, Debug.Break pauses play.
        /// </summary>
        public static void Break() { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape, UpArrow, B }

    /// <summary>Input as the host sets it for a frame; the "down/up this frame" sets clear at the end of each frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input() { EngineLoop.EndFrame += ClearFrame; }

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws an ArgumentException for an axis
        /// that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        // ---- set by the host or a test ----
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void PressKey(KeyCode key) { down.Add(key); }
        public static void PressMouse(int button, Vector3 position) { mousePosition = position; mouseDown[button] = true; }
        public static void ReleaseMouse(int button, Vector3 position) { mousePosition = position; mouseUp[button] = true; }

        static void ClearFrame()
        {
            down.Clear();
            Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] kv = line.Split('\t');
                            if (kv.Length == 2) values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        /// <summary>
        /// Values reach the file only through Save or DeleteAll. Application.Quit here does not
        /// save, whereas Unity writes PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host (or a test) registers an asset under its Resources path.</summary>
        public static void Add(string path, Object asset) { assets[path] = asset; }

        /// <summary>Registers a prefab: the objects made by build get no lifecycle calls and are not in the scene.</summary>
        public static GameObject AddPrefab(string path, Func<GameObject> build)
        {
            GameObject.buildingAssets = true;
            try { GameObject prefab = build(); assets[path] = prefab; return prefab; }
            finally { GameObject.buildingAssets = false; }
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
        /// <summary>
        /// This completes at once and unloads nothing. Unity's version frees unreferenced assets
        /// and can take several frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progressValue = 1f, isDoneValue = true }; }
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int graphicsMemorySize { get; set; } = 1024;
        public static string operatingSystem { get; set; } = "Linux";
    }
}
