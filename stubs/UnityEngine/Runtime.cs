// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, player prefs,
// logging, layers, yield instructions and attributes, plus Host, the stand-in's own door for the
// program that plays the host's part (scenes, frames, key presses, prefabs). Not the engine; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static void Press(KeyCode key) { pressed.Add(key); }
        internal static void EndFrame() { pressed.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1024 by 768 here, whereas Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { World.RequestLoad(name, false); }
        public static void LoadLevelAdditive(string name) { World.RequestLoad(name, true); }
        public static void Quit()
        {
            PlayerPrefs.Save();
            World.quit = true;
        }
    }

    /// <summary>Strings kept in a file in the working folder, read at first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Values)); }
    }

    /// <summary>The engine's console: messages go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("log: " + Text(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + Text(message)); }
        public static void LogError(object message)
        {
            World.errors++;
            Console.Error.WriteLine("error: " + Text(message));
        }
        public static void LogException(Exception e) { LogError(e); }
        static string Text(object message)
        {
            Object o = message as Object;
            return message == null || (o is object && o == null) ? "Null" : message.ToString();
        }
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };
        public static string LayerToName(int layer)
        {
            string name;
            return names.TryGetValue(layer, out name) ? name : "";
        }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 4, HideAndDontSave = HideInHierarchy | DontSave }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingOn;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// The header text and range ends are dropped, while Unity keeps them in the public fields
    /// header, min and max.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    /// <summary>
    /// The required type is dropped, so it cannot be added along with the script as Unity does.
    /// </summary>
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Not part of the engine's API: the door through which the program playing the host's part
    /// registers scenes, makes prefabs, presses keys and runs frames.
    /// </summary>
    public static class Host
    {
        public static void RegisterScene(string name, Action build) { World.scenes[name] = build; }
        public static void RegisterLayer(int layer, string name) { LayerMask.names[layer] = name; }

        /// <summary>A template object kept out of the scene: never woken, updated or found.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        public static void Frame(float seconds) { World.Frame(seconds); }
        public static bool QuitRequested { get { return World.quit; } }
        public static int Errors { get { return World.errors; } }
        public static IEnumerable<GameObject> Roots { get { return World.roots.ToArray(); } }
    }
}
