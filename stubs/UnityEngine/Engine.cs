// A plain stand-in for the Unity engine (not the engine): the object registry, lifecycle messages,
// coroutines, cloning, destruction, scenes and the frame loop behind Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building;
        static List<GameObject> buildObjects;
        static List<Component> buildComponents;
        static bool inFrame, endPhase;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        internal static string activeScene = "";

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (building > 0) { g.deferred = true; buildObjects.Add(g); }
        }

        internal static IEnumerable<GameObject> Hierarchy() =>
            objects.Where(g => !g.destroyed && g.transform.parentField == null).SelectMany(g => Subtree(g.transform)).ToList();

        internal static string PathOf(Transform t) => t.parentField == null ? t.name : PathOf(t.parentField) + "/" + t.name;

        static List<GameObject> Subtree(Transform t)
        {
            var list = new List<GameObject>();
            void Walk(Transform x) { list.Add(x.gameObject); foreach (var c in x.children.ToArray()) Walk(c); }
            Walk(t);
            return list;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            if (methods.TryGetValue((t, name, argc), out var m)) return m;
            for (var x = t; x != null && m == null && x != typeof(Component); x = x.BaseType)
                m = x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(k => k.Name == name && k.GetParameters().Length == argc);
            return methods[(t, name, argc)] = m;
        }

        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine("Exception: " + e);
            Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        internal static void Added(Component c)
        {
            if (c.go.asset) return;
            components.Add(c);
            if (c.go.deferred) buildComponents.Add(c);
            else Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.go.Live) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.go.Live) return;
            }
            if (c.IsEnabled && !c.enabledLive)
            {
                c.enabledLive = true;
                Send(c, "OnEnable");
                if (!c.started && c is MonoBehaviour && !startQueue.Contains(c)) startQueue.Add(c);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c.enabledLive) { c.enabledLive = false; Send(c, "OnDisable"); }
            if (stopCoroutines && c is MonoBehaviour m) StopCoroutines(x => x.owner == m);
        }

        internal static void ChangeActivity(Transform t, Action change)
        {
            var sub = Subtree(t);
            var before = sub.Select(g => g.Live).ToArray();
            change();
            for (int i = 0; i < sub.Count; i++)
            {
                bool after = sub[i].Live;
                if (after == before[i]) continue;
                foreach (var c in sub[i].components.ToArray())
                    if (after) Activate(c); else Deactivate(c, true);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, root = routine, method = method };
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines) if (match(c)) c.done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var cur = top.Current;
                co.waitUntil = null; co.endOfFrame = false; co.resumeTime = 0;
                co.resumeFrame = Time.frameCount + 1;
                switch (cur)
                {
                    case IEnumerator e: co.stack.Push(e); continue;
                    case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; break;
                    case WaitForEndOfFrame _: co.endOfFrame = true; if (inFrame && !endPhase) co.resumeFrame = Time.frameCount; break;
                    case Coroutine c2: co.waitUntil = () => c2.done; break;
                    case AsyncOperation op: co.waitUntil = () => op.isDone; break;
                }
                return;
            }
        }

        static void RunCoroutines(bool end)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.endOfFrame != end || Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) continue;
                if (co.waitUntil != null && !co.waitUntil()) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- cloning ----
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneObject();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject CloneGo(GameObject s, Transform parent)
            {
                var d = new GameObject(true) { name = s.name, tag = s.tag, layer = s.layer, activeSelfField = s.activeSelfField };
                map[s] = d; made.Add(d);
                foreach (var c in s.components)
                {
                    if (c.destroyed) continue;
                    var cc = (Component)c.CloneObject();
                    cc.go = d; cc.awoken = cc.enabledLive = cc.started = cc.destroyed = false;
                    map[c] = cc; d.components.Add(cc);
                    if (cc is Transform tr) { tr.children = new List<Transform>(); tr.parentField = parent; parent?.children.Add(tr); }
                }
                foreach (var ch in s.transform.children) CloneGo(ch.gameObject, d.transform);
                return d;
            }
            var root = CloneGo(src, null);
            root.name = src.name + "(Clone)";
            // Unlike Unity's Instantiate, which deals with serialized fields, this remaps every
            // non-primitive, non-enum, non-string field, whether private, unmarked or
            // compiler-generated, onto the cloned objects.
            foreach (var g in made) foreach (var c in g.components) FixFields(c, map);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            foreach (var g in made) Register(g);
            foreach (var g in made) foreach (var c in g.components.ToArray()) if (!(c is Transform)) Added(c);
            return (Object)map[original];
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(Component) && x != typeof(Transform); x = x.BaseType)
                list.AddRange(x.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(k => !k.FieldType.IsPrimitive && !k.FieldType.IsEnum && k.FieldType != typeof(string)));
            return fieldCache[t] = list.ToArray();
        }

        internal static void FixFields(object obj, Dictionary<object, object> map)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                var nv = CopyValue(v, map);
                if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
            }
        }

        internal static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var r)) return r;
            var t = v.GetType();
            switch (v)
            {
                case Object _: return v;
                case Delegate d: return Rebind(d, map);
                // Runtime listeners are copied here and rebound to the clone, whereas Unity's
                // Instantiate carries over only persistent listeners, not ones added by
                // AddListener.
                case UnityEventBase e: { var ne = e.CloneWith(d => Rebind(d, map)); map[v] = ne; return ne; }
                case Array a:
                    {
                        var na = (Array)a.Clone(); map[v] = na;
                        if (!t.GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                        return na;
                    }
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t); map[v] = nl;
                foreach (var item in (IList)v) nl.Add(CopyValue(item, map));
                return nl;
            }
            if (t.IsClass && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsDefined(typeof(CompilerGeneratedAttribute))) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                var c = memberwiseClone.Invoke(v, null); map[v] = c;
                FixFields(c, map);
                return c;
            }
            return v;
        }

        // A listener whose target is inside the cloned tree (directly or through a lambda's closure) is bound to the clone.
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            if (d.Target == null) return d;
            var list = d.GetInvocationList();
            if (list.Length > 1) return Delegate.Combine(list.Select(x => Rebind(x, map)).ToArray());
            object target = d.Target;
            if (map.TryGetValue(target, out var nt) || target.GetType().IsDefined(typeof(CompilerGeneratedAttribute)) && !ReferenceEquals(nt = CopyValue(target, map), target))
                return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
            return d;
        }

        // As Unity's serializer does for a new component: serialized fields of string, array, List and
        // [Serializable] class types are never null.
        internal static void InitSerialized(object obj, int depth = 0)
        {
            if (depth > 5) return;
            for (var x = obj.GetType(); x != null && x != typeof(Component) && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(obj) != null) continue;
                    var t = f.FieldType;
                    object v = null;
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                             && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                    { v = Activator.CreateInstance(t); InitSerialized(v, depth + 1); }
                    if (v != null) f.SetValue(obj, v);
                }
        }

        internal static Object Placeholder(Type t, string name)
        {
            if (t.IsAbstract) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(true) { name = name, asset = true };
                g.AddComponentInternal(new RectTransform());
                return t == typeof(GameObject) ? (Object)g : g.AddComponent(t);
            }
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // ---- destruction ----
        internal static void DestroyLater(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add((obj, Time.time + Math.Max(0, t)));
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is Transform tr) { Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); return; }
            if (o is Component c)
            {
                Deactivate(c, true);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
                return;
            }
            if (o is GameObject g)
            {
                var sub = Subtree(g.transform);
                foreach (var x in sub) foreach (var k in x.components.ToArray()) Deactivate(k, true);
                foreach (var x in sub) foreach (var k in x.components.ToArray()) { if (k.awoken) Send(k, "OnDestroy"); k.destroyed = true; }
                foreach (var x in sub) x.destroyed = true;
                g.transform.parentField?.children.Remove(g.transform);
                objects.RemoveAll(x => x.destroyed);
                components.RemoveAll(x => x.destroyed);
                startQueue.RemoveAll(x => x.destroyed);
                return;
            }
            o.destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name)
        {
            // In Unity, LoadScene always completes on a later frame. Here a request made outside
            // Frame builds the scene at once, and a request made inside a frame waits only until
            // the end of that same frame.
            if (inFrame) pendingScene = name; else LoadSceneNow(name);
        }

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            pendingAsync = op;
            return op;
        }

        static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (var g in objects.Where(x => x.transform.parentField == null && !x.dontDestroy).ToArray()) DestroyNow(g);
            activeScene = name;
            var (po, pc) = (buildObjects, buildComponents);
            buildObjects = new List<GameObject>(); buildComponents = new List<Component>();
            building++;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building--; }
            var (objs, comps) = (buildObjects, buildComponents);
            (buildObjects, buildComponents) = (po, pc);
            foreach (var g in objs) g.deferred = false;
            foreach (var c in comps) Activate(c);
        }

        // ---- the frame loop ----
        static List<Action> nextFrame = new List<Action>();

        /// <summary>
        /// Runs the action in the next frame, beside the Updates: how a service stand-in answers a
        /// frame after it was asked, as the real services answer later.
        /// </summary>
        internal static void NextFrame(Action action) => nextFrame.Add(action);

        internal static void Frame(float dt)
        {
            inFrame = true; endPhase = false;
            var due = nextFrame; nextFrame = new List<Action>();
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.unscaledTime += dt;
                Input.BeginFrame();
                foreach (var c in startQueue.ToArray())
                {
                    startQueue.Remove(c);
                    if (c.destroyed || c.started || !c.enabledLive || !c.go.Live) continue;
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, null);
                }
                // Unlike Unity, no FixedUpdate message is ever sent. Each frame runs Start, then
                // Update, the queued NextFrame actions, the ordinary coroutines, LateUpdate, the
                // end-of-frame coroutines, the due destroys and, last, any scene load.
                foreach (var c in components.ToArray()) if (c.started && c.enabledLive && !c.destroyed) Send(c, "Update");
                foreach (var action in due)
                    try { action(); } catch (Exception e) { LogException(e); }
                RunCoroutines(false);
                foreach (var c in components.ToArray()) if (c.started && c.enabledLive && !c.destroyed) Send(c, "LateUpdate");
                endPhase = true;
                RunCoroutines(true);
                foreach (var d in destroys.ToArray())
                    if (d.due <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
                if (pendingAsync != null)
                {
                    var op = pendingAsync;
                    op.progress = 0.9f;
                    // Unity loads over several frames and holds progress at 0.9 while activation
                    // is off. Here progress jumps to 0.9, and the whole scene loads at the end of
                    // the first frame in which activation is allowed.
                    if (op.allowSceneActivation) { pendingAsync = null; LoadSceneNow(op.scene); op.progress = 1; op.isDone = true; }
                }
                if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            }
            finally { inFrame = false; }
        }

        internal static void SendAll(string message, bool activeOnly, params object[] args)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed && c is MonoBehaviour && (!activeOnly || c.go.Live)) Send(c, message, args);
        }

        internal static void Clear()
        {
            foreach (var g in objects.Where(x => x.transform.parentField == null).ToArray()) DestroyNow(g);
            objects.Clear(); components.Clear(); startQueue.Clear(); coroutines.Clear(); destroys.Clear(); nextFrame.Clear();
            pendingScene = null; pendingAsync = null; activeScene = "";
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
        }
    }
}
