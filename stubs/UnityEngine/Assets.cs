// Stand-in for the Unity engine (UnityEngine): assets and their loading. Resources.Load reads the
// files under the build output's Resources/ folder (text, PNG sizes, WAV lengths, JSON for
// ScriptableObjects) and WWW reads file:// URLs. Not the engine; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Builds engine assets from files in a Resources folder beside the build output rather than
    /// from imported assets: a texture holds only the width and height read from a PNG header, with
    /// no pixels, an audio clip holds only a length worked out from a WAV header, and a scriptable
    /// object gets its fields filled from JSON.
    /// </summary>
    public class TextAsset : Object
    {
        [NonSerialized] internal string content;
        public string text { get { return content; } }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal static Texture2D FromPng(string name, byte[] png)
        {
            // The PNG header holds the width and height as big-endian numbers at bytes 16 and 20.
            if (png.Length < 24) return null;
            return new Texture2D { name = name, width = BigEndian(png, 16), height = BigEndian(png, 20) };
        }
        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite uses a fixed 100 pixels per unit, whereas Unity takes this value from each
        /// sprite's import settings.
        /// </summary>
        internal const float PixelsPerUnit = 100f;
        public Texture2D texture;
        internal float width { get { return texture.width; } }
        internal float height { get { return texture.height; } }
    }

    public class Material : Object
    {
        /// <summary>
        /// Copies only the name, unlike Unity, whose copy constructor also takes the source's
        /// shader and properties.
        /// </summary>
        public Material(Material source)
        {
            if (source != null) name = source.name;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        internal static AudioClip FromWav(string name, byte[] wav)
        {
            // RIFF header: channels at 22, sample rate at 24, bits per sample at 34; then chunks.
            if (wav.Length < 44) return null;
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            int at = 12, data = 0;
            while (at + 8 <= wav.Length)
            {
                int size = BitConverter.ToInt32(wav, at + 4);
                if (wav[at] == 'd' && wav[at + 1] == 'a' && wav[at + 2] == 't' && wav[at + 3] == 'a') { data = size; break; }
                at += 8 + size;
            }
            return new AudioClip { name = name, length = (float)data / (rate * channels * bits / 8) };
        }
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The file under Resources/ with that path and any extension; null where there is none.</summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset)) return asset;
            string file = FindFile(path);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) asset = new TextAsset { name = name, content = File.ReadAllText(file) };
            else if (type == typeof(Sprite)) { Texture2D t = ReadPng(file, name); asset = t == null ? null : new Sprite { name = name, texture = t }; }
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = ReadPng(file, name);
            else if (type == typeof(AudioClip) && file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)) asset = AudioClip.FromWav(name, File.ReadAllBytes(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) Fill(asset, doc.RootElement);
            }
            loaded[key] = asset;
            return asset;
        }

        static Texture2D ReadPng(string file, string name)
        {
            return file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? Texture2D.FromPng(name, File.ReadAllBytes(file)) : null;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta")) return f;
            return null;
        }

        /// <summary>Fills serialized fields from JSON as the engine's JSON utility does; an engine object names its resource path.</summary>
        static void Fill(object target, JsonElement json)
        {
            foreach (FieldInfo f in World.SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value)) f.SetValue(target, Convert(value, f.FieldType));
            }
        }

        static object Convert(JsonElement value, Type type)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Load(value.GetString(), type);
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type == typeof(int)) return value.GetInt32();
            if (type == typeof(float)) return value.GetSingle();
            if (type.IsEnum) return Enum.ToObject(type, value.GetInt32());
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), value.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in value.EnumerateArray()) array.SetValue(Convert(item, type.GetElementType()), i++);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, value);
            return obj;
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    /// <summary>Reads file:// URLs; the device has no network, so any other URL ends with an error text.</summary>
    public class WWW
    {
        readonly byte[] bytes;
        Texture2D tex;
        public ThreadPriority threadPriority = ThreadPriority.Normal;
        public string error { get; private set; }
        /// <summary>
        /// Always true here, since the constructor reads the file at once; Unity's WWW downloads in
        /// the background and is done only once the download finishes.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            if (!url.StartsWith("file://")) { error = "Could not resolve host: no network"; return; }
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public Texture2D texture
        {
            get
            {
                if (tex == null && bytes != null) tex = Texture2D.FromPng("", bytes);
                return tex;
            }
        }
    }
}
