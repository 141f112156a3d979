// Stand-in for the Unity engine (UnityEngine): the built-in components the game's scripts use
// (Camera, renderers, TextMesh, colliders, Rigidbody, Animator, AudioSource). No rendering and no
// sound: they keep the state, move bodies, find trigger exits and print the clip a source plays.
// Not the engine; see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.ActiveObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>An orthographic projection through the camera's rect onto the screen, in pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float pixelWidth = rect.width * Screen.width, pixelHeight = rect.height * Screen.height;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(rect.x * Screen.width + (0.5f + d.x / (2 * halfWidth)) * pixelWidth,
                               rect.y * Screen.height + (0.5f + d.y / (2 * halfHeight)) * pixelHeight, d.z);
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;

        /// <summary>The size in the object's own units, before its scale.</summary>
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale)); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : new Vector3(sprite.width / Sprite.PixelsPerUnit, sprite.height / Sprite.PixelsPerUnit, 0); } }
    }

    /// <summary>Draws the TextMesh beside it; its size follows that text.</summary>
    public class MeshRenderer : Renderer
    {
        internal override Vector3 LocalSize
        {
            get
            {
                TextMesh mesh = GetComponent<TextMesh>();
                if (mesh == null || string.IsNullOrEmpty(mesh.text)) return Vector3.zero;
                Vector2 size = TextMesh.Measure(mesh.text);
                return new Vector3(size.x * mesh.characterSize * 6, size.y * mesh.characterSize * 10, 0);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;

        /// <summary>A text's longest line in characters, and its number of lines.</summary>
        internal static Vector2 Measure(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest, lines.Length);
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
        internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        /// <summary>A box added to an object fits its renderer, as the engine does.</summary>
        internal override void OnAdded()
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null && r.LocalSize != Vector3.zero) size = new Vector3(r.LocalSize.x, r.LocalSize.y, 0.2f);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    /// <summary>Moves bodies by their velocity under gravity and reports colliders leaving triggers.</summary>
    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly Dictionary<Collider, HashSet<Collider>> inside = new Dictionary<Collider, HashSet<Collider>>();

        internal static void Step(float dt)
        {
            List<Collider> triggers = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in World.ActiveObjects())
            {
                foreach (Collider c in go.GetComponents<Collider>()) if (c.enabled && c.isTrigger) triggers.Add(c);
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null) bodies.Add(body);
            }
            foreach (Rigidbody body in bodies)
            {
                body.velocity = body.velocity + gravity * dt;
                body.transform.position = body.transform.position + body.velocity * dt;
                Collider own = body.collider;
                if (own == null || !own.enabled) continue;
                HashSet<Collider> was;
                if (!inside.TryGetValue(own, out was)) inside[own] = was = new HashSet<Collider>();
                foreach (Collider trigger in triggers)
                {
                    if (trigger.gameObject == own.gameObject) continue;
                    bool overlaps = own.WorldBounds.Intersects(trigger.WorldBounds);
                    if (overlaps) was.Add(trigger);
                    else if (was.Remove(trigger))
                    {
                        own.gameObject.SendMessage("OnTriggerExit", trigger, SendMessageOptions.DontRequireReceiver);
                        trigger.gameObject.SendMessage("OnTriggerExit", own, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            foreach (Collider c in new List<Collider>(inside.Keys)) if (c == null) inside.Remove(c);
        }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// <summary>The triggers it got, in order: the stand-in's record of what it would play.</summary>
        [NonSerialized] public readonly List<string> triggers = new List<string>();

        public static int StringToHash(string name)
        {
            int hash = name.GetHashCode();
            names[hash] = name;
            return hash;
        }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetTrigger(int id) { string name; triggers.Add(names.TryGetValue(id, out name) ? name : id.ToString()); }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    /// <summary>Plays for the clip's length (or for ever when looping); Play prints the clip it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public bool mute;
        public bool ignoreListenerPause;
        public float pitch = 1f;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float playedTime;

        public bool isPlaying { get { return playing; } }
        public float time { get { return playedTime; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playedTime = 0;
            if (!mute && (!AudioListener.pause || ignoreListenerPause)) Console.WriteLine("audio: " + clip.name);
        }

        public void Stop() { playing = false; playedTime = 0; }

        /// <summary>Resumes a source paused on its own; none is, so a playing source goes on where it is.</summary>
        public void UnPause() { }

        internal static void Advance(float dt)
        {
            foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>())
            {
                if (!s.playing || (AudioListener.pause && !s.ignoreListenerPause)) continue;
                s.playedTime += dt;
                if (!s.loop && s.playedTime >= s.clip.length) s.Stop();
            }
        }
    }
}
