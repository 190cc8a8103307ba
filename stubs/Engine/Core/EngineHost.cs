// Stand-in extra (not in Unity): the host's handle on the engine — scene table, frame loop, lifecycle
// messages by reflection, coroutines, Invoke timers, end-of-frame destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<Action> s_EndOfFrame = new List<Action>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<Type> s_Filling = new HashSet<Type>();
        static string s_Building;
        static int s_Suspend;
        static (string name, LoadSceneMode mode, AsyncOperation op)? s_Load;
        internal static string s_ActiveScene = "";

        class Timer { public MonoBehaviour owner; public string method; public float at, rate; public Action action; }

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Roots => s_Roots.ToArray();
        public static void Post(Action action) => s_Posted.Enqueue(action);
        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void Swipe(Vector2 from, Vector2 to) => Input.Swipe(from, to);

        public static void LoadFirstScene(string name)
        {
            s_ActiveScene = name;
            Build(name);
        }

        /// <summary>
        /// Paces frames to about 60 per second of real time by sleeping off what is left of each
        /// 1/60 s, and stops early once QuitRequested is set.
        /// </summary>
        public static void Run(float seconds)
        {
            var end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end && !QuitRequested)
            {
                var start = Time.realtimeSinceStartup;
                Frame();
                var rest = 1f / 60 - (Time.realtimeSinceStartup - start);
                if (rest > 0) System.Threading.Thread.Sleep((int)(rest * 1000));
            }
        }

        /// <summary>
        /// FixedUpdate is sent once per frame, just before Update, not on a fixed timestep as in
        /// Unity, where it can run zero or several times in a frame.
        /// </summary>
        public static void Frame()
        {
            Time.Advance();
            Input.Advance();
            while (s_Posted.TryDequeue(out var a)) Safe(a);
            s_Behaviours.RemoveAll(b => !b.Alive);
            var bs = s_Behaviours.ToArray();
            foreach (var b in bs)
                if (!b.m_Started && Live(b))
                {
                    b.m_Started = true;
                    if (Send(b, "Start", null) is IEnumerator routine) StartCoroutine(b, routine, null); // IEnumerator Start() runs as a coroutine
                }
            foreach (var b in bs) if (b.m_Started && Live(b)) Send(b, "FixedUpdate", null);
            foreach (var b in bs) if (b.m_Started && Live(b)) Send(b, "Update", null);
            RunTimers();
            RunCoroutines(false);
            foreach (var b in bs) if (b.m_Started && Live(b)) Send(b, "LateUpdate", null);
            RunCoroutines(true);
            while (s_DestroyQueue.Count > 0)
            {
                var q = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            var eof = s_EndOfFrame.ToArray();
            s_EndOfFrame.Clear();
            foreach (var a in eof) Safe(a);
            if (s_Load is var (name, mode, op))
            {
                if (op != null && !op.allowSceneActivation) op.SetProgress(0.9f);
                else { s_Load = null; LoadNow(name, mode); op?.Complete(); }
            }
        }

        // Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every live behaviour.
        public static void SetPaused(bool paused)
        {
            SendAll("OnApplicationPause", paused);
            SendAll("OnApplicationFocus", !paused);
        }
        internal static void SendAll(string message, object arg)
        {
            foreach (var b in s_Behaviours.ToArray()) if (Live(b)) Send(b, message, arg);
        }

        public static void Reset()
        {
            while (s_Roots.Count > 0) foreach (var r in s_Roots.ToArray()) DestroyNow(r);
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Timers.Clear(); s_DestroyQueue.Clear();
            s_EndOfFrame.Clear(); s_Scenes.Clear(); s_Filling.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            s_Load = null; s_Suspend = 0; s_Building = null; s_ActiveScene = "";
            QuitRequested = false;
            PlayerPrefs.s_Prefs = null;
            PhoneJavaSide.s_Phone = null;
            Resources.s_Cache.Clear();
            Input.Clear();
        }

        // ---- scenes ----
        internal static string SceneForNew => s_Building ?? s_ActiveScene;
        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>(s_Roots.Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }
        internal static bool HasScene(string name) => s_Scenes.ContainsKey(name);
        internal static void RequestLoad(string name, LoadSceneMode mode, AsyncOperation op) => s_Load = (name, mode, op);
        internal static void AtEndOfFrame(Action a) => s_EndOfFrame.Add(a);

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in s_Roots.ToArray()) if (!r.m_DontDestroy) DestroyNow(r);
                s_ActiveScene = name;
            }
            Build(name);
        }

        // Awake/OnEnable are held back while a scene (or a clone) is put together, then sent to the new roots.
        static void Build(string name)
        {
            if (!s_Scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' is not in the scene table"); return; }
            var before = new HashSet<GameObject>(s_Roots);
            var prev = s_Building;
            s_Building = name; s_Suspend++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Suspend--; s_Building = prev; }
            foreach (var r in s_Roots.ToArray()) if (!before.Contains(r)) Refresh(r);
        }

        // ---- lifecycle ----
        static bool Live(MonoBehaviour b) => b.Alive && b.m_OnEnabled;

        internal static void Refresh(GameObject go)
        {
            if (s_Suspend > 0 || go.m_Asset || !go.Alive) return;
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) RefreshOne(mb);
            foreach (var t in go.transform.m_Children.ToArray()) Refresh(t.gameObject);
        }

        // Brings one behaviour's Awake / OnEnable / OnDisable in line with its object's state.
        internal static void RefreshOne(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (s_Suspend > 0 || !mb.Alive || go.m_Asset) return;
            if (go.activeInHierarchy && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake", null);
                if (!mb.Alive) return;
            }
            bool active = go.activeInHierarchy, live = active && mb.enabled;
            if (live && !mb.m_OnEnabled) { mb.m_OnEnabled = true; Send(mb, "OnEnable", null); }
            else if (!live && mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable", null); }
            if (!active) StopCoroutines(mb, c => true);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!GameObject.Makeable(type)) { Debug.LogError($"AddComponent: cannot add {type}"); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !go.m_Components.Any(t.IsInstanceOfType)) go.GetComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            Fill(c);
            if (c is MonoBehaviour m) RefreshOne(m);
            return c;
        }

        // Serialized fields of the project's classes that a scene would set: a null GameObject / concrete
        // Component field gets a child named after the field (unless that type is already being filled
        // further up); strings, arrays, lists and UnityEvents get empty values, as Unity's loader gives them.
        static void Fill(Component c)
        {
            var type = c.GetType();
            if (!s_Filling.Add(type)) return;
            try
            {
                for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
                        var ft = f.FieldType;
                        object v = null;
                        if (ft == typeof(GameObject)) v = c.transform.MakeChild(f.Name).gameObject;
                        else if (GameObject.Makeable(ft)) { if (!s_Filling.Contains(ft)) v = c.transform.MakeChild(f.Name).GetComponent(ft); }
                        else if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) v = Activator.CreateInstance(ft, true);
                        if (v != null) f.SetValue(c, v);
                    }
            }
            finally { s_Filling.Remove(type); }
        }

        // Calls a message method (private/protected/public, anywhere in the class chain, the most-derived one).
        internal static object Send(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? FindMethod(mb.GetType(), name, 1) : null);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); return null; }
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_Methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.ContainsGenericParameters);
            return s_Methods[(type, name, argc)] = m;
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- destroy ----
        internal static void DestroyLater(Object o)
        {
            if (o is GameObject go) { if (go.m_DestroyQueued) return; go.m_DestroyQueued = true; }
            s_DestroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o.Alive) return;
            switch (o)
            {
                case GameObject go:
                    foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) Kill(mb);
                    foreach (var ch in go.transform.m_Children.ToArray()) DestroyNow(ch.gameObject);
                    foreach (var c in go.m_Components) c.m_Destroyed = true;
                    go.m_Destroyed = true;
                    var p = go.transform.m_Parent;
                    if (p != null) p.m_Children.Remove(go.transform); else s_Roots.Remove(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of " + t.name);
                    break;
                case Component c:
                    if (c is MonoBehaviour m) Kill(m);
                    c.m_Destroyed = true;
                    c.gameObject.m_Components.Remove(c);
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }

        static void Kill(MonoBehaviour mb)
        {
            if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, "OnDisable", null); }
            if (mb.m_Awoken) Send(mb, "OnDestroy", null);
            mb.m_Destroyed = true;
            StopCoroutines(mb, c => true);
            CancelInvoke(mb, null);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneRaw();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            s_Suspend++;
            try
            {
                root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var c in map.Values.OfType<Component>()) if (!(c is Transform)) Remap(c, map);
                s_Roots.Add(root);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            }
            finally { s_Suspend--; }
            Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { m_Active = src.m_Active, layer = src.layer, tag = src.tag, m_MadeUp = src.m_MadeUp };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var cc = (Component)c.CloneRaw();
                cc.m_GameObject = g;
                if (cc is MonoBehaviour mb) { mb.m_Awoken = mb.m_OnEnabled = mb.m_Started = false; s_Behaviours.Add(mb); }
                g.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in src.transform.m_Children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.m_Parent = g.transform;
                g.transform.m_Children.Add(cg.transform);
            }
            return g;
        }

        // References into the original hierarchy point at the clones; events, delegates and lists are not shared.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            object R(object v) => v is Object o && map.TryGetValue(o, out var n) ? n : v;
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var v = f.GetValue(c);
                    if (v == null || f.FieldType.IsValueType) continue;
                    if (v is Object) f.SetValue(c, R(v));
                    else if (v is UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType(), true));
                    else if (v is Delegate) f.SetValue(c, null);
                    else if (v is Array a)
                    {
                        var b = (Array)a.Clone();
                        for (int i = 0; i < b.Length; i++) b.SetValue(R(b.GetValue(i)), i);
                        f.SetValue(c, b);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var x in l) n.Add(R(x));
                        f.SetValue(c, n);
                    }
                }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next yield; a nested IEnumerator runs in place.
        static void Step(Coroutine c)
        {
            c.m_LastFrame = Time.frameCount;
            c.m_Wait = null;
            while (c.m_Stack.Count > 0)
            {
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Stack.Clear(); break; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator e2 && !(cur is CustomYieldInstruction)) { c.m_Stack.Push(e2); continue; }
                c.m_Wait = cur;
                if (cur is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!c.m_Owner.Alive || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                bool eof = c.m_Wait is WaitForEndOfFrame;
                if (eof != endOfFrame || (!eof && c.m_LastFrame == Time.frameCount)) continue;
                bool ready = c.m_Wait switch
                {
                    WaitForSeconds _ => Time.time >= c.m_WaitUntil,
                    CustomYieldInstruction y => !y.keepWaiting,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.m_Done,
                    _ => true,
                };
                if (ready) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        // ---- Invoke timers ----
        internal static void After(float seconds, Action action) => s_Timers.Add(new Timer { at = Time.time + seconds, rate = -1, action = action });
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            s_Timers.Add(new Timer { owner = mb, method = method, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            s_Timers.RemoveAll(t => t.owner == (object)mb && (method == null || t.method == method));

        static void RunTimers()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (Time.time < t.at || !s_Timers.Contains(t)) continue;
                if (t.rate >= 0) t.at += Math.Max(t.rate, 0.0001f); else s_Timers.Remove(t);
                if (t.owner == null) Safe(t.action);
                else if (!t.owner.Alive) s_Timers.Remove(t);
                else Send(t.owner, t.method, null);
            }
        }
    }
}
