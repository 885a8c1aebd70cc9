// Stand-in for the Unity engine (UnityEngine): the player loop a host drives. Lifecycle messages by reflection,
// coroutines, deferred destruction, scene loading, placeholders for content a scene or prefab would hold,
// 2D triggers, visibility and mouse input. Not Unity; only what this game needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static List<GameObject> building;
        static string pendingScene;
        internal static int assetDepth;
        internal static int frame;
        static double lastReal;
        internal static float time, deltaTime, fixedTime, realtime;
        internal static Vector3? tapAt;
        internal static bool mouseDown;
        internal static Vector3 mousePosition;

        /// <summary>Where each printed line goes (standard output unless the host says otherwise).</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>The scenes the host can build, by name (names compare without case, as "home" and "Home").</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Prefabs the host builds for a Resources path or a bundle asset; null leaves a blank placeholder.</summary>
        public static Func<string, GameObject> Prefabs = _ => null;
        public static string ActiveScene { get; private set; } = "";

        public static void Print(string line) { lock (Output) Output(line); }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var frames = new StackTrace(e, true).GetFrames() ?? new StackFrame[0];
            bool Own(StackFrame f) { var n = f.GetMethod()?.DeclaringType?.Assembly.GetName().Name ?? "System"; return !n.StartsWith("System") && !n.StartsWith("Microsoft"); }
            var at = frames.FirstOrDefault(Own) ?? frames.FirstOrDefault();
            var where = at?.GetMethod()?.DeclaringType == null ? "" : $" at {at.GetMethod().DeclaringType.Name}.{at.GetMethod().Name}" + (at.GetFileLineNumber() > 0 ? $":{at.GetFileLineNumber()}" : "");
            Print($"error: {e.GetType().Name}: {e.Message}{where}");
        }

        // ---------------------------------------------------------------- objects
        internal static void Register(GameObject g)
        {
            if (g.isAsset) return;
            objects.Add(g);
            g.transform.name = g.name;
            building?.Add(g);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();
        public static IReadOnlyList<GameObject> RootObjects() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();
        internal static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var d in Hierarchy(c.gameObject)) yield return d;
        }
        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject g, bool deep) =>
            (deep ? Hierarchy(g) : new[] { g }).SelectMany(x => x.components).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        internal static GameObject Find(string name)
        {
            if (name.StartsWith("/")) name = name.Substring(1);
            var parts = name.Split('/');
            foreach (var g in LiveObjects().Where(g => g.activeInHierarchy && g.name == parts[parts.Length - 1]))
            {
                var t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok) return g;
            }
            return null;
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (!g.isAsset) behaviours.Add(mb);
                if (!g.isAsset && building == null) Awaken(mb);
            }
            return c;
        }

        static void Awaken(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Message(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Message(b, "OnEnable");
            QueueStart(b);
        }

        internal static void QueueStart(MonoBehaviour b) { if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b); }

        internal static void Activated(GameObject g)
        {
            if (g.isAsset || !g.activeInHierarchy) return;
            foreach (var b in Behaviours(g, true).Where(b => b.gameObject.activeInHierarchy))
            {
                if (!b.awoken) Awaken(b);
                else if (b.enabled) { Message(b, "OnEnable"); QueueStart(b); }
            }
        }

        internal static void Deactivated(MonoBehaviour b)
        {
            StopCoroutines(b);
            if (b.awoken && b.enabled) Message(b, "OnDisable");
        }

        internal static void ParentChanged(GameObject g, bool wasActive)
        {
            if (g.isAsset || wasActive == g.activeInHierarchy) return;
            if (g.activeInHierarchy) Activated(g);
            else foreach (var b in Behaviours(g, true)) Deactivated(b);
        }

        /// <summary>
        /// Only a root object is marked here, and a child object is skipped silently; Unity also
        /// leaves a child unprotected, but it logs a warning that DontDestroyOnLoad only works for
        /// root GameObjects.
        /// </summary>
        internal static void DontDestroy(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null && g.transform.parent == null) g.dontDestroy = true;
        }

        // ---------------------------------------------------------------- instantiate and destroy
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var wasBuilding = BeginNestedBuild();
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            finally { EndNestedBuild(wasBuilding, true); }
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, placeholder = src.placeholder };
            map[src] = g;
            var st = (RectTransform)src.transform;
            var t = (RectTransform)g.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale; t.sizeDelta = st.sizeDelta;
            map[st] = t;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                if (copy is Behaviour nb) nb.enabled = ((Behaviour)c).enabled;
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToList())
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.SetParent(t, false);
            }
            if (!src.activeSelf) g.SetActive(false);
            return g;
        }

        /// <summary>Copies what Unity would serialize (public or [SerializeField] fields; an engine component's whole state),
        /// pointing references inside the copied hierarchy at their copies.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (var f in CopiedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields CopyFields copies for a type, found once per type.</summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            lock (copiedFields)
            {
                if (copiedFields.TryGetValue(type, out var fields)) return fields;
                fields = AllFields(type).Where(f =>
                {
                    var dt = f.DeclaringType;
                    if (dt == typeof(Object) || dt == typeof(Component) || dt == typeof(Behaviour) || dt == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(dt)) return false;
                    // A public readonly field passes this test and is copied onto the clone,
                    // unlike Unity, which never serializes readonly fields, so a Unity clone keeps
                    // the value its constructor set.
                    if (dt.Assembly != typeof(Object).Assembly && (!Serialized(f) || typeof(IDictionary).IsAssignableFrom(f.FieldType))) return false;
                    return true;
                }).ToArray();
                copiedFields[type] = fields;
                return fields;
            }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEngine.Events.UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
            }
            var t = v.GetType();
            // A serializable class value is copied only one level deep here, so the lists and
            // objects it holds stay shared with the original, unlike Unity's Instantiate, which
            // copies serialized data all the way down.
            return !t.IsValueType && t.IsSerializable && !(v is Delegate) ? memberwiseClone.Invoke(v, null) : v;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f) =>
            (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            lock (destroyQueue) destroyQueue.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            // A Transform passed here destroys its whole GameObject, unlike Unity, which refuses
            // to destroy a Transform component and logs an error.
            if (obj is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) DestroyComponent(c, active);
                g.transform.parentTransform?.children.Remove(g.transform);
                g.transform.parentTransform = null;
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b.awoken && b.enabled && active) Message(b, "OnDisable");
                if (b.awoken) Message(b, "OnDestroy");
                behaviours.Remove(b);
                pendingStart.Remove(b);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- placeholders
        /// <summary>Starts a scene or prefab build: components added until EndBuild wake only then, after placeholders are filled.</summary>
        public static void BeginBuild() => building = new List<GameObject>();

        /// <summary>Fills each null serialized object field of what was built with a blank placeholder, then wakes the objects.</summary>
        public static void EndBuild()
        {
            var made = building;
            building = null;
            foreach (var g in made.ToList()) foreach (var c in g.components.ToList()) Fill(c, 0);
            WakeAll(made);
        }

        /// <summary>Starts a build inside whatever build is going on (returned, null when none).</summary>
        static List<GameObject> BeginNestedBuild()
        {
            var outer = building;
            building = new List<GameObject>();
            return outer;
        }

        /// <summary>Ends a build begun by BeginNestedBuild: what it made joins the outer build, else wakes now if wake is set.</summary>
        static void EndNestedBuild(List<GameObject> outer, bool wake)
        {
            var made = building;
            building = outer;
            if (outer != null) outer.AddRange(made);
            else if (wake) WakeAll(made);
        }

        static void WakeAll(List<GameObject> made)
        {
            foreach (var g in made) foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Awaken(b);
        }

        /// <summary>Builds a prefab (an asset: no messages, not in the scene) and fills its placeholders.</summary>
        public static GameObject BuildAsset(Func<GameObject> make)
        {
            assetDepth++;
            try
            {
                var g = make();
                if (g != null) foreach (var x in Hierarchy(g).ToList()) foreach (var c in x.components.ToList()) Fill(c, 0);
                return g;
            }
            finally { assetDepth--; }
        }

        static readonly Type[] fillable = { typeof(GameObject), typeof(Component), typeof(Sprite), typeof(AudioClip) };

        static void Fill(Component c, int depth)
        {
            if (depth > 6 || c.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var f in AllFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || !Serialized(f) || f.IsDefined(typeof(HideInInspector), true)) continue;
                var ft = f.FieldType;
                var v = f.GetValue(c);
                // In Unity an unassigned serialized reference stays null, and using it throws
                // UnassignedReferenceException; here it gets a blank placeholder instead.
                if (v == null && Fillable(ft)) f.SetValue(c, MakePlaceholder(c.gameObject, ft, f.Name, depth));
                else if (v is Array a && Fillable(ft.GetElementType()))
                    for (int i = 0; i < a.Length; i++) { if (a.GetValue(i) == null) a.SetValue(MakePlaceholder(c.gameObject, ft.GetElementType(), $"{f.Name}[{i}]", depth), i); }
                else if (v is IList l && ft.IsGenericType && Fillable(ft.GetGenericArguments()[0]))
                    for (int i = 0; i < l.Count; i++) { if (l[i] == null) l[i] = MakePlaceholder(c.gameObject, ft.GetGenericArguments()[0], $"{f.Name}[{i}]", depth); }
            }
        }

        /// <summary>Types the host keeps from ever being a placeholder (a scene's controller, say).</summary>
        public static readonly HashSet<Type> Unfilled = new HashSet<Type>();

        static bool Fillable(Type t) => t != null && fillable.Any(x => x.IsAssignableFrom(t)) && !t.IsAbstract && !Unfilled.Any(u => u.IsAssignableFrom(t));

        static Object MakePlaceholder(GameObject owner, Type type, string name, int depth)
        {
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                var a = (Object)Activator.CreateInstance(type, true);
                a.name = name;
                return a;
            }
            assetDepth += owner.isAsset ? 1 : 0;
            try
            {
                var g = new GameObject(name) { placeholder = true };
                g.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return g;
                if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
                var c = AddComponent(g, type);
                Fill(c, depth + 1);
                return c;
            }
            finally { assetDepth -= owner.isAsset ? 1 : 0; }
        }

        /// <summary>GetComponent on a placeholder that lacks the type adds it, filled in turn.</summary>
        internal static Component AddPlaceholderComponent(GameObject g, Type type)
        {
            // Unity's GetComponent never adds a component and gives null for a type the object
            // lacks.
            if (!Fillable(type) || !typeof(Component).IsAssignableFrom(type)) return null;
            var outer = BeginNestedBuild();
            assetDepth += g.isAsset ? 1 : 0;
            Component c;
            try { c = AddComponent(g, type); Fill(c, 0); }
            finally
            {
                assetDepth -= g.isAsset ? 1 : 0;
                EndNestedBuild(outer, !g.isAsset);
            }
            if (outer == null && c is MonoBehaviour mb) Awaken(mb);
            return c;
        }

        /// <summary>The host's prefab for a Resources path or a bundle asset ("bundle/asset"), built once.</summary>
        public static GameObject LoadPrefab(string path)
        {
            lock (prefabs)
            {
                if (prefabs.TryGetValue(path, out var p) && !Object.IsNull(p)) return p;
                // A path the host doesn't build gives a blank placeholder named after its last
                // path segment, unlike Unity's Resources.Load, which gives null for an asset it
                // can't find.
                p = BuildAsset(() => Prefabs(path) ?? new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { placeholder = true });
                prefabs[path] = p;
                return p;
            }
        }

        /// <summary>A data file of a folder (the first named name.*, any extension) as a TextAsset named name; null when there is none.</summary>
        public static TextAsset LoadDataFile(string dir, string name)
        {
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name, public or not; one taking argc arguments first, else one taking none.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, argc), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethod).ToList();
                    m = all.FirstOrDefault(x => x.GetParameters().Length == argc) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
                }
                methods[(type, name, argc)] = m;
                return m;
            }
        }

        internal static void Message(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e) StartCoroutine(b, e);
            }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>
        /// A message that no behaviour handles passes silently here, unlike Unity's SendMessage,
        /// whose default options log an error when there is no receiver.
        /// </summary>
        internal static void SendMessage(GameObject g, string name, object[] args)
        {
            foreach (var b in Behaviours(g, false)) Message(b, name, args);
        }

        /// <summary>Sends a message to every live, active behaviour (as OnApplicationPause or OnApplicationQuit).</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Message(b, name, args);
        }

        static void Tick(string name)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) Message(b, name);
        }

        static void RunStarts()
        {
            foreach (var b in pendingStart.ToList())
            {
                if (b.destroyed) { pendingStart.Remove(b); continue; }
                if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                pendingStart.Remove(b);
                b.started = true;
                Message(b, "Start");
            }
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Print($"error: Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c, IEnumerator e)
        {
            foreach (var x in coroutines.ToList())
                if (x.owner == (object)owner && (x == (object)c || (e != null && x.root == e))) x.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var x in coroutines.ToList())
                if (x.owner == (object)owner) x.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; break; }
                var e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); c.done = true; break; }
                if (!moved) { c.stack.Pop(); continue; }
                var y = e.Current;
                c.waitFrame = frame;
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                else if (y is IEnumerator nested && !(y is CustomYieldInstruction) && !(y is AsyncOperation))
                {
                    c.wait = null;
                    c.stack.Push(nested);
                    continue;
                }
                return;
            }
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (c.waitFrame >= frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return time >= c.resumeAt;
                case Coroutine child: return child.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (Ready(c)) Step(c);
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static void LoadScene(string name) { pendingScene = name; }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name, progress = 0.9f };
            sceneOps.Add(op);
            return op;
        }

        /// <summary>Destroys all but DontDestroyOnLoad objects and has the host build the named scene.</summary>
        public static void OpenScene(string name)
        {
            var key = Scenes.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            if (key == null)
            {
                Print($"error: Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var g in RootObjects().Where(g => !g.dontDestroy)) DestroyNow(g);
            sceneOps.Clear();
            lock (destroyQueue) destroyQueue.RemoveAll(d => Object.IsNull(d.obj));
            ActiveScene = key;
            Print("scene: " + key);
            BeginBuild();
            try { Scenes[key](); }
            finally { EndBuild(); }
        }

        // ---------------------------------------------------------------- the frame
        /// <summary>Runs one frame: starts, fixed steps with triggers, input, Update, coroutines, LateUpdate, visibility, then destruction and scene loads.</summary>
        public static void RunFrame()
        {
            frame++;
            double now = clock.Elapsed.TotalSeconds;
            float real = (float)(now - lastReal);
            lastReal = now;
            realtime = (float)now;
            deltaTime = Mathf.Min(real, 0.3333f) * Time.timeScale;
            time += deltaTime;

            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= time)
            {
                fixedTime += Time.fixedDeltaTime;
                Tick("FixedUpdate");
                Physics2D.Step(touching);
            }
            RunStarts();
            mouseDown = false;
            if (tapAt.HasValue)
            {
                mousePosition = tapAt.Value;
                mouseDown = true;
                tapAt = null;
                var hit = Physics2D.ColliderAtScreen(mousePosition);
                if (hit != null) SendMessage(hit.gameObject, "OnMouseDown", Array.Empty<object>());
            }
            Tick("Update");
            StepCoroutines();
            Tick("LateUpdate");
            // OnGUI runs once a frame here, unlike Unity, which calls it at least twice a frame (a
            // layout pass and a repaint pass) and again for input events.
            Tick("OnGUI");
            Renderer.UpdateVisibility();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            List<(Object obj, float at)> due;
            lock (destroyQueue)
            {
                due = destroyQueue.Where(d => d.at <= time).ToList();
                destroyQueue.RemoveAll(d => d.at <= time);
            }
            foreach (var d in due) DestroyNow(d.obj);

            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                OpenScene(s);
                return;
            }
            var op = sceneOps.FirstOrDefault(o => o.allowSceneActivation);
            if (op != null)
            {
                sceneOps.Remove(op);
                OpenScene(op.sceneName);
                op.progress = 1;
                op.done = true;
            }
        }

        /// <summary>A mouse press at a screen pixel for the next frame.</summary>
        public static void Tap(float x, float y) => tapAt = new Vector3(x, y, 0);
    }
}

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }


    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool done;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public virtual bool isDone => done;
    }
}
