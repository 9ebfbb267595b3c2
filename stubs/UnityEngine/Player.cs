// Stand-in for the Unity engine: what host/ and tests need as a player's hand and eyes (start a scene, tap, drag, press keys, OnGUI buttons, print the screen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;
// Run: an exception in a script's pointer or drag handler is logged and the player goes on, as in Unity.
using static UnityEngine.Events.UnityEventBase;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Points the engine at the project (src/Resources) and the data folder, then loads the scene.</summary>
        public static void Start(string scene, string dataPath)
        {
            if (ResourcesRoot == null)
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) dir = dir.Parent;
                ResourcesRoot = Path.Combine(dir?.FullName ?? ".", "src", "Resources");
            }
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            Directory.SetCurrentDirectory(dataPath);
            SceneManagement.SceneManager.LoadScene(scene);
        }

        /// <summary>The active object of that name or path that a tap would reach, the topmost when several match; "NAME#N" the Nth of them in the order they were made.</summary>
        public static GameObject FindActive(string name)
        {
            var n = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)#(\d+)$");
            var all = SceneObjects().Where(g => g.activeInHierarchy && Matches(g, n.Success ? n.Groups[1].Value : name));
            return n.Success ? all.ElementAtOrDefault(int.Parse(n.Groups[2].Value) - 1) : all.LastOrDefault();
        }

        /// <summary>Whether Unity's raycast would reach the object: raycaster enabled and no CanvasGroup that lets it through.</summary>
        public static bool Reachable(GameObject g)
        {
            if (g == null || !g.activeInHierarchy) return false;
            bool raycasterSeen = false;
            for (var t = g.transform; t != null; t = t.parent)
            {
                foreach (var cg in t.GetComponents<CanvasGroup>()) if (cg.enabled && !cg.blocksRaycasts) return false;
                var gr = t.GetComponent<GraphicRaycaster>();
                if (gr != null && !raycasterSeen) { if (!gr.enabled) return false; raycasterSeen = true; }
            }
            return true;
        }

        static T Handler<T>(GameObject g) where T : class
        {
            for (var t = g.transform; t != null; t = t.parent)
            {
                var h = t.GetComponents<T>().FirstOrDefault(x => !(x is Behaviour b) || b.isActiveAndEnabled);
                if (h != null) return h;
            }
            return null;
        }

        static string pendingGui, guiClicked;
        static List<string> guiButtons;
        internal static bool GuiButton(string label)
        {
            guiButtons?.Add(label);
            if (pendingGui != null && label == pendingGui) { guiClicked = label; pendingGui = null; return true; }
            return false;
        }
        static void RunOnGUI()
        {
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Message(mb, "OnGUI");
        }

        /// <summary>Taps the object (its Button or pointer handler) or the OnGUI button with that label; false when nothing is reached.</summary>
        public static bool Click(string name)
        {
            var g = FindActive(name);
            if (g != null)
            {
                if (!Reachable(g)) { Debug.Log("[player] " + name + " cannot be reached"); Step(); return false; }
                var pos = (Vector2)g.transform.position;
                var e = new PointerEventData(null) { position = pos, pressPosition = pos, pointerPress = g };
                Input.mousePosition = pos;
                Input.Press(KeyCode.Mouse0);
                Step();
                Run(() => Handler<IPointerDownHandler>(g)?.OnPointerDown(e));
                Input.Release(KeyCode.Mouse0);
                Step();
                Run(() => Handler<IPointerUpHandler>(g)?.OnPointerUp(e));
                var h = Handler<IPointerClickHandler>(g);
                if (h == null) { Debug.Log("[player] nothing to tap on " + name); return false; }
                if (h is Selectable s && !s.IsInteractable()) { Debug.Log("[player] " + name + " is not interactable"); return false; }
                Run(() => h.OnPointerClick(e));
                Step();
                return true;
            }
            pendingGui = name; guiClicked = null;
            RunOnGUI();
            pendingGui = null;
            Step();
            if (guiClicked == null) Debug.Log("[player] no object or button " + name);
            return guiClicked != null;
        }

        /// <summary>Presses on the object, moves the pointer to the screen point over some frames, holds it there as long, releases.</summary>
        public static bool Drag(string name, float x, float y)
        {
            var g = FindActive(name);
            if (!Reachable(g)) { Debug.Log("[player] " + name + " cannot be reached"); return false; }
            var start = (Vector2)g.transform.position;
            var e = new PointerEventData(null) { position = start, pressPosition = start, pointerPress = g, pointerDrag = g, dragging = true };
            Input.mousePosition = start;
            Input.Press(KeyCode.Mouse0);
            Step();
            Run(() => Handler<IPointerDownHandler>(g)?.OnPointerDown(e));
            var drag = Handler<IDragHandler>(g);
            Run(() => Handler<IBeginDragHandler>(g)?.OnBeginDrag(e));
            const int frames = 10;
            for (int i = 1; i <= 2 * frames; i++)
            {
                var p = Vector2.Lerp(start, new Vector2(x, y), i / (float)frames);
                e.delta = p - e.position; e.position = p;
                Input.mousePosition = p;
                Run(() => drag?.OnDrag(e));
                Step();
            }
            Input.Release(KeyCode.Mouse0);
            Step();
            Run(() => Handler<IEndDragHandler>(g)?.OnEndDrag(e));
            Run(() => Handler<IPointerUpHandler>(g)?.OnPointerUp(e));
            Step();
            return true;
        }

        /// <summary>Presses and releases a key over two frames.</summary>
        public static void Key(KeyCode k) { Input.Press(k); Step(); Input.Release(k); Step(); }

        /// <summary>Types the text into the InputField of that name, as a player's keyboard does, and ends the edit.</summary>
        public static bool Type(string name, string text)
        {
            var f = FindActive(name)?.GetComponent<InputField>();
            if (f == null || !Reachable(f.gameObject)) { Debug.Log("[player] no field " + name); return false; }
            f.text = text; f.onEndEdit.Invoke(text); Step(); return true;
        }

        /// <summary>Presses and releases the mouse at the screen's centre.</summary>
        public static void Tap()
        {
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Key(KeyCode.Mouse0);
        }

        /// <summary>What is shown: the active objects, nested, with texts, sprites, slider values, positions and buttons; then the OnGUI buttons.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var r in Roots()) Print(r, 0, sb);
            guiButtons = new List<string>();
            RunOnGUI();
            if (guiButtons.Count > 0) sb.AppendLine("OnGUI buttons: " + string.Join(" | ", guiButtons.Select(b => "[" + b + "]")));
            guiButtons = null;
            return sb.ToString();
        }

        static void Print(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeSelf || g.hideFlags != HideFlags.None) return;
            var p = g.transform.position;
            sb.Append(' ', depth * 2).Append(g.name).Append($" ({p.x:0},{p.y:0})");
            foreach (var c in g.components)
            {
                switch (c)
                {
                    case Text t when t.enabled: sb.Append(" text=\"").Append(t.text.Replace("\n", "\\n")).Append('"'); break;
                    case Image i when i.enabled && i.overrideSprite != null: sb.Append(" sprite=").Append(i.overrideSprite.name); break;
                    case RawImage ri when ri.texture != null: sb.Append(" texture=").Append(ri.texture.name); break;
                    case Slider s: sb.Append($" slider={s.value:0.##}/{s.maxValue:0.##}"); break;
                    case Toggle tg: sb.Append(tg.isOn ? " [on]" : " [off]"); break;
                    case InputField f: sb.Append(" input=\"").Append(f.text).Append('"'); break;
                    case Button b: sb.Append(b.enabled && b.IsInteractable() && Reachable(g) ? " [button]" : " [button off]"); break;
                    case CanvasGroup cg when cg.alpha < 1: sb.Append($" alpha={cg.alpha:0.##}"); break;
                }
            }
            sb.AppendLine();
            foreach (var ch in g.transform.children.ToList()) Print(ch.gameObject, depth + 1, sb);
        }
    }

    public class GUILayoutOption { }
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => Engine.GuiButton(text);
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] o) { }
        public static void Space(float s) { }
    }
    public static class GUI
    {
        public static bool Button(Rect r, string text) => Engine.GuiButton(text);
        public static void Label(Rect r, string text) { }
    }
}
