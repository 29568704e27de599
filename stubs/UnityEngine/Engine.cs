// Stand-in for the engine's (Unity) player loop: message dispatch, coroutines, the frame and fixed
// steps, scene loading, destruction and cloning. Engine is the host-facing part: the host registers
// scene builders, sets input and prefs, and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeTime;
        internal bool m_Done;
    }

    public static class Engine
    {
        /// <summary>Seconds of real time per frame; the fixed step is as long.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<SceneLoad> loads = new List<SceneLoad>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        static List<GameObject> building;

        /// <summary>Exceptions thrown by scripts, logged and swallowed as the engine does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The name of every clip started, in order.</summary>
        public static readonly List<string> SoundLog = new List<string>();

        class SceneLoad { public int index; public bool additive; public AsyncOperation op; public int frames; }

        /// <summary>Registers the code that builds scene <paramref name="index"/>.</summary>
        public static void SetScene(int index, Action builder) { scenes[index] = builder; }

        /// <summary>Destroys every object and starts a fresh player with prefs kept in that file.</summary>
        public static void Reset(string prefsPath)
        {
            // A new player is a new process: the scripts' static events start empty.
            foreach (Type type in typeof(Engine).Assembly.GetTypes())
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral && !type.ContainsGenericParameters) f.SetValue(null, null);
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            loads.Clear();
            Errors.Clear();
            SoundLog.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load(prefsPath);
            Application.loadedLevel = -1;
            Random.InitState(Environment.TickCount);
        }

        /// <summary>Marks a built object and its children as an asset (prefab): never awakened, only cloned.</summary>
        public static T Prefab<T>(T original) where T : Object
        {
            GameObject go = original is Component ? ((Component)(object)original).gameObject : (GameObject)(object)original;
            go.m_Asset = true;
            return original;
        }

        /// <summary>Loads a scene now, as the player does at start.</summary>
        public static void LoadScene(int index)
        {
            QueueLoad(index, false, null);
            ProcessLoads();
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            // Time moves in whole frames of FrameTime rather than with the wall clock as in the
            // player: Run(1) steps 50 frames, and Run(0.001) rounds 0.05 down to 0 and is then
            // raised to 1 frame.
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep())
            {
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(true);
                RunStarts();
            }
            Time.EndFixed();
            Each("Update");
            ResumeCoroutines(false);
            Each("LateUpdate");
            ProcessDestroys();
            ProcessLoads();
            Input.EndFrame();
        }

        // ---------- registry

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        /// <summary>Every live object of the loaded scenes, in creation order.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && !IsAsset(go)) yield return go;
        }

        static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_Asset; }

        internal static bool IsLive(GameObject go) { return !IsAsset(go) && (building == null || !building.Contains(go.transform.root.gameObject)); }

        internal static void ComponentAdded(Component c)
        {
            InitSerialized(c, 0);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
        }

        // ---------- messages

        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract) { found = m; break; }
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled && IsLive(mb.gameObject)) Send(mb, message);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.isActiveAndEnabled && IsLive(mb.gameObject)) Send(mb, message, args);
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go.m_Destroyed || !IsLive(go)) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Send((MonoBehaviour)c, message, arg);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled || !IsLive(mb.gameObject)) continue;
                mb.m_Started = true;
                object r = Send(mb, "Start");
                if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, "Start");
            }
        }

        // ---------- activation

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy && !mb.m_Destroyed)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour && !c.m_Destroyed) Wake((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (go.activeInHierarchy && child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) Disable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!IsLive(go)) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !IsLive(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(mb);
            else if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
        }

        // ---------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            c.m_Stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && match(c)) { c.m_Done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; c.m_Stack.Clear(); }
                if (c.m_Done) return;
                if (!more)
                {
                    if (c.m_Stack.Count > 0) c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { c.m_Done = true; coroutines.Remove(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
                c.m_Wait = y;
                if (y is WaitForSeconds) c.m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                object w = c.m_Wait;
                bool ready;
                if (w is WaitForFixedUpdate) ready = fixedStep;
                else if (fixedStep) ready = false;
                else if (w is WaitForSeconds) ready = Time.s_Time >= c.m_ResumeTime - 1e-6;
                else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else if (w is WWW) ready = ((WWW)w).isDone;
                else ready = true;
                if (ready && c.m_Owner.gameObject.activeInHierarchy) Step(c);
            }
        }

        // ---------- destruction

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.s_Time + 1e-6) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                // Destroying any other Object, such as a material, only marks it destroyed and
                // frees nothing, whereas Unity releases the asset.
                if (c == null) { obj.m_Destroyed = true; return; } // an asset such as a material
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            if (go.activeInHierarchy && IsLive(go)) Deactivate(go);
            SendDestroy(go);
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb, x => true);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) SendDestroy(child.gameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            objects.Remove(go);
        }

        // ---------- scenes

        internal static AsyncOperation QueueLoad(int index, bool additive, AsyncOperation op)
        {
            // An asynchronous load always waits exactly one extra ProcessLoads and then finishes,
            // whereas Unity's takes as many frames as loading needs. If it is queued during frame
            // N, its countdown drops from 1 to 0 at the end of frame N, and the scene is built at
            // the end of frame N+1. A load without an operation starts at 0 and is built at the
            // first ProcessLoads that sees it.
            loads.Add(new SceneLoad { index = index, additive = additive, op = op, frames = op != null ? 1 : 0 });
            return op;
        }

        static void ProcessLoads()
        {
            foreach (SceneLoad load in loads.ToArray())
            {
                if (load.frames-- > 0) continue;
                loads.Remove(load);
                Action builder;
                if (!scenes.TryGetValue(load.index, out builder))
                {
                    Debug.LogError("Scene with build index " + load.index + " couldn't be loaded");
                    continue;
                }
                if (!load.additive)
                    foreach (GameObject go in objects.ToArray())
                        if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_Kept && !go.m_Asset) DestroyNow(go);
                building = new List<GameObject>();
                try { builder(); }
                finally
                {
                    List<GameObject> built = building;
                    building = null;
                    foreach (GameObject go in built)
                        if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_Asset && go.activeInHierarchy) Activate(go);
                }
                if (!load.additive)
                {
                    Application.loadedLevel = load.index;
                    Broadcast("OnLevelWasLoaded", load.index);
                }
                if (load.op != null) load.op.Finish();
            }
        }

        // ---------- cloning

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            copy.transform.m_LocalPosition = source.transform.position;
            copy.transform.m_LocalRotation = source.transform.rotation;
            if (IsLive(copy) && copy.activeInHierarchy) Activate(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            // A root source whose name already ends in (Clone) keeps that name here, whereas Unity
            // appends another (Clone).
            GameObject copy = new GameObject(source.name.EndsWith("(Clone)") || source.transform.m_Parent != null ? source.name : source.name + "(Clone)",
                source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_Active = source.m_Active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = copy;
                copy.m_Components.Add(n);
                if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(cc.transform);
            }
            return copy;
        }

        /// <summary>As the engine's serializer does, serialized fields hold empty arrays, lists,
        /// strings and [Serializable] class instances, never null.</summary>
        static void InitSerialized(object obj, int depth)
        {
            // The fields of an instance nested more than 7 levels below the component (which is
            // depth 0) stay null here, whereas Unity's serializer goes on to its limit of 10
            // levels.
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsEngineType(t) || f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    Type ft = f.FieldType;
                    if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(obj, string.Empty);
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && (ft.Attributes & TypeAttributes.Serializable) != 0 && (ft.Namespace == null || !ft.Namespace.StartsWith("System")) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        f.SetValue(obj, v);
                        InitSerialized(v, depth + 1);
                    }
                }
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) && !IsEngineType(t)) continue;
                    if (!IsEngineType(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsEngineType(t) && f.IsInitOnly) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object) return value;
            Type type = value.GetType();
            if (value is Delegate)
            {
                Delegate d = (Delegate)value;
                object target;
                return d.Target != null && map.TryGetValue(d.Target, out target) ? Delegate.CreateDelegate(type, target, d.Method) : d;
            }
            // A struct value is returned as is, so a reference inside it to an object of the
            // cloned tree still points at the original object, whereas Unity remaps such
            // references in serializable structs.
            if (type.IsValueType) return value;
            if (value is Array)
            {
                Array a = (Array)value;
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (value is IList && type.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) n.Add(CopyValue(item, map));
                return n;
            }
            // A public or [SerializeField] field that holds an instance of a class without
            // [Serializable], or of a System type such as a Dictionary, ends up sharing that
            // instance with the clone. Unity does not serialize such a field, so its clone would
            // keep its own initial value instead.
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.Namespace != null && type.Namespace.StartsWith("System")) return value;
            object copy = Activator.CreateInstance(type, true);
            map[value] = copy;
            CopyFields(value, copy, type, map);
            return copy;
        }
    }
}
