/*
 * Drives the app from typed text commands. Boot resets the engine, registers the scene builders,
 * loads the Start scene and runs one frame, after which Run handles one line per call. Input
 * commands feed simulated touches, keys or UI events and then step one frame so the input takes
 * effect. The screen command prints UI texts, TextMesh texts, panels and visible FairyGUI texts;
 * the world command prints drawn objects outside any Canvas. Paths are slash-joined object names:
 * PathOf writes them, and Find, Click and FairyFind resolve them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// The engine's part for this app: scene and prefab builders, typed commands and the text screen.
    public static class HostApp
    {
        public static void Boot()
        {
            Engine.Reset();
            Scenes.RegisterAll();
            SceneManager.LoadScene("Start");
            Engine.Frame();
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads the same whatever the system locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// Runs one typed command; false ends the run.
        public static bool Run(string line, TextWriter output)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            // arg is the rest of the line after the command word, with inner spaces kept, so
            // "click Canvas/My Button" gives "Canvas/My Button".
            string arg = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                // Only "quit" returns false directly. Every other command returns
                // !Engine.QuitRequested, so running code can also end the run.
                case "quit": return false;
                case "wait": Engine.Wait(F(words[1])); break;
                case "frames": Engine.Frames(int.Parse(words[1])); break;
                case "screen": output.Write(Screen()); break;
                case "world": output.Write(World()); break;
                case "scene": SceneManager.LoadScene(arg); Engine.Frame(); break;
                // Key names are parsed case-insensitively, so "key escape" gives KeyCode.Escape.
                case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); Engine.Frame(); break;
                case "press": Input.Press(F(words[1]), F(words[2])); Engine.Frame(); break;
                case "move": Input.Move(F(words[1]), F(words[2])); Engine.Frame(); break;
                case "release": Input.Release(F(words[1]), F(words[2])); Engine.Frame(); break;
                // A frame runs between press and release, so the press is processed before the
                // release arrives.
                case "tap":
                    Input.Press(F(words[1]), F(words[2])); Engine.Frame();
                    Input.Release(F(words[1]), F(words[2])); Engine.Frame();
                    break;
                case "pinch":
                    Pinch(F(words[1]), F(words[2]), F(words[3]), F(words[4]));
                    break;
                case "click":
                    if (!Click(arg)) output.WriteLine("nothing to click at " + arg);
                    Engine.Frame();
                    break;
                case "drag":
                    // The path is every word between the command and the last two numbers: "drag
                    // Canvas/A B 10 -5" gives path "Canvas/A B" and the vector (10, -5) passed to
                    // EventSystem.Drag.
                    var target = Find(string.Join(" ", words.Skip(1).Take(words.Length - 3)));
                    if (target == null || !EventSystem.Drag(target, new Vector2(F(words[^2]), F(words[^1]))))
                        output.WriteLine("nothing to drag at " + words[1]);
                    Engine.Frame();
                    break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
            return !Engine.QuitRequested;
        }

        /// Two fingers on a line through (x, y), moved from one distance apart to another in five steps.
        static void Pinch(float x, float y, float from, float to)
        {
            // Runs six frames, i from 0 to 5, lerping the finger distance. Going from 100 to 200,
            // step 1 gives 120, with the fingers at x-60 and x+60. The first finger is pressed at
            // step 0 and moved afterwards, and the second finger is set again on every frame.
            for (int i = 0; i <= 5; i++)
            {
                float half = Mathf.Lerp(from, to, i / 5f) / 2;
                if (i == 0) Input.Press(x - half, y); else Input.Move(x - half, y);
                Input.SecondTouch(new Vector2(x + half, y));
                Engine.Frame();
            }
            // The first finger is released at its final position, and the second touch is cleared
            // with null.
            Input.Release(x - to / 2, y);
            Input.SecondTouch(null);
            Engine.Frame();
        }

        /// An active object by hierarchy path ("Canvas/Panel/Button").
        public static GameObject Find(string path)
        {
            var go = GameObject.Find(path);
            // Inactive matches come back as null, so callers treat them as not found.
            return go != null && go.activeInHierarchy ? go : null;
        }

        public static bool Click(string path)
        {
            // Paths starting with "GRoot/" go to FairyGUI. The object must be visible and
            // touchable, and its onClick handlers are then called directly.
            if (path.StartsWith("GRoot/"))
            {
                var obj = FairyFind(path);
                if (obj == null || !obj.visible || !obj.touchable) return false;
                obj.onClick.Call();
                return true;
            }
            var go = Find(path);
            return go != null && EventSystem.Click(go);
        }

        static GObject FairyFind(string path)
        {
            // Starts at GRoot.inst and skips the first path segment. At each step it takes the
            // first visible child with that name, and returns null on a missing name or on a
            // non-component partway down the path.
            GObject obj = GRoot.inst;
            foreach (var part in path.Split('/').Skip(1))
            {
                var com = obj as GComponent;
                if (com == null) return null;
                obj = Enumerable.Range(0, com.numChildren).Select(com.GetChildAt).FirstOrDefault(c => c.name == part && c.visible);
                if (obj == null) return null;
            }
            return obj;
        }

        /// <summary>
        /// Builds the path by recursion up to the root, as in "Canvas/Panel/Button".
        /// </summary>
        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// What a player would see, as text.
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
            foreach (var root in Engine.RootObjects())
                foreach (var go in root.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
                {
                    // UI Text takes priority and TextMesh is the fallback. Newlines are escaped so
                    // each entry stays on one output line.
                    var text = go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
                    // An object without text is listed as a panel if its name contains "Panel". It
                    // is also listed if the name contains "UI", it is not a Canvas and its parent
                    // is one; && binds tighter than ||, so the Canvas checks apply only to the
                    // "UI" case.
                    if (!string.IsNullOrEmpty(text)) sb.AppendLine(PathOf(go.transform) + ": " + text.Replace("\n", "\\n"));
                    else if (go.name.Contains("Panel") || go.name.Contains("UI") && go.GetComponent<Canvas>() == null && go.transform.parent?.GetComponent<Canvas>() != null)
                        sb.AppendLine(PathOf(go.transform) + " [panel]");
                }
            FairyTexts(GRoot.inst, "GRoot", sb);
            return sb.ToString();
        }

        /// Each active object outside a Canvas that draws: its path, screen point, size in world units and text.
        public static string World()
        {
            var sb = new StringBuilder();
            var camera = Camera.main;
            // With no main camera nothing is listed, since screen points cannot be computed.
            if (camera == null) return "";
            foreach (var root in Engine.RootObjects())
                foreach (var go in root.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
                {
                    var r = go.GetComponent<Renderer>();
                    var text = go.GetComponent<TextMesh>()?.text;
                    // Skips an object that has neither a visible renderer nor a TextMesh, and any
                    // object under a Canvas. A TextMesh with empty text is still listed.
                    if (r?.isVisible != true && text == null || go.GetComponentInParent<Canvas>() != null) continue;
                    var p = camera.WorldToScreenPoint(go.transform.position);
                    // Without a Renderer, the size falls back to the world scale.
                    var s = r?.bounds.size ?? go.transform.lossyScale;
                    // Formats with the invariant culture, so a 0.8-unit square prints as "size
                    // 0.8x0.8x0".
                    sb.AppendLine(FormattableString.Invariant($"{PathOf(go.transform)} @{p.x:0},{p.y:0} size {s.x:0.##}x{s.y:0.##}x{s.z:0.##}")
                        + (string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\""));
                }
            return sb.ToString();
        }

        static void FairyTexts(GComponent com, string path, StringBuilder sb)
        {
            for (int i = 0; i < com.numChildren; i++)
            {
                var child = com.GetChildAt(i);
                // Invisible children are skipped together with their whole subtree.
                if (!child.visible) continue;
                string p = path + "/" + child.name;
                if (!string.IsNullOrEmpty(child.text)) sb.AppendLine(p + ": " + child.text.Replace("\n", "\\n"));
                if (child is GComponent c) FairyTexts(c, p, sb);
            }
        }
    }
}
