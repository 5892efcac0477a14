// Stand-in for the engine (UnityEngine): the host's side, which does what the engine's player and
// editor would: it builds scenes, sets serialized fields, steps frames, presses keys and prints the
// screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static TextWriter Out = Console.Out;
        public static readonly List<string> Log = new();
        /// <summary>The scene builders by build index.</summary>
        public static readonly Dictionary<int, Action> Scenes = new();
        internal static readonly Dictionary<string, Object> Resources = new();

        internal static void Print(string line)
        {
            Log.Add(line);
            Out.WriteLine(line);
        }

        /// <summary>Sets a serialized field by its name, private fields of base classes included.</summary>
        public static T Set<T>(T target, string field, object value) where T : class
        {
            FieldInfo info = Cloner.Field(target.GetType(), field);
            info.SetValue(target, value);
            return target;
        }

        /// <summary>Makes an object an asset (a prefab): out of the scene, never woken, only cloned.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            World.objects.RemoveAll(o => !o.live);
            return go;
        }

        public static void RegisterResource(string path, Object asset) => Resources[path] = asset;

        /// <summary>Throws away the whole world, kept objects too, as a new run of the game would start.</summary>
        public static void Reset()
        {
            World.Unload(o => true);
            World.objects.Clear();
            World.coroutines.Clear();
            World.doomed.Clear();
            World.timed.Clear();
            DG.Tweening.DOTween.active.Clear();
            Keyboard.current.keys.Clear();
            Log.Clear();
            World.scene = -1;
            World.nextScene = null;
        }

        public static void LoadScene(int index) => World.Load(index);
        public static int Scene => World.scene;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) World.Step();
        }

        public static void Wait(float seconds) => Step(Mathf.Max(1, (int)Math.Round(seconds / FrameTime)));

        /// <summary>A key goes down for one frame.</summary>
        public static void Press(string key)
        {
            Hold(key);
            Step();
            Release(key);
        }

        public static void Hold(string key) => Keyboard.current[key].Down();
        public static void Release(string key) => Keyboard.current[key].down = false;

        public static void MoveMouse(float dx, float dy)
        {
            Mouse.current.delta.value = new Vector2(dx, dy);
            Step();
        }

        /// <summary>Clicks a UI button or an IMGUI button by its label in the next frame.</summary>
        public static void Click(string label)
        {
            World.click = label;
            Step();
        }

        internal static string Label(Button button)
        {
            TMP_Text text = button.GetComponentInChildren<TMP_Text>();
            if (text != null && text.gameObject.activeInHierarchy) return text.text;
            Image image = button.GetComponent<Image>();
            return image != null && image.enabled && image.sprite != null ? image.sprite.name : "";
        }

        /// <summary>What the screen shows: the active UI, one object a line, and the IMGUI controls.</summary>
        public static string PrintScreen()
        {
            var lines = new List<string>();
            foreach (GameObject go in World.Live().Where(o => o.transform.parent == null).SelectMany(Shown))
            {
                if (go.transform.parent?.gameObject.GetComponent<GridLayoutGroup>() != null) continue;
                var parts = new List<string>();
                foreach (Component c in go.components)
                {
                    switch (c)
                    {
                        case TMP_Text { enabled: true } text:
                            parts.Add($"\"{text.Shown()}\"");
                            break;
                        case Image { enabled: true } image:
                            parts.Add($"image{(image.sprite != null ? " " + image.sprite.name : "")} alpha {image.color.a:0.00}");
                            break;
                        case Slider slider:
                            parts.Add($"bar {slider.value:0.00}");
                            break;
                        case CanvasGroup group:
                            parts.Add($"group alpha {group.alpha:0.00}");
                            break;
                        case GridLayoutGroup grid:
                            List<Button> tiles = go.transform.children.Select(t => t.gameObject.GetComponent<Button>()).ToList();
                            for (int i = 0; i < tiles.Count; i += Math.Max(1, grid.constraintCount))
                                parts.Add(string.Concat(tiles.Skip(i).Take(grid.constraintCount).Select(b => $"[{Label(b),-5}]")));
                            break;
                    }
                }
                float turn = go.transform.localEulerAngles.z;
                if (turn > 0.5f) parts.Add($"at ({go.transform.localPosition.x:0}, {go.transform.localPosition.y:0}) turned {turn:0}°");
                string depth = new string(' ', 2 * Depth(go.transform));
                lines.Add($"{depth}{go.name}{(parts.Count > 0 ? ": " : "")}{string.Join(", ", parts)}");
            }
            if (GUILayout.shown.Count > 0) lines.Add("GUI: " + string.Join(" | ", GUILayout.shown));
            return string.Join(Environment.NewLine, lines);
        }

        private static IEnumerable<GameObject> Shown(GameObject go) => go.activeSelf
            ? (go.transform is RectTransform ? new[] { go } : Array.Empty<GameObject>()).Concat(go.transform.children.SelectMany(c => Shown(c.gameObject)))
            : Array.Empty<GameObject>();

        private static int Depth(Transform t) => t.parent == null ? 0 : 1 + Depth(t.parent);
    }
}
