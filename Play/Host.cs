// The start: Unity's part of a running game (frames, dialogs shown) and the typed commands that drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Drives a running game from typed text commands and prints the dialogs it shows. Start
    /// registers the scenes and opens one. After that, Frame runs one engine frame and prints a
    /// "dialog:" line for each DialogManager whose text is new or has changed, and Run parses one
    /// command line and dispatches it. Waiting stays true until the deadline set by a "wait"
    /// command passes. Commands look objects up by name among active objects, and most failures
    /// print an "error:" line instead of ending the run.
    /// </summary>
    public sealed class Host
    {
        /// <summary>
        /// Maps each dialog's instance ID to the last text printed for it, so a dialog is printed
        /// once per change instead of every frame.
        /// </summary>
        readonly Dictionary<int, string> dialogsShown = new Dictionary<int, string>();
        /// <summary>
        /// Starts at DateTime.MinValue, so Waiting is false until the first wait command.
        /// </summary>
        DateTime waitUntil;

        public bool Waiting => DateTime.UtcNow < waitUntil;

        public void Start(string scene)
        {
            Scenes.Register();
            Engine.OpenScene(scene);
        }

        /// <summary>One frame, then a line for each dialog newly shown or showing a new text.</summary>
        public void Frame()
        {
            Engine.RunFrame();
            // Collects the IDs found this frame. Entries for dialogs not found are then dropped,
            // so a dialog that comes back with the same text is printed again.
            var live = new HashSet<int>();
            foreach (var d in UnityEngine.Object.FindObjectsOfType<DialogManager>())
            {
                // A dialog with no content text counts as an empty string, so it prints "dialog: "
                // once.
                var text = d.contentText != null ? d.contentText.text : "";
                live.Add(d.GetInstanceID());
                if (dialogsShown.TryGetValue(d.GetInstanceID(), out var old) && old == text) continue;
                dialogsShown[d.GetInstanceID()] = text;
                Engine.Print("dialog: " + text);
            }
            // The keys are copied with ToList first, because removing from the dictionary while
            // enumerating its keys would throw.
            foreach (var id in dialogsShown.Keys.Where(k => !live.Contains(k)).ToList()) dialogsShown.Remove(id);
        }

        /// <summary>Runs one command; false to stop.</summary>
        public bool Run(string line)
        {
            // Empty entries are dropped, so repeated spaces never make empty words. A blank line
            // or one starting with # is skipped and the run continues.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // For example, "wait 1.5" sets the deadline 1.5 seconds from now. The
                        // invariant culture means the decimal point is always '.'.
                        waitUntil = DateTime.UtcNow.AddSeconds(double.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "scene":
                        Engine.Print(Engine.ActiveScene);
                        break;
                    case "show":
                        Show(words.Length > 1 ? Rest(line, 1) : null);
                        break;
                    case "call":
                        // Arguments are the separate words after the target, so none can hold a
                        // space. Click and type use Rest instead, which keeps spaces in names and
                        // text.
                        Call(words[1], words.Skip(2).ToArray());
                        break;
                    case "click":
                        Click(Rest(line, 1));
                        break;
                    case "type":
                        Type(words[1], Rest(line, 2));
                        break;
                    case "tap":
                        Engine.Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "drag":
                        Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                        break;
                    case "pause":
                        Engine.Broadcast("OnApplicationPause", true);
                        break;
                    case "resume":
                        Engine.Broadcast("OnApplicationPause", false);
                        break;
                    case "quit":
                        Engine.Broadcast("OnApplicationQuit");
                        // The only command that returns false.
                        return false;
                    default:
                        Engine.Print("error: unknown command " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (!(e is TargetInvocationException))
            {
                // A missing word (index out of range) or an unparsable number lands here.
                // Exceptions of type TargetInvocationException are excluded by the filter and
                // propagate out of Run.
                Engine.Print("error: " + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Returns the line after its first skip words. For example, Rest("type Name  hello world",
        /// 2) cuts at the space after "type", then after "Name", trims the extra space and gives
        /// "hello world". With too few words it gives "".
        /// </summary>
        static string Rest(string line, int skip)
        {
            var s = line.TrimStart();
            for (int i = 0; i < skip; i++)
            {
                var sp = s.IndexOf(' ');
                s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
            }
            return s;
        }

        static GameObject Named(string name) => GameObject.Find(name) ?? throw new Exception("no active object " + name);

        public static string PathOf(GameObject g)
        {
            var parts = new List<string>();
            // Inserting at the front makes the path read from the root down, for example
            // "Seat1/Gun/Bullet".
            for (var t = g.transform; t != null; t = t.parent) parts.Insert(0, t.name);
            return string.Join("/", parts);
        }

        /// <summary>The value an object shows: its text, input, toggle, bar or sprite, or where it is if it can be hit.</summary>
        static string ValueOf(GameObject g)
        {
            // The first component, in the object's component order, that matches a case decides
            // the value. An object matching none is left out of show.
            foreach (var c in g.GetComponents<Component>())
                switch (c)
                {
                    case InputField f: return f.text;
                    case Text t: return t.text;
                    case Toggle t: return t.isOn ? "on" : "off";
                    case Switch s: return s.IsOn ? "on" : "off";
                    case Progressbar p: return p.Value + "/" + p.Max;
                    case SpriteRenderer r when r.sprite != null: return r.sprite.name;
                    case DigitalRuby.LightningBolt.LightningBoltScript bolt: return bolt.StartObject.name + " -> " + bolt.EndObject.name;
                    // A collider with no other value reports its position to one decimal, for
                    // example "at (-4.8, 4.9)".
                    case Collider2D _: return $"at ({g.transform.position.x:0.0}, {g.transform.position.y:0.0})";
                }
            return null;
        }

        void Show(string name)
        {
            var roots = name == null ? Engine.RootObjects().ToList() : new List<GameObject> { Named(name) };
            foreach (var r in roots) ShowTree(r);
        }

        void ShowTree(GameObject g)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!g.activeInHierarchy) return;
            var v = ValueOf(g);
            if (v != null) Engine.Print(PathOf(g) + " = " + v);
            foreach (Transform c in g.transform) ShowTree(c.gameObject);
        }

        /// <summary>A public method on the active component of that type, called as a wired button would.</summary>
        void Call(string target, string[] args)
        {
            // The target has the form Type.Method and is split at the last dot, for example
            // "PlayOffline.LightningAction". With no dot, Substring(0, -1) throws, and Run prints
            // that as an error.
            var dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
            // Types are matched by short name. A disabled Behaviour is passed over, while a
            // component that is not a Behaviour always qualifies.
            var comp = UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour b) || b.enabled))
                       ?? throw new Exception("no active " + typeName);
            // Overloads are told apart only by parameter count; the first public instance method
            // with that many parameters is used.
            var m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                    ?? throw new Exception($"no {typeName}.{method} taking {args.Length} arguments");
            var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            try
            {
                var r = m.Invoke(comp, values);
                // A method returning an IEnumerator is started as a coroutine on the same
                // component, so its body actually runs.
                if (r is System.Collections.IEnumerator e && comp is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Engine.Print($"error: {e.InnerException.GetType().Name}: {e.InnerException.Message}"); }
        }

        static object Convert(string s, System.Type t)
        {
            // For example, "3" converts to the int 3 through ChangeType. An enum name matches
            // without regard to case. GameObject and Component parameters are looked up by object
            // name.
            if (t == typeof(string)) return s;
            if (t == typeof(GameObject)) return Named(s);
            if (typeof(Component).IsAssignableFrom(t)) return Named(s).GetComponent(t) ?? throw new Exception($"{s} has no {t.Name}");
            if (t.IsEnum) return Enum.Parse(t, s, true);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        void Click(string name)
        {
            var g = Named(name);
            // The selection is set first, so code that reads EventSystem.current's selection sees
            // the clicked object.
            EventSystem.current.SetSelectedGameObject(g);
            // A toggle is flipped directly rather than pressed, and one that is not interactable
            // is left as it is.
            if (g.GetComponents<Toggle>().FirstOrDefault() is Toggle t)
            {
                // a toggle of a group that must keep one on stays on
                if (t.interactable) t.isOn = !t.isOn || (t.group != null && !t.group.allowSwitchOff);
                return;
            }
            var b = g.GetComponent<Button>() ?? throw new Exception(name + " has no button");
            b.Press();
        }

        void Type(string name, string text)
        {
            var f = Named(name).GetComponent<InputField>() ?? throw new Exception(name + " has no input field");
            f.text = text;
            // onEndEdit is invoked by hand, because setting the text does not by itself end an
            // edit.
            f.onEndEdit.Invoke(f.text);
        }

        /// <summary>Moves the object to a screen pixel and ends the drag there, as the scene's drag handler would.</summary>
        void Drag(string name, float x, float y)
        {
            var g = Named(name);
            var p = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
            // The object keeps its own z, so its depth against other objects is unchanged.
            g.transform.position = new Vector3(p.x, p.y, g.transform.position.z);
            // The object has already moved when this check runs, so dragging an object with no end
            // handler still moves it before the error is raised.
            if (!Scenes.DragEnds.TryGetValue(g.name, out var end)) throw new Exception("nothing is wired to the end of a drag of " + name);
            end(g);
        }
    }
}
