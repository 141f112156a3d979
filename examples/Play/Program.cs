using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The host's part: registers the scenes, loads "Map", then reads one command a line from
    /// standard input and runs a frame after each.
    /// </summary>
    public static class Program
    {
        public const float FrameTime = 0.05f;

        public static void Register()
        {
            Host.RegisterLayer(GameScene.LimitBoundsLayer, "LimitBounds");
            Host.RegisterScene("Map", MapScene.Build);
            Host.RegisterScene("Game", GameScene.Build);
            Host.RegisterScene("Inventory", InventoryScene.Build);
        }

        public static void Main()
        {
            Register();
            Application.LoadLevel("Map");
            Host.Frame(FrameTime);
            Host.Frame(FrameTime);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Run(line);
            }
            PlayerPrefs.Save();
        }

        /// <summary>Runs one command, then frames: one, or as many as a wait lasts.</summary>
        public static void Run(string line)
        {
            string verb = line.Split(' ')[0], rest = line.Substring(verb.Length).Trim();
            int frames = 1;
            switch (verb)
            {
                case "click":
                    GameObject target = Find(rest);
                    if (target != null) UICamera.Tap(target);
                    break;
                case "drag":
                    string[] ends = rest.Split(new[] { "->" }, StringSplitOptions.None);
                    GameObject from = Find(ends[0].Trim()), to = ends.Length > 1 ? Find(ends[1].Trim()) : null;
                    if (from != null && to != null) UICamera.Drag(from, to);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(rest, out key)) Host.PressKey(key);
                    else Console.WriteLine("no key " + rest);
                    break;
                case "wait":
                    frames = Math.Max(1, (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime));
                    break;
                case "show":
                    Show();
                    break;
                case "load":
                    Application.LoadLevel(rest);
                    frames = 2;
                    break;
                case "pause":
                case "resume":
                    foreach (GameObject go in Objects())
                        go.SendMessage("OnApplicationPause", verb == "pause", SendMessageOptions.DontRequireReceiver);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: click PATH, drag PATH -> PATH, key NAME, wait SECONDS, show, load NAME, pause, resume, quit");
                    break;
            }
            for (int i = 0; i < frames && !Host.QuitRequested; i++) Host.Frame(FrameTime);
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) Console.WriteLine("nothing at " + path);
            return go;
        }

        static List<GameObject> Objects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Host.Roots)
                if (root.activeInHierarchy && (root.hideFlags & HideFlags.HideInHierarchy) == 0)
                    all.AddRange(root.GetComponentsInChildren<Transform>().Select(t => t.gameObject));
            return all;
        }

        /// <summary>The screen: each active object that shows or takes something, by path.</summary>
        public static void Show()
        {
            foreach (GameObject go in Objects())
            {
                List<string> parts = new List<string>();
                UILabel label = go.GetComponent<UILabel>();
                if (label != null) parts.Add("label \"" + label.text + "\"");
                TextMesh mesh = go.GetComponent<TextMesh>();
                if (mesh != null) parts.Add("text \"" + mesh.text + "\"");
                UIProgressBar progress = go.GetComponent<UIProgressBar>();
                if (progress != null) parts.Add("progress " + progress.value.ToString("0.##", CultureInfo.InvariantCulture));
                UISprite sprite = go.GetComponent<UISprite>();
                if (sprite != null) parts.Add("sprite " + sprite.spriteName);
                SpriteRenderer image = go.GetComponent<SpriteRenderer>();
                if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name);
                UITexture texture = go.GetComponent<UITexture>();
                if (texture != null && texture.mainTexture != null) parts.Add("texture " + texture.mainTexture.name);
                Animator animator = go.GetComponent<Animator>();
                if (animator != null) parts.Add("animator " + string.Join(",", animator.triggers));
                UIButton button = go.GetComponent<UIButton>();
                if (button != null) parts.Add(button.enabled ? "button" : "button (disabled)");
                Camera camera = go.GetComponent<Camera>();
                if (camera != null) parts.Add("camera " + camera.rect);
                if (parts.Count > 0) Console.WriteLine(Path(go.transform) + "  " + string.Join(", ", parts));
            }
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
