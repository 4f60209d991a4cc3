// Stands in for the Unity engine: Debug, Time, Application, PlayerPrefs, Resources, Screen, Input, Social, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode { None, Escape }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public static class Debug
    {
        public static readonly List<string> Logged = new List<string>();

        static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Logged.Add(text);
            Console.WriteLine(level + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always true here, whereas Unity reports false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path per platform from the company and product names. Here it
                // comes from an environment variable or a fixed "Game" folder.
                return Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
            }
        }

        // No scene content is loaded: at the end of the frame every root object not kept is destroyed.
        public static void LoadLevel(string name) { EngineLoop.levelToLoad = name; }
        /// <summary>
        /// Does nothing here, while Unity loads the named scene on top of the current one.
        /// </summary>
        public static void LoadLevelAdditive(string name) { }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var op = new AsyncOperation();
            EngineLoop.loading.Add(op);
            return op;
        }

        /// <summary>
        /// Only logs here, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return prefs;
            }
        }

        internal static void Reload() { prefs = null; }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every set or delete writes the file at once, whereas Unity writes to disk on
            // PlayerPrefs.Save or at quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Registers a prefab stand-in: it leaves the scene (no messages, not found, not destroyed by loads) and Load returns it.
        public static void Register(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt" })
                if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
            if (File.Exists(file + ".png")) return new Texture2D { name = Path.GetFileName(path) };
            return null;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static int width = 1024, height = 768;
        public static bool fullScreen;
        /// <summary>
        /// Fixed at 1920 by 1080 here, while Unity reports the display's actual resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        // The key goes down during the next frame and up in the frame after.
        public static void Press(KeyCode key) { pressed.Add(key); }

        internal static void NextFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Clear() { pressed.Clear(); down.Clear(); up.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public sealed class LocalUser
    {
        // There is no Game Center here: authentication fails unless a test's own call granted it.
        public bool TestAuthenticated;

        public void Authenticate(Action<bool> callback) { callback(TestAuthenticated); }
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
    }
}
