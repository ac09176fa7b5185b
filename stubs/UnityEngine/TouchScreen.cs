// Stand-in for the phone's touch screen (the host's part): one command a line.
//   tap X | tap A / X     a button found by its name or the text it shows (X inside A)
//   type X text           an input field (found by its name, its value or the label beside it)
//   pick X option         a dropdown
//   toggle X              a toggle
//   screen                prints what is visible
//   size W H              rotates or resizes the screen
//   wait N                runs N frames
//   quit
// What is inactive, under a CanvasGroup of alpha 0 or inside a collapsed RectMask2D is not seen
// and cannot be touched. After each command enough frames run for the slide animations to end.
// As on the phone, an exception thrown by a listener the touch fires is logged and the app goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class TouchScreen
    {
        public const int FramesPerCommand = 60;

        /// <summary>Reads commands until quit or the end of input, printing what they answer.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Frames(FramesPerCommand);
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                string answer = Execute(line);
                if (answer.Length > 0) output.WriteLine(answer);
            }
        }

        /// <summary>Carries out one command and the frames after it; returns what it prints.</summary>
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string rest = string.Join(" ", words.Skip(1));
            string answer;
            switch (words[0])
            {
                case "screen": return string.Join(Environment.NewLine, Screen());
                case "wait": Frames(int.Parse(rest)); return string.Empty;
                case "size":
                    UnityEngine.Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), true);
                    answer = string.Empty;
                    break;
                case "tap": answer = Tap(rest); break;
                case "toggle":
                    answer = Use<Toggle>(rest, false, (toggle, _) => toggle.isOn = !toggle.isOn);
                    break;
                case "type":
                    answer = Use<InputField>(rest, true, (field, text) => field.text = text);
                    break;
                case "pick":
                    answer = Use<Dropdown>(rest, true, (dropdown, option) =>
                    {
                        int index = dropdown.options.FindIndex(o => Same(o.text, option));
                        if (index < 0) throw new ArgumentException("no option '" + option + "'");
                        dropdown.value = index;
                    });
                    break;
                default:
                    return "commands: tap X | tap A / X | type X text | pick X option | toggle X | screen | size W H | wait N | quit";
            }
            Frames(FramesPerCommand);
            return answer;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        static bool Same(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        static bool Hidden(GameObject go)
        {
            if (!go.activeInHierarchy) return true;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return true;
            RectTransform rect = (RectTransform)go.transform;
            return go.GetComponent<RectMask2D>() != null && (rect.sizeDelta.x < 1f || rect.sizeDelta.y < 1f);
        }

        /// <summary>The visible objects, in drawing order, with their depth.</summary>
        static IEnumerable<KeyValuePair<GameObject, int>> Visible(GameObject go, int depth)
        {
            if (Hidden(go)) yield break;
            yield return new KeyValuePair<GameObject, int>(go, depth);
            foreach (Transform child in go.transform)
                foreach (var pair in Visible(child.gameObject, depth + 1)) yield return pair;
        }

        static IEnumerable<KeyValuePair<GameObject, int>> Visible()
        {
            return Engine.Roots.ToList().SelectMany(root => Visible(root.gameObject, 0));
        }

        static bool Touchable(GameObject go)
        {
            return go.GetComponentsInParent<CanvasGroup>().All(g => g.interactable && g.blocksRaycasts);
        }

        /// <summary>How deep below go it shows label: its name, its texts and the values of its
        /// input fields; a button shows none of the buttons inside it. Seen from a control inside
        /// go, the buttons that do not hold that control show nothing either.</summary>
        static int Distance(GameObject go, string label, GameObject from = null)
        {
            int best = Same(go.name, label) ? 0 : int.MaxValue;
            Button own = go.GetComponent<Button>();
            foreach (var pair in Visible(go, 0))
            {
                Button boundary = pair.Key.GetComponentInParent<Button>();
                if (own != null && boundary != own) continue;
                if (from != null && boundary != null && boundary.GetComponentsInParent<Transform>().Contains(go.transform)
                    && !from.GetComponentsInParent<Button>().Contains(boundary)) continue;
                Text text = pair.Key.GetComponent<Text>();
                InputField field = pair.Key.GetComponent<InputField>();
                if ((text != null && Same(text.text, label)) || (field != null && Same(field.text, label)))
                    best = Math.Min(best, pair.Value);
            }
            return best;
        }

        /// <summary>How far up from go the nearest object showing label is; a label beside a field counts.</summary>
        static int Reach(GameObject go, string label, bool scope = false)
        {
            int steps = 0;
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent, steps++)
            {
                int distance = Distance(t.gameObject, label, scope ? go : null);
                if (distance != int.MaxValue) return steps * 100 + distance;
            }
            return int.MaxValue;
        }

        /// <summary>Finds the visible control of type T that "A / X" or "X" names.</summary>
        static T Find<T>(string target, bool besideLabel) where T : Component
        {
            string[] parts = target.Split(new[] { " / " }, StringSplitOptions.None);
            string name = parts.Last();
            T best = null;
            int bestScore = int.MaxValue;
            foreach (var pair in Visible())
            {
                T control = pair.Key.GetComponent<T>();
                if (control == null) continue;
                int score = besideLabel ? Reach(pair.Key, name) : Distance(pair.Key, name);
                if (score == int.MaxValue) continue;
                if (parts.Length > 1)
                {
                    int scope = Reach(pair.Key, parts[0], true);
                    if (scope == int.MaxValue) continue;
                    score += scope * 1000;
                }
                if (score <= bestScore)
                {
                    best = control;
                    bestScore = score;
                }
            }
            return best;
        }

        static string Tap(string target)
        {
            Button button = Find<Button>(target, false);
            if (button == null) return "nothing to tap: " + target;
            if (!button.interactable || !Touchable(button.gameObject)) return "not interactable: " + target;
            try { button.onClick.Invoke(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return string.Empty;
        }

        /// <summary>Finds the longest leading words that name a control and hands it the rest.</summary>
        static string Use<T>(string words, bool takesValue, Action<T, string> use) where T : Selectable
        {
            string[] parts = words.Split(' ');
            for (int count = parts.Length; count > 0; count--)
            {
                T control = Find<T>(string.Join(" ", parts.Take(count)), true);
                if (control == null) continue;
                if (!takesValue && count < parts.Length) continue;
                if (!control.interactable || !Touchable(control.gameObject)) return "not interactable: " + words;
                try { use(control, string.Join(" ", parts.Skip(count))); }
                catch (ArgumentException e) { return e.Message; }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return string.Empty;
            }
            return "not found: " + words;
        }

        /// <summary>The lines of what is visible: texts, [buttons], fields, dropdowns and toggles.
        /// The single lines of siblings (cells, tabs, the buttons of a bar) share one line.</summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            Transform lastParent = null;
            bool lastSingle = false;
            foreach (var pair in Visible())
            {
                List<string> own = Shown(pair.Key);
                if (own.Count == 0) continue;
                Transform parent = pair.Key.transform.parent;
                if (own.Count == 1 && lastSingle && ReferenceEquals(parent, lastParent))
                    lines[lines.Count - 1] += " | " + own[0];
                else
                    lines.AddRange(own.Select(line => new string(' ', Math.Min(pair.Value, 12)) + line));
                lastParent = parent;
                lastSingle = own.Count == 1;
            }
            return lines;
        }

        static List<string> Shown(GameObject go)
        {
            List<string> lines = new List<string>();
            Transform parent = go.transform.parent;
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Image image = go.GetComponent<Image>();
            InputField field = go.GetComponent<InputField>();
            Dropdown dropdown = go.GetComponent<Dropdown>();
            Toggle toggle = go.GetComponent<Toggle>();
            bool labelOfControl = parent != null && (parent.GetComponent<Button>() != null || parent.GetComponent<Toggle>() != null);
            if (button != null || toggle != null)
            {
                Text label = text ?? go.transform.children.Select(c => c.GetComponent<Text>()).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy);
                string shown = label != null ? label.text : (go.GetComponentInChildren<Text>() == null ? go.name : null);
                bool selected = image != null && image.color == Color.white;
                if (toggle != null) lines.Add((toggle.isOn ? "(x) " : "( ) ") + shown);
                else if (shown != null) lines.Add("[" + shown + "]" + (selected ? " *" : string.Empty));
            }
            else if (text != null && !labelOfControl && text.text.Length > 0) lines.Add(text.text);
            if (field != null) lines.Add(go.name + ": [" + field.text + "]");
            if (dropdown != null && dropdown.options.Count > 0)
                lines.Add(go.name + ": <" + dropdown.options[dropdown.value].text + "> of " + string.Join(" | ", dropdown.options.Select(o => o.text)));
            if (image != null && image.sprite != null && button == null && go.GetComponentInParent<Button>() == null)
                lines.Add("(" + image.sprite.name + ")");
            return lines;
        }
    }
}
