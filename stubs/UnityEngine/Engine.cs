// The stand-in engine's loop (no Unity counterpart of its own): the registry of live objects, Unity's life cycle
// order (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, Instantiate's deep copy, Destroy at the end of the frame and scene loading, on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), live = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, rate; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int suppressLifecycle;

        /// <summary>Objects built while this is above zero get their Awake/OnEnable when the build ends (scene loading).</summary>
        public static void BeginBuild() => suppressLifecycle++;
        public static void EndBuild(IEnumerable<GameObject> built)
        {
            suppressLifecycle--;
            if (suppressLifecycle == 0) foreach (var go in built.ToList()) if (go && go.transform.parent == null) Wake(go);
        }
        /// <summary>A prefab: an asset object outside every scene, never awake, kept across loads; Instantiate copies it.</summary>
        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent == null) { go.isAsset = true; go.keepOnLoad = true; }
            else go.transform.SetParent(parent, false);
            return go;
        }

        internal static void Register(GameObject go) { objects.Add(go); go.sceneHandle = SceneManagement.SceneManager.activeHandle; }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !IsAsset(g)).ToList();
        internal static bool IsAsset(GameObject g) { for (var t = g.transform; t != null; t = t.parent) if (t.gameObject.isAsset) return true; return false; }
        internal static int RootIndex(Transform t) => objects.Where(g => !g.destroyed && g.transform.parent == null).ToList().IndexOf(t.gameObject);
        public static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && !IsAsset(g) && g.transform.parent == null).ToList();

        internal static IEnumerable<Object> FindObjects(Type t, bool includeInactive = false)
        {
            foreach (var g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Roots())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static Component AttachComponent(GameObject go, Type t, bool lifecycle)
        {
            if (lifecycle)
                foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && go.GetComponent(req) == null && !req.IsAbstract && !req.IsInterface) AttachComponent(go, req, true);
            if (t.IsAbstract || t.IsInterface) { Debug.LogError("Cannot add component of abstract type " + t.Name); return null; }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go;
            go.components.Add(c);
            if (c is Transform tr) go.SetTransform(tr);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            InitSerialized(c, 0);
            c.OnComponentAdded();
            if (lifecycle && suppressLifecycle == 0 && c is MonoBehaviour b && go.activeInHierarchy) WakeBehaviour(b);
            return c;
        }

        static void WakeBehaviour(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (awoken.Add(b)) Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed && live.Add(b)) Call(b, "OnEnable");
        }
        static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour b) WakeBehaviour(b);
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }
        static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour b)
                {
                    if (live.Remove(b)) Call(b, "OnDisable");
                    StopCoroutines(b, x => true);
                }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }
        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            var was = go.activeInHierarchy;
            go.activeSelfValue = value;
            if (suppressLifecycle > 0) return;
            var now = go.activeInHierarchy;
            if (!was && now) Wake(go);
            else if (was && !now) Sleep(go);
        }
        internal static void ParentChanged(GameObject go, bool was)
        {
            if (suppressLifecycle > 0) return;
            var now = go.activeInHierarchy;
            if (!was && now) Wake(go);
            else if (was && !now) Sleep(go);
        }
        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || suppressLifecycle > 0 || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) WakeBehaviour(b);
            else if (live.Remove(b)) Call(b, "OnDisable");
        }

        // ---- reflection calls ----
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methodCache[key] = m;
        }
        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name == "OnApplicationPause")) StartCoroutine(mb, e, name);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
        }
        internal static bool Send(GameObject go, string method, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = FindMethod(c.GetType(), method, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                { any = true; Invoke(m, c, new[] { value }); continue; }
                m = FindMethod(c.GetType(), method, 0);
                if (m != null) { any = true; Invoke(m, c, new object[0]); }
            }
            return any;
        }
        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = e, methodName = name };
            c.stack.Push(e);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) { c.waitingOn = Time.time + w.seconds; return; }
                if (cur is Coroutine other && !other.done) { c.waitingOn = other; return; }
                if (cur is Coroutine) continue;
                if (cur is AsyncOperation op && !op.isDone) { c.waitingOn = op; return; }
                if (cur is AsyncOperation) continue;
                c.waitingOn = cur; // null, WaitForEndOfFrame, WaitForFixedUpdate, anything else: the next frame
                return;
            }
        }
        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(x => x.owner == owner && which(x)).ToList()) Finish(c);
        }
        static void ResumeCoroutines(Func<object, bool> ready)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                var w = c.waitingOn;
                bool go = w is float at ? Time.time >= at : w is Coroutine o ? o.done : w is AsyncOperation op ? op.isDone : ready(w);
                if (go) Advance(c);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = b, method = method, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour b, string method) => invokes.RemoveAll(i => i.owner == b && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour b, string method) => invokes.Any(i => i.owner == b && (method == null || i.method == method));

        // ---- destruction ----
        internal static void MarkDestroy(Object o) { if (!o.destroyPending) { o.destroyPending = true; destroyQueue.Add(o); } }
        internal static void DestroyLater(Object o, float at) => timedDestroys.Add((o, at));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                DestroyTree(go);
                go.transform.parentT?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour b)
                {
                    if (live.Remove(b)) Call(b, "OnDisable");
                    if (awoken.Contains(b)) Call(b, "OnDestroy");
                    Forget(b);
                }
                c.OnComponentDestroyed();
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour b)
                {
                    if (awoken.Contains(b)) Call(b, "OnDestroy");
                    Forget(b);
                }
                c.OnComponentDestroyed();
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }
        static void Forget(MonoBehaviour b)
        {
            behaviours.Remove(b); awoken.Remove(b); live.Remove(b); started.Remove(b);
            StopCoroutines(b, x => true);
            CancelInvoke(b, null);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var goCopy = (GameObject)Clone(comp.gameObject, parent, setPose, pos, rot, worldStays);
                var i = comp.gameObject.components.IndexOf(comp);
                return goCopy.components[i];
            }
            if (!(original is GameObject src))
            {
                var copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var root = CopyTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component a && !(a is Transform)) CopyFields(a, (Component)pair.Value, map);
            root.name = src.name + "(Clone)";
            var rt = root.transform;
            if (setPose) { rt.SetParent(parent, false); rt.position = pos; rt.rotation = rot; rt.localScale = src.transform.localScale; }
            else if (parent != null && !worldStays) rt.SetParent(parent, false);
            else
            {
                rt.position = src.transform.position; rt.rotation = src.transform.rotation; rt.localScale = src.transform.lossyScale;
                if (parent != null) rt.SetParent(parent, true);
            }
            foreach (var c in map.Values.OfType<Component>().ToList()) c.OnComponentAdded();
            if (suppressLifecycle == 0) Wake(root);
            return root;
        }
        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (copy is Transform t) go.SetTransform(t);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                if (copy is Behaviour b) b.enabledField = ((Behaviour)c).enabledField;
                map[c] = copy;
            }
            CopyFields(src.transform, go.transform, map);
            go.transform.parentT = null;
            go.transform.children.Clear();
            Register(go);
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
        static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !engineType) return false;
            if (engineType) return true;
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        /// <summary>As Unity's serializer does: serialized fields left null get an empty string, array, list or object (not System types such as Dictionary, which Unity leaves null).</summary>
        static void InitSerialized(object o, int depth)
        {
            for (var t = o.GetType(); t != null && t.Assembly != engineAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, false) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (depth < 5 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && ft.IsDefined(typeof(SerializableAttribute), false) && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        InitSerialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                var engineType = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, engineType)) continue;
                    if (from is Transform && (f.Name == "parentT" || f.Name == "children")) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth, engineType));
                }
            }
        }
        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineType)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out var nt)
                        ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                return result;
            }
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, engineType), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CopyValue(e, map, depth + 1, engineType));
                return copy;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map, depth + 1, engineType)] = CopyValue(e.Value, map, depth + 1, engineType);
                return copy;
            }
            if (t.IsValueType && t.Assembly != engineAssembly && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (!t.IsValueType && (t.IsDefined(typeof(SerializableAttribute), false) || (engineType && t.Assembly == engineAssembly)))
            {
                object copy;
                // A serializable class without a parameterless constructor is made as Unity's serializer makes it: uninitialised.
                try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t); }
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
        static object CloneShallow(Object o)
        {
            var copy = (Object)Activator.CreateInstance(o.GetType(), true);
            CopyFields(o, copy, new Dictionary<object, object>());
            return copy;
        }

        // ---- the loop ----
        internal static IEnumerable<MonoBehaviour> Live() => behaviours.Where(b => live.Contains(b) && !b.destroyed).ToList();
        static void RunStarts()
        {
            foreach (var b in Live())
                if (live.Contains(b) && started.Add(b)) Call(b, "Start");
        }
        static void CallAll(string method)
        {
            foreach (var b in Live())
                if (live.Contains(b) && started.Contains(b) && !b.destroyed) Call(b, method);
        }
        static float fixedAccumulator;
        /// <summary>Boots the stand-in engine: data folder (persistentDataPath), random seed, screen size.</summary>
        public static void Boot(string dataFolder, int seed, int width, int height)
        {
            Application.persistentDataPath = dataFolder;
            PlayerPrefs.Reload();
            Random.InitState(seed);
            Screen.SetSize(width, height);
        }
        /// <summary>One frame of 1/60 s of simulated time.</summary>
        public static void Step()
        {
            Time.Advance();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics2D.StepWorld(Time.fixedDeltaTime);
                ResumeCoroutines(w => w is WaitForFixedUpdate);
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(w => !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame));
            foreach (var i in invokes.Where(i => Time.time >= i.at).ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
            CallAll("LateUpdate");
            CallAll("OnGUI");
            ResumeCoroutines(w => w is WaitForEndOfFrame);
            foreach (var t in timedDestroys.Where(t => Time.time >= t.at).ToList()) { timedDestroys.Remove(t); MarkDestroy(t.obj); }
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            SceneManagement.SceneManager.RunPendingLoad();
        }
        public static void Run(float seconds)
        {
            var frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.frameStep));
            for (int i = 0; i < frames; i++) Step();
        }
        /// <summary>The app going to the background and back: OnApplicationPause on every live behaviour.</summary>
        public static void Pause(bool paused) { foreach (var b in Live()) Call(b, "OnApplicationPause", paused); }
        public static void Quit() { foreach (var b in Live()) Call(b, "OnApplicationQuit"); }

        internal static void UnloadScene()
        {
            foreach (var g in Roots().Where(g => !g.keepOnLoad).ToList()) DestroyNow(g);
            destroyQueue.RemoveAll(o => o.destroyed);
        }
        internal static void Broadcast(string method, object arg)
        {
            foreach (var b in Live()) Call(b, method, arg);
        }
    }
}
