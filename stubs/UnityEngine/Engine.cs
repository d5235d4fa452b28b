// Stand-in for the Unity engine (not the real engine): the frame loop, messages, coroutines,
// scenes, Instantiate and Destroy. EngineHost is the part a host program (player/, the tests) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every scene object in one list and runs a frame in this order: advance time, Start for
    /// new behaviours, Update, coroutines, LateUpdate, a physics step, FixedUpdate, OnGUI,
    /// end-of-frame coroutines, queued destroys, then any requested scene load. Messages are found
    /// by reflection and cached per type, name and argument type. Instantiate clones a hierarchy,
    /// copies component fields through a map from originals to clones, and then activates the copy.
    /// EngineHost lets a host register scenes, build prefabs, run frames and feed input.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> pendingActivation = new List<Component>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string activeScene = "";
        internal static string pendingLoad;
        internal static bool buildingPrefabs, loading, inEndOfFrame;
        internal static readonly List<string> guiLines = new List<string>();

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void MakePrefab(GameObject go)
        {
            foreach (GameObject g in go.transform.Subtree(true))
            {
                g.prefab = true;
                objects.Remove(g);
            }
        }

        internal static IEnumerable<Behaviour> Running()
        {
            return LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Behaviour>().Where(b => b.enabled && !b.destroyed).ToList()).ToList();
        }

        // --- messages ---

        static MethodInfo FindReceiver(Type type, string name, object arg)
        {
            string key = type.FullName + "." + name + "/" + (arg == null ? "" : arg.GetType().FullName);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool Call(Component c, string name, object arg, bool anyComponent)
        {
            if (c.destroyed || !(anyComponent || c is MonoBehaviour)) return false;
            MethodInfo m = FindReceiver(c.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(c, arg == null ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb && name == "Start") StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Activate(Component c)
        {
            if (loading)
            {
                if (!pendingActivation.Contains(c)) pendingActivation.Add(c);
                return;
            }
            if (c.destroyed || !c.gameObject.live || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null, false);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null, false);
        }

        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable", null, false);
            if (c is MonoBehaviour mb) StopCoroutines(mb);
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.stopped = true;
        }

        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (co.stack.Count > 0 && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y is WaitForSeconds ws ? Time.time + ws.seconds : y;
                co.yieldFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.yieldFrame;
            if (endOfFrame || Time.frameCount <= co.yieldFrame) return false;
            if (w is float until) return Time.time >= until - 1e-5f;
            if (w is Coroutine child) return child.done || child.stopped;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.stopped || co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.stopped = !co.done;
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                    if (co.done || co.stopped) coroutines.Remove(co);
                }
            }
        }

        // --- the frame ---

        internal static void Frame()
        {
            Time.Advance();
            foreach (Behaviour b in Running())
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            }
            foreach (Behaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "Update", null, false);
            RunCoroutines(false);
            foreach (Behaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", null, false);
            Physics.Simulate();
            // FixedUpdate runs here once per frame, after LateUpdate and the physics step, whereas
            // Unity runs it on a fixed timestep, zero or more times per frame, before Update.
            foreach (Behaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate", null, false);
            guiLines.Clear();
            foreach (Behaviour b in Running()) if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI", null, false);
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (Object o in destroyQueue.ToList()) Destroy(o, true);
            destroyQueue.Clear();
            if (pendingLoad != null)
            {
                string scene = pendingLoad;
                pendingLoad = null;
                LoadNow(scene);
            }
            EngineHost.EndFrame();
        }

        internal static void RequestLoad(string scene)
        {
            if (!scenes.ContainsKey(scene))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = scene;
        }

        internal static void LoadNow(string scene)
        {
            // The scene's roots go last made first.
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.keep).Reverse()) Destroy(go, true);
            activeScene = scene;
            loading = true;
            try
            {
                scenes[scene]();
            }
            finally
            {
                loading = false;
            }
            foreach (Component c in pendingActivation.ToList()) Activate(c);
            pendingActivation.Clear();
            int index = sceneOrder.IndexOf(scene);
            foreach (GameObject go in LiveObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Component c in go.components.ToList()) Call(c, "OnLevelWasLoaded", index, false);
            }
        }

        // --- destroy ---

        internal static void Destroy(Object obj, bool immediate)
        {
            if (!obj) return;
            if (!immediate)
            {
                if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
                return;
            }
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.transform.Subtree(true).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c, g.activeInHierarchy);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                // A Transform reaches this branch and is only marked destroyed, whereas Unity
                // refuses to destroy a Transform and logs an error.
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && c.gameObject.live) Deactivate(c);
            if (c.awoken) Call(c, "OnDestroy", null, false);
            c.destroyed = true;
        }

        // --- the serializer's defaults ---

        /// <summary>
        /// As Unity's serializer does for a new component: serialised strings are empty, arrays and
        /// lists empty, and serialisable classes created.
        /// </summary>
        internal static void InitSerialized(object obj, int depth)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(obj) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (depth < 7 && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.GetCustomAttribute<SerializableAttribute>() != null && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        InitSerialized(value, depth + 1);
                        f.SetValue(obj, value);
                    }
                }
            }
        }

        // --- instantiate ---

        internal static T Instantiate<T>(T original, Tuple<Vector3, Quaternion> place, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                // Every field is copied, whether serialised or not, so a clone keeps private and
                // non-serialised values that Unity would leave at their defaults.
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            if (place != null)
            {
                clone.transform.position = place.Item1;
                clone.transform.rotation = place.Item2;
            }
            if (clone.live && clone.activeInHierarchy)
            {
                foreach (GameObject g in clone.transform.Subtree(false).ToList())
                {
                    foreach (Component c in g.components.ToList()) Activate(c);
                }
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(ct, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, DeepCopy(f.GetValue(from), map, 0));
                }
            }
        }

        static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            // A delegate aimed at an object inside the copied tree is rebound to that object's
            // clone, whereas Unity does not copy plain delegate fields at all.
            if (value is Delegate d && d.Target is Object target && map.TryGetValue(target, out Object bound))
            {
                return Delegate.CreateDelegate(type, bound, d.Method);
            }
            if (type.IsValueType || value is string || value is Delegate || depth > 8) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(DeepCopy(item, map, depth + 1));
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = DeepCopy(e.Value, map, depth + 1);
                return copy;
            }
            if (type.IsSerializable || type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    /// <summary>
    /// What the host program does: registers scenes, builds prefabs, opens scenes, runs frames and
    /// feeds input.
    /// </summary>
    public static class EngineHost
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool quitRequested;

        public static string ActiveScene { get { return Engine.activeScene; } }
        public static IReadOnlyList<string> GuiLines { get { return Engine.guiLines; } }

        public static void RegisterScene(string name, Action setup)
        {
            Engine.scenes[name] = setup;
            if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
        }

        /// <summary>Opens the scene at once, as the host does for its first scene.</summary>
        public static void LoadScene(string name)
        {
            if (!Engine.scenes.ContainsKey(name))
            {
                Engine.RequestLoad(name);
                return;
            }
            Engine.LoadNow(name);
        }

        /// <summary>Builds a prefab: objects made inside get no messages and belong to no scene.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = Engine.buildingPrefabs;
            Engine.buildingPrefabs = true;
            try
            {
                return build();
            }
            finally
            {
                Engine.buildingPrefabs = was;
            }
        }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        internal static void EndFrame() { keysDown.Clear(); }

        public static IEnumerable<GameObject> Objects() { return Engine.LiveObjects(); }

        /// <summary>Destroys every object and forgets every scene, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null)) Engine.Destroy(go, true);
            Engine.objects.Clear();
            Engine.scenes.Clear();
            Engine.sceneOrder.Clear();
            Engine.pendingLoad = null;
            Engine.activeScene = "";
            keysDown.Clear();
            keysHeld.Clear();
            axes.Clear();
            quitRequested = false;
            Time.timeScale = 1;
            PlayerPrefs.Reload();
        }
    }
}
