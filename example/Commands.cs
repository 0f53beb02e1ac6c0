using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;

namespace Example
{
    /// <summary>
    /// The commands of the example, one a line (DESIGN.md): they press what a player would press and
    /// print what would be on screen.
    /// </summary>
    public static class Commands
    {
        /// <summary>An empty world, the scenes registered, the boot scene loaded and its first second run.</summary>
        public static void Start(bool gameplay = false)
        {
            Host.Reset();
            Scenes.Register(gameplay);
            Host.LoadScene("Boot");
            Host.RunSeconds(1);
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs one command. What a player presses is followed by one frame, as a hand is never
        /// faster than that.</summary>
        public static string Run(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Host.RunSeconds(Number(words[1]));
                        return "";
                    case "show":
                        return Show();
                    case "axis":
                        Host.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[words.Length - 1]));
                        return "";
                    case "where":
                        var name = string.Join(" ", words.Skip(1));
                        var found = GameObject.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
                        var camera = found?.GetComponent<Camera>();
                        return found == null ? $"no object {name}" : $"{found.name} at {found.position}, facing {found.eulerAngles}{(camera ? $", size {camera.orthographicSize:0.00}" : "")}";
                    case "quit":
                        Host.Quit();
                        return "";
                }
                var output = Press(words);
                if (!Host.QuitRequested) Host.Frame();
                return output ?? "";
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                return "usage: wait S | show | click <Name> [choice] | nav up|down|left|right | submit | <Action> [x [y]] | release <Action> | key <KeyCode> | axis <Name> <value> | where <Name> | quit";
            }
        }

        static string Press(string[] words)
        {
            switch (words[0])
            {
                case "click":
                    return Host.Click(words[1], words.ElementAtOrDefault(2));
                case "nav":
                    Navigate(words[1]);
                    return null;
                case "submit":
                    if (Host.ShownScreen() != null) Host.MenuSubmit();
                    else Host.Submit();
                    return null;
                case "release":
                    return Host.ReleaseAction(words[1]);
                case "key":
                    Host.PressKey(words[1]);
                    return null;
                default:
                    return Host.PressAction(words[0], words.Skip(1).Select(Number).ToArray());
            }
        }

        static void Navigate(string direction)
        {
            var d = (NavigationMoveEvent.Direction)Enum.Parse(typeof(NavigationMoveEvent.Direction), direction, true);
            if (Host.ShownScreen() != null)
            {
                Host.MenuNavigate(d);
                return;
            }
            Host.Navigate(d == NavigationMoveEvent.Direction.Up || d == NavigationMoveEvent.Direction.Left ? -1 : 1);
        }

        /// <summary>The shown menu screen with its elements, then every shown text with its visible characters.</summary>
        public static string Show()
        {
            var output = new StringBuilder();
            var screen = Host.ShownScreen();
            if (screen != null)
            {
                output.AppendLine($"screen {screen.name}");
                var focused = Host.FocusedElement(screen);
                foreach (var e in Elements(screen.rootVisualElement).Where(e => !string.IsNullOrEmpty(e.name) && e.name != "BGBox"))
                {
                    var value = e is Slider s ? $" = {s.value:0.00}" : e is Toggle t ? $" = {t.value}" : e is DropdownField d ? $" = {d.value}" : "";
                    var state = !e.displayed ? " (hidden)" : !e.enabledInHierarchy ? " (disabled)" : "";
                    output.AppendLine($"  {e.name}{value}{state}{(e == focused ? " [focused]" : "")}");
                }
            }
            var selected = EventSystem.current?.currentSelectedGameObject;
            foreach (var text in GameObject.FindObjectsOfType<TMP_Text>())
            {
                var visible = Visible(text).TrimEnd();
                if (visible.Length == 0) continue;
                var alpha = Alpha(text.transform);
                if (alpha == 0) continue;
                output.AppendLine($"{text.name}: {visible}{(alpha < 1 ? $" (alpha {alpha:0.00})" : "")}{(selected != null && text.transform.IsChildOf(selected.transform) ? " [selected]" : "")}");
            }
            return output.ToString().TrimEnd();
        }

        static IEnumerable<VisualElement> Elements(VisualElement e) => new[] { e }.Concat(e.Children().SelectMany(Elements));

        static string Visible(TMP_Text text)
        {
            var plain = Regex.Replace(text.text ?? "", "</?(b|i|u|s|color|size|mark|alpha|font|link|style)(=[^>]*)?>", "");
            return plain.Length > text.maxVisibleCharacters ? plain.Substring(0, text.maxVisibleCharacters) : plain;
        }

        static float Alpha(Transform t)
        {
            var alpha = 1f;
            for (; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g) alpha *= g.alpha;
            return alpha;
        }

        static bool IsChildOf(this Transform t, Transform parent)
        {
            for (; t != null; t = t.parent)
                if (t == parent) return true;
            return false;
        }
    }
}
