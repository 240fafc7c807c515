// Stand-in for UnityEngine's static services: Time, Debug, Random, Resources, Application,
// PlayerPrefs, Input and SceneManager. Logs go to standard error, resources come from the game's
// Resources folder and PlayerPrefs live in a file; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void Break() { }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>The maximum is exclusive; an empty range gives min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

        /// <summary>Both ends are inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".bytes" };

        /// <summary>Text assets are read from the Resources folder beside the game; no art or audio ships, so those load as null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return null;
            foreach (string extension in textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            }
            return null;
        }

        public static void UnloadAsset(Object asset) { }
        public static void UnloadUnusedAssets() { }
    }

    public enum SystemLanguage { Czech, English, French, Italian, Polish, Portuguese, Spanish }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>There is no browser here, so the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>Like Unity, quitting writes PlayerPrefs; the host's loop then ends.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Kept in memory; Save writes them to the file named by UNITY_PLAYERPREFS (default PlayerPrefs.xml in the working folder), which is read at start.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.xml"; } }

        static Dictionary<string, object> Values { get { if (values == null) Reload(); return values; } }

        /// <summary>Forgets what is in memory and reads the file afresh.</summary>
        public static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (XElement pref in XElement.Load(FilePath).Elements())
            {
                string key = (string)pref.Attribute("key");
                if (pref.Name == "int") values[key] = (int)pref;
                else if (pref.Name == "float") values[key] = (float)pref;
                else values[key] = pref.Value;
            }
        }

        public static void Save()
        {
            new XElement("PlayerPrefs", Values.Select(pair => new XElement(pair.Value is int ? "int" : pair.Value is float ? "float" : "string",
                new XAttribute("key", pair.Key), pair.Value))).Save(FilePath);
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
    }

    public enum KeyCode { Escape, PageUp, PageDown, N, D, P, M }

    /// <summary>Keys and mouse buttons are pressed by the host for one frame through Engine.PressKey and Engine.PressMouseButton.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return Engine.mouseButtonsDown.Contains(button); }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            return Engine.axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>The host registers what a scene holds, since there are no scene files.</summary>
        public static void Register(int buildIndex, Action setUp) { scenes[buildIndex] = setUp; }

        /// <summary>Destroys every object and runs the scene's set-up; inside a frame it waits for the frame's end, as Unity does.</summary>
        public static void LoadScene(int buildIndex)
        {
            if (Engine.InFrame)
            {
                Engine.sceneToLoad = buildIndex;
                return;
            }
            Engine.sceneToLoad = -1;
            Engine.DestroyAll();
            scenes[buildIndex]();
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}
