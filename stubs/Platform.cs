// Stand-in for the Unity engine: input, time, screen, logging, the player's saved preferences,
// JSON, and rendering and sound kept as plain state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Set by the host for each frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool mouseHeld, mouseDown, mouseUp;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Buttons other than 0 always read false here, where Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920, sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Writes to the console just as Log does, with no error level, unlike Unity's error entry.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed to the working directory here, where Unity gives a per-application data folder.
        /// </summary>
        public static string persistentDataPath = ".";
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() { Engine.quit = true; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
    }

    /// <summary>
    /// Kept as key=value lines in PlayerPrefs.txt in Application.persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                return values ??= File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim())
                    : new Dictionary<string, string>();
            }
        }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// Only this call writes the file here, where Unity also saves preferences when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public class Texture2D : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture2D mainTexture;
    }

    public class Renderer : Behaviour
    {
        public Material[] materials = { new Material() };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, where Unity clears it once the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Ignores both arguments, where Unity plays the clip at the scaled volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Each event is printed with its parameters; the analytics service is not rebuilt.
    /// </summary>
    public static class AnalyticsEvent
    {
        static void Send(string name, IDictionary<string, object> data)
        {
            Console.WriteLine("Analytics " + name + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
        }

        public static void GameStart(IDictionary<string, object> eventData = null) { Send("game_start", eventData); }
        public static void GameOver(string name = null, IDictionary<string, object> eventData = null) { Send("game_over", eventData); }
        public static void LevelStart(string name, IDictionary<string, object> eventData = null) { Send("level_start " + name, eventData); }
        public static void LevelComplete(string name, IDictionary<string, object> eventData = null) { Send("level_complete " + name, eventData); }
        public static void LevelFail(string name, IDictionary<string, object> eventData = null) { Send("level_fail " + name, eventData); }
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null) { Send(customEventName, eventData); }
    }
}
