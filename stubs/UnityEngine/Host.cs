// Engine stand-in, not the engine: the part that a host program drives. It registers and loads
// scenes, plays frames (script messages, coroutines, physics, triggers, visibility, animation
// events, destruction), takes input and prints what a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo, Quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> dead = new List<Object>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float wait)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static bool building, inFrame, nextTap;
        static int pendingScene = -1;

        public static void Print(string line)
        {
            if (building) return;
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static int SceneCount => scenes.Count;
        public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        public static void LoadScene(int index)
        {
            pendingScene = index;
            if (!inFrame) EndFrame();
        }

        /// <summary>Destroys every object, kept ones too, and clears input, time and output.</summary>
        public static void Reset()
        {
            foreach (var go in objects) Object.Destroy(go);
            pendingScene = -1;
            EndFrame();
            nextKeys.Clear();
            routines.Clear();
            touching.Clear();
            Lines.Clear();
            Time.timeScale = 1;
            Input.acceleration = Vector3.zero;
            Quit = nextTap = false;
        }

        public static List<GameObject> FindAll(string name) => Live().Where(g => g.name == name && g.activeInHierarchy).ToList();
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        public static void Press(KeyCode key) => nextKeys.Add(key);
        public static void Tilt(float x) => Input.acceleration = new Vector3(x, 0, 0);
        public static void Tap() => nextTap = true;
        public static void ReloadPrefs() => PlayerPrefs.Reload();

        /// <summary>Clicks the active object of that name between two frames: its Button, or else the
        /// first Button among its children, or else OnMouseUpAsButton on its scripts.</summary>
        public static void Click(string name)
        {
            var go = GameObject.Find(name);
            if (!go) { Print("Nothing to click: " + name); return; }
            var button = go.transform.Tree().Select(t => t.GetComponent<UI.Button>()).FirstOrDefault(b => b && b.gameObject.activeInHierarchy);
            if (!button) Send(go, "OnMouseUpAsButton");
            else if (button.interactable && button.enabled) button.onClick.Invoke();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0 && !Quit; i--) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            Input.keys = new HashSet<KeyCode>(nextKeys);
            nextKeys.Clear();
            Input.touches = nextTap ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
            nextTap = false;
            float dt = Time.deltaTime;

            var scripts = All<MonoBehaviour>().Where(Runs).ToList();
            foreach (var s in scripts.Where(s => !s.started)) { s.started = true; Call(s, "Start"); }
            foreach (var s in scripts.Where(Runs)) Call(s, "Update");

            foreach (var r in routines.ToList())
            {
                routines.Remove(r);
                if (r.owner.dying || !r.owner.gameObject.activeInHierarchy) continue;
                if (r.wait - dt > 0) routines.Add((r.owner, r.routine, r.wait - dt));
                else Step(r.owner, r.routine);
            }

            foreach (var body in All<Rigidbody2D>()) body.transform.position += (Vector3)body.velocity * dt;
            var colliders = All<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled colliders whose boxes overlap get OnTriggerEnter2D, with no need for
            // a Rigidbody2D or a trigger flag as Unity has. OnTriggerExit2D is never sent.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!Overlap(pair.Item1.Box, pair.Item2.Box)) continue;
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    Send(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2);
                    Send(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1);
                }
            touching.Clear();
            touching.UnionWith(now);

            var cameras = All<Camera>().Where(c => c.enabled).ToList();
            foreach (var r in All<Renderer>())
            {
                bool seen = r.enabled && cameras.Any(c => c.Sees(r.bounds));
                // Only OnBecameInvisible is sent. Unity also sends OnBecameVisible.
                if (r.seen && !seen) Send(r.gameObject, "OnBecameInvisible");
                r.seen = seen;
            }

            foreach (var a in All<Animator>().Where(a => a.enabled))
            {
                float from = a.time;
                a.time += dt;
                // Each event fires once, as the time since waking passes it. In Unity, a looping
                // clip fires its events again on every loop.
                foreach (var e in a.events.Where(e => e.time > from && e.time <= a.time)) Send(a.gameObject, e.function);
            }
            EndFrame();
        }

        static void EndFrame()
        {
            inFrame = false;
            foreach (var o in dead.ToList())
            {
                o.destroyed = true;
                if (o is Component c) c.gameObject.components.Remove(c);
                else if (o is GameObject go)
                {
                    objects.Remove(go);
                    go.transform.SetParent(null);
                    go.components.ForEach(x => x.destroyed = true);
                }
            }
            dead.Clear();
            if (pendingScene < 0) return;
            var scene = scenes[pendingScene];
            pendingScene = -1;
            foreach (var go in Live().Where(g => !g.transform.root.gameObject.keep)) Object.Destroy(go);
            EndFrame();
            Application.loadedLevelName = scene.name;
            Print("Scene: " + scene.name);
            int first = objects.Count;
            building = true;
            try { scene.build(); } finally { building = false; }
            foreach (var go in objects.Skip(first).Where(g => !g.transform.parent).ToList()) Wake(go, false);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.dying).ToList();
        static IEnumerable<T> All<T>() where T : Component =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.dying).ToList();
        static bool Runs(MonoBehaviour s) => s.enabled && !s.dying && s.awoken && s.gameObject.activeInHierarchy;
        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        /// <summary>Awake and OnEnable for what has just become active: the object's components and
        /// its active children; with reenable, OnEnable again for those awake before.</summary>
        internal static void Wake(GameObject go, bool reenable)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
                if (!c.awoken) Wake(c);
                else if (reenable && c is Behaviour b && b.enabled) Call(c, "OnEnable");
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Wake(child.gameObject, reenable);
        }

        internal static void Wake(Component c)
        {
            if (building || c.awoken || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            c.OnWake();
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
        }

        internal static void Send(GameObject go, string method, params object[] args)
        {
            foreach (var c in go.components.ToList()) Call(c, method, args);
        }

        internal static void Call(Component c, string method, params object[] args)
        {
            if (!(c is MonoBehaviour) || c.dying) return;
            var key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    methods[key] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == args.Length ? args : null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, (routine.Current as WaitForSeconds)?.seconds ?? 0));
        }

        internal static Object Clone(Object original, Vector3? position)
        {
            var source = (original as GameObject) ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Host).Assembly))
                            f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            if (position.HasValue) copy.transform.position = position.Value;
            Wake(copy, false);
            return map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfField = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (!(value is Object[] array)) return value;
            var copy = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array[i], map), i);
            return copy;
        }
    }
}
