// The start's input and screen: a file of lines "<frame> click <path>", "<frame> type <path> <text>",
// "<frame> drag <path> <path>" and "<frame> show <path>", played at their frames as the engine's input, and what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public sealed class InputScript
    {
        private readonly List<(int frame, string verb, string path, string text)> lines = new List<(int, string, string, string)>();

        /// <summary>Where show writes; the console unless a test reads it.</summary>
        public TextWriter Screen = Console.Out;

        public static InputScript Read(string path)
        {
            var script = new InputScript();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3 || parts[0].StartsWith("#"))
                {
                    continue;
                }

                script.lines.Add((int.Parse(parts[0]), parts[1], parts[2], parts.Length > 3 ? parts[3] : ""));
            }

            return script;
        }

        /// <summary>Runs the frames, playing each line after the frame it names.</summary>
        public void Run(int frames)
        {
            EngineLoop.RunFrames(frames, frame =>
            {
                foreach (var line in lines.Where(l => l.frame == frame))
                {
                    try
                    {
                        Play(line.verb, line.path, line.text);
                    }
                    catch (ArgumentException e)
                    {
                        Screen.WriteLine($"{line.verb} {line.path}: {e.Message}");
                    }
                    catch (Exception e)
                    {
                        // As the engine does with an exception in an event's listener.
                        UnityEngine.Debug.LogException(e.InnerException ?? e);
                    }
                }
            });
        }

        private void Play(string verb, string path, string text)
        {
            switch (verb)
            {
                case "click":
                    Click(path);
                    break;
                case "type":
                    Type(path, text);
                    break;
                case "touch":
                    Touch(path, text);
                    break;
                case "drag":
                    Drag(path, text);
                    break;
                case "show":
                    Screen.Write(Show(path));
                    break;
                default:
                    Screen.WriteLine($"unknown input: {verb}");
                    break;
            }
        }

        /// <summary>A pointer click on the active object at the path, as the event system delivers it: to the nearest object up from it that handles clicks.</summary>
        public static void Click(string path)
        {
            var pointer = Pointer();
            Transform target = Up<IPointerClickHandler>(Find(path).transform);

            // A tap: the pointer goes down and up on the object, which then takes the click.
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(pointer);
            }

            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(pointer);
            }

            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(pointer);
            }
        }

        private static readonly HashSet<GameObject> touched = new HashSet<GameObject>();

        /// <summary>
        /// A finger on the active object at the path, as the event system delivers it to the nearest object up from it
        /// that takes presses: "x y" presses it (unless the finger is on it already) and drags it to that offset from
        /// where it was pressed; "up" lifts the finger.
        /// </summary>
        public static void Touch(string path, string text)
        {
            Transform target = Up<IPointerDownHandler>(Find(path).transform);
            PointerEventData pointer = Pointer();
            if (text == "up")
            {
                touched.Remove(target.gameObject);
                Array.ForEach(target.GetComponents<IPointerUpHandler>(), handler => handler.OnPointerUp(pointer));
                return;
            }

            if (touched.Add(target.gameObject))
            {
                Array.ForEach(target.GetComponents<IPointerDownHandler>(), handler => handler.OnPointerDown(pointer));
            }

            string[] offset = text.Split(' ');
            pointer.position = new Vector2(float.Parse(offset[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(offset[1], System.Globalization.CultureInfo.InvariantCulture));
            // A finger that has not moved is no drag: the event system sends drags once it moves.
            if (pointer.position != Vector2.zero)
            {
                Array.ForEach(target.GetComponents<IDragHandler>(), handler => handler.OnDrag(pointer));
            }
        }

        /// <summary>
        /// A finger dragged from the active object at one path to the one at the other, as the event system delivers it: the
        /// nearest object up from the first that takes drags begins the drag where the first lies, is dragged to where the
        /// second lies, the nearest object up from the second that takes drops takes it, and the drag ends there.
        /// </summary>
        public static void Drag(string from, string to)
        {
            Transform start = Find(from).transform;
            Transform end = Find(to).transform;
            GameObject dragged = Up<IDragHandler>(start).gameObject;
            PointerEventData pointer = Pointer();
            pointer.pointerDrag = dragged;
            pointer.position = start.position;
            Array.ForEach(dragged.GetComponents<IBeginDragHandler>(), handler => handler.OnBeginDrag(pointer));
            pointer.position = end.position;
            Array.ForEach(dragged.GetComponents<IDragHandler>(), handler => handler.OnDrag(pointer));
            Array.ForEach(Up<IDropHandler>(end).GetComponents<IDropHandler>(), handler => handler.OnDrop(pointer));
            Array.ForEach(dragged.GetComponents<IEndDragHandler>(), handler => handler.OnEndDrag(pointer));
        }

        /// <summary>The left button's pointer of the scene's event system.</summary>
        private static PointerEventData Pointer()
        {
            return new PointerEventData(UnityEngine.Object.FindObjectOfType<EventSystem>()) { button = PointerEventData.InputButton.Left };
        }

        /// <summary>The nearest object up from the transform that takes the events of the handler type (the root if none does).</summary>
        private static Transform Up<THandler>(Transform target)
        {
            while (target.parent != null && target.GetComponents<THandler>().Length == 0)
            {
                target = target.parent;
            }

            return target;
        }

        /// <summary>Text typed into the input field at the path; at a slider, the value that it is dragged to.</summary>
        public static void Type(string path, string text)
        {
            Slider slider = Find(path).GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                return;
            }

            Find(path).GetComponent<InputField>().text = text;
        }

        /// <summary>A line for each active object under the path that a canvas draws, with what it shows.</summary>
        public static string Show(string path)
        {
            var lines = new StringBuilder();
            Show(Find(path).transform, path, lines);
            return lines.ToString();
        }

        /// <summary>
        /// The active object at the path; "Name[i]" in a path is the i-th (from 0) of the active
        /// children of that name, where a parent holds several.
        /// </summary>
        private static GameObject Find(string path)
        {
            int index = path.IndexOf('[');
            GameObject found = index < 0 ? GameObject.Find(path) : GameObject.Find(path.Substring(0, path.LastIndexOf('/', index)));
            while (found != null && index >= 0)
            {
                int slash = path.LastIndexOf('/', index) + 1;
                int close = path.IndexOf(']', index);
                string name = path.Substring(slash, index - slash);
                int nth = int.Parse(path.Substring(index + 1, close - index - 1));
                found = found.transform.Cast<Transform>().Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(nth).FirstOrDefault()?.gameObject;
                int next = path.IndexOf('[', close);
                string between = path.Substring(close + 1, (next < 0 ? path.Length : path.LastIndexOf('/', next)) - close - 1).TrimStart('/');
                found = between.Length == 0 || found == null ? found : found.transform.Find(between)?.gameObject;
                index = next;
            }

            return found != null && found.activeInHierarchy ? found : throw new ArgumentException($"no active object at {path}");
        }

        private static void Show(Transform transform, string path, StringBuilder lines)
        {
            Canvas canvas = transform.GetComponent<Canvas>();
            if (!transform.gameObject.activeInHierarchy || (canvas != null && !canvas.enabled))
            {
                return;
            }

            string shown = Shows(transform.gameObject);
            if (shown.Length > 0)
            {
                lines.AppendLine($"{path}:{shown}");
            }

            foreach (Transform child in transform)
            {
                Show(child, path + "/" + child.name, lines);
            }
        }

        private static string Shows(GameObject go)
        {
            var shown = new StringBuilder();
            foreach (Component component in go.GetComponents<Component>())
            {
                switch (component)
                {
                    case Text label when label.enabled && !string.IsNullOrEmpty(label.text):
                        shown.Append($" text \"{label.text}\"");
                        break;
                    case InputField field:
                        shown.Append($" input \"{field.text}\"");
                        break;
                    case Toggle toggle:
                        shown.Append($" toggle {(toggle.isOn ? "on" : "off")}");
                        break;
                    case Slider slider:
                        shown.Append($" slider {slider.value:0.##}");
                        break;
                    case Image image when image.fillAmount < 1f:
                        shown.Append($" fill {image.fillAmount:0.##}");
                        break;
                    case Button button when !button.interactable:
                        shown.Append(" button disabled");
                        break;
                }
            }

            return shown.ToString();
        }
    }
}
