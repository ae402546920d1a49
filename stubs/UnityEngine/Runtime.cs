// Stand-in for the Unity engine's runtime services: simulated time, the log, application paths (persistentDataPath
// from the PERSISTENT_DATA_PATH setting), PlayerPrefs kept in a file there, Resources read from the Resources
// folder beside the program (placeholders and blank art for what has no file), scenes, input and screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get { return Host.time; } }
        public static float deltaTime { get { return Host.FrameTime * timeScale; } }
        /// <summary>
        /// Returns the plain scaled frame time; Unity's smoothDeltaTime is a smoothed average over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception exception) { Log("Exception: " + exception); }
        public static void Break() { }
    }

    public static class Application
    {
        static string dataPath_;

        /// <summary>The folder from the PERSISTENT_DATA_PATH setting (created on first use).</summary>
        public static string persistentDataPath
        {
            // When the setting is empty, the folder falls back to a Games folder under local
            // application data, not to the company and product names Unity uses.
            get
            {
                if (dataPath_ == null)
                {
                    dataPath_ = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath_))
                        dataPath_ = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Games");
                    Directory.CreateDirectory(dataPath_);
                }
                return dataPath_;
            }
        }

        internal static void ResetPaths() { dataPath_ = null; }

        /// <summary>Raised as the program ends (the host's reset).</summary>
        public static event Action quitting;
        internal static void Quit_() { quitting?.Invoke(); }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0"; } }
        public static void Quit() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        /// <summary>
        /// Each set writes the whole file at once; Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FileFor(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        /// <summary>A text asset from its file; a GameObject as a placeholder prefab; art as a blank asset.</summary>
        public static Object Load(string path, Type type)
        {
            var file = FileFor(path);
            if (type == typeof(TextAsset) || (file != null && type == typeof(Object)))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            // Unity returns null when no asset is at the path; here a GameObject or component
            // request gets a placeholder and any other concrete type a blank asset.
            if (type == typeof(GameObject) || type == typeof(Object)) return Host.PlaceholderPrefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Host.PlaceholderPrefab(path).GetComponent(type);
            return type.IsAbstract ? null : Host.Blank(type, Path.GetFileName(path));
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public enum KeyCode { Tab }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            // An unknown name is appended as a new layer, where Unity's NameToLayer returns -1;
            // GetMask therefore sets bits for unknown names too.
            if (i < 0) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }

        public static int GetMask(params string[] layerNames) { return layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        readonly string _name;
        readonly int _index;
        internal Scene(string name, int index) { _name = name; _index = index; }
        public string name { get { return _name; } }
        public int buildIndex { get { return _index; } }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseSceneLoaded(Scene s) { sceneLoaded?.Invoke(s, LoadSceneMode.Single); }
        internal static void ClearHandlers() { sceneLoaded = null; }

        public static Scene GetActiveScene() { return Host.activeScene; }
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
    }
}
