/*
 * Test harness that boots the game once per process through Play.Program.Register. It then gives
 * each session a clean start: cleared PlayerPrefs, unpaused audio with channels 0 and 1 unmuted,
 * time scale 1, and the "Map" scene loaded. The clock advances only when Frame is called, so taps,
 * drags and waits each step frames explicitly. Console.Out is redirected into a buffer exposed as
 * Played, and is restored only by Dispose, so sessions must be disposed. Static helpers parse
 * chapter JSON from Resources and read or write chapter saves under
 * "Caminho#1#_Atividade#n#_player".
 */
using System;
using System.IO;
using System.Linq;
using Manifesto.Manager;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as examples/Play does (its scenes, then "Map") from a clean save, and drives
    /// it: taps, drags, waits, and what the speakers played.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>
        /// Path prefixes that callers extend with a child name, as PlayChapter does with Popups.
        /// </summary>
        public const string Popups = "Map/Camera/MapPanel/CenterGUI/Popup Control/";
        public const string Container = "Game/Level/Activities/ActivityContainer/";
        /// <summary>
        /// Static, so Register runs once even though every test builds a new session.
        /// </summary>
        static bool registered;
        readonly StringWriter speakers = new StringWriter();
        /// <summary>
        /// Captured at construction and put back by Dispose.
        /// </summary>
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// Error count taken after "Map" has loaded, so errors logged while booting the map are not
        /// counted.
        /// </summary>
        readonly int errors;

        public Session(string player = null)
        {
            if (!registered) Play.Program.Register();
            registered = true;
            // Redirected before anything runs, so all output of this session lands in Played.
            Console.SetOut(speakers);
            // Clears saves left by earlier tests; Dispose does not clear them.
            PlayerPrefs.DeleteAll();
            GameManager.Instance.Player = player;
            GameManager.Instance.AutoOpenWorld = 0;
            Time.timeScale = 1;
            AudioManager.Instance.Unpause();
            AudioManager.Instance.SetChannelMute(0, false);
            AudioManager.Instance.SetChannelMute(1, false);
            Load("Map");
            errors = Host.Errors;
        }

        public void Load(string scene)
        {
            // Two frames are run before returning, so callers see the scene after it has updated.
            Application.LoadLevel(scene);
            Frame();
            Frame();
        }

        public void Dispose() { Console.SetOut(console); }

        /// <summary>Errors logged since the session started.</summary>
        public int Errors { get { return Host.Errors - errors; } }

        public string Played { get { return speakers.ToString(); } }

        public void Frame() { Host.Frame(Play.Program.FrameTime); }

        public void Wait(float seconds)
        {
            // The 0.001 margin keeps float drift from adding an extra frame. For example, with a
            // frame time of 0.5, a 4-second wait steps t from 0 to 3.5, which is 8 frames.
            for (float t = 0; t < seconds - 0.001f; t += Play.Program.FrameTime) Frame();
        }

        public static GameObject Find(string path) { return GameObject.Find(path); }

        /// <summary>
        /// Throws when the object is missing, but returns null when it exists without that
        /// component.
        /// </summary>
        public static T Get<T>(string path) where T : class
        {
            GameObject go = Find(path);
            if (go == null) throw new InvalidOperationException("nothing at " + path);
            return go.GetComponent<T>();
        }

        /// <summary>The active object showing that text.</summary>
        public static GameObject WithText(string text)
        {
            // Returns the first match found, or null if no TextMesh shows that text.
            foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) if (t.text == text) return t.gameObject;
            return null;
        }

        public void Tap(string path)
        {
            GameObject go = Find(path);
            // Throws on a missing path, then advances one frame so the tap takes effect.
            if (go == null) throw new InvalidOperationException("nothing at " + path);
            UICamera.Tap(go);
            Frame();
        }

        public void Drag(GameObject from, GameObject to)
        {
            // Unlike Tap, the objects are not checked for null.
            UICamera.Drag(from, to);
            Frame();
        }

        /// <summary>Chooses a character, opens world 1 and plays the chapter.</summary>
        public void PlayChapter(string player, int chapter = 1)
        {
            // Always opens world 1; only the chapter number varies. The tapped object is the
            // chapter entry inside the popup that opening the world shows.
            GameManager.Instance.Player = player;
            OpenWorld(1);
            Tap(Popups + "LevelGoals(Clone)/Atividade#" + chapter + "#");
            Frame();
        }

        public void OpenWorld(int world)
        {
            Tap("Map/Camera/MapPanel/Panel/World" + world);
            Frame();
        }

        /// <summary>Gives the running level these activities of chapter 1, as GameLevel does with the chapter's list.</summary>
        public Activity PlayOnly(params string[] ids)
        {
            // Every id is looked up in chapter 1, and that chapter's bonus activity is passed
            // along. Current is read after one frame.
            Level.InitializeGroup(ids.Select(id => Parse(1, id)).ToList(), 8, ActivityParser.ParseBonusActivities(Chapter(1)));
            Frame();
            return Current;
        }

        /// <summary>The JSON of a chapter of world 1.</summary>
        public static string Chapter(int n) { return Resources.Load<TextAsset>("Caminho#1#_Atividade#" + n + "#").text; }

        /// <summary>One activity of a chapter file, parsed as ActivityParser parses a level's.</summary>
        public static ActivityInfo Parse(int chapter, string id)
        {
            // SimpleJSON extracts the activity under metadata and re-serializes it for JsonFx. The
            // id is that key, so it is set on the result afterwards.
            ParsedJSONActivityInfo parsed = JsonFx.Json.JsonReader.Deserialize<ParsedJSONActivityInfo>(SimpleJSON.JSON.Parse(Chapter(chapter))["metadata"][id].ToString());
            parsed.id = id;
            return ActivityParser.ParseActivity(parsed);
        }

        /// <summary>An object of the running activity by its path inside it, active or not.</summary>
        public static GameObject Part(string path)
        {
            // Transform.Find takes a path relative to the activity and also reaches inactive
            // children.
            Transform t = Current.transform.Find(path);
            return t == null ? null : t.gameObject;
        }

        public static ActivityLevel Level { get { return Get<ActivityLevel>("Game/Level"); } }
        /// <summary>
        /// Looked up on every access, so it reflects whichever activity is running now.
        /// </summary>
        public static Activity Current { get { return Find("Game/Level/Activities/ActivityContainer").GetComponentInChildren<Activity>(); } }

        internal static Manifesto.Manager.Data Save(int chapter, string player)
        {
            return JsonFx.Json.JsonReader.Deserialize<Manifesto.Manager.Data>(PlayerPrefs.GetString("Caminho#1#_Atividade#" + chapter + "#_" + player));
        }

        public static void SetSave(int chapter, string player, int points, int done, int open = 2, int stars = 0, bool allDone = false)
        {
            string json = Chapter(chapter);
            Manifesto.Manager.Data data = new Manifesto.Manager.Data { points = points, done = done, open = open, stars = stars };
            // Every activity id in the chapter gets the same finished flag. The whole save is then
            // overwritten, not merged.
            foreach (string id in ActivityParser.activitiesIds(json)) data.activities[id] = allDone;
            PlayerPrefs.SetString("Caminho#1#_Atividade#" + chapter + "#_" + player, JsonFx.Json.JsonWriter.Serialize(data));
        }
    }
}
