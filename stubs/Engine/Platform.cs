// Engine stand-in: the engine's platform services (PlayerPrefs, Application, SystemInfo, JsonUtility, QualitySettings, Screen, Cursor, GUI, Gizmos).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Saved settings, kept in one file under Application.persistentDataPath and written on every
    /// change, so the next process reads what this one saved. A key holds one kind of value.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store _store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data => _store ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), JsonUtility.Options)
            : new Store();

        /// <summary>Forgets the copy in memory, so the file is read again as a new process would.</summary>
        internal static void ResetCache() => _store = null;

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Store s = Data;
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
            into[key] = value;
            Save();
        }

        static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, JsonUtility.Options));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);

        public static void DeleteAll()
        {
            _store = new Store();
            Save();
        }
    }

    public static class Application
    {
        /// <summary>The folder exists, as the engine's own folders always do.</summary>
        static string Setting(string variable, string folder) => Directory.CreateDirectory(Environment.GetEnvironmentVariable(variable) is string v && v != ""
            ? v : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game", folder)).FullName;

        /// <summary>GAME_PERSISTENT_DATA_PATH, or ~/.game/persistent.</summary>
        public static string persistentDataPath => Setting("GAME_PERSISTENT_DATA_PATH", "persistent");

        /// <summary>GAME_DATA_PATH, or ~/.game/data.</summary>
        public static string dataPath => Setting("GAME_DATA_PATH", "data");

        public static string bundleIdentifier = "com.zalvobex.hunter.story";

        public static int targetFrameRate = -1;

        /// <summary>There is no browser: the address is logged and kept in EngineHost.OpenedUrl.</summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        /// <summary>A GUID made on first use and kept in persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString());
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }

    /// <summary>JSON of the public fields of [Serializable] classes, their lists and arrays.</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public static class QualitySettings
    {
        static int _level;

        public static void SetQualityLevel(int index) => _level = index;

        public static int GetQualityLevel() => _level;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public enum TextAnchor { MiddleCenter = 4 }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Nothing is drawn.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
