// Stand-in for the Unity engine's player loop; not a Unity type. The host (the example and the tests) drives it:
// it registers the scenes in build order with a builder each, the prefabs and the script execution order,
// loads the first scene and runs frames. Each frame: Start for scripts that have not started, FixedUpdate per
// fixed step, Update, due Invokes and coroutines, LateUpdate, then the network pump, destroys and a scene load.
// An exception in a script is logged and kept in Errors, and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator it; public int ready; }
        class Timer { public MonoBehaviour owner; public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, int> order = new Dictionary<Type, int>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> invokes = new List<Timer>();
        static int building, makingAsset, seq;
        static float fixedTime;
        static string nextScene;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static float FixedStep = 0.02f;
        public static string ActiveScene { get; private set; } = "";
        public static int FrameCount { get; private set; }

        internal static event Action EndOfFrame;
        internal static event Action SceneChanging;
        internal static event Action Resetting;

        internal static int NextSeq() { return ++seq; }

        internal static void Write(string line) { Log.Add(line); }

        static void Fail(Exception e, object where)
        {
            Errors.Add(e);
            Write("Exception in " + where + ": " + e);
        }

        // ---- host ----

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void SetOrder(Type script, int executionOrder) { order[script] = executionOrder; }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            makingAsset++;
            try
            {
                GameObject root = new GameObject(name);
                build(root);
                prefabs[name] = root;
                return root;
            }
            finally { makingAsset--; }
        }

        public static void LoadFirstScene() { Load(SceneName(0)); }

        public static void Frame(float dt = 0.02f)
        {
            FrameCount++;
            Time.time += dt;
            Time.deltaTime = dt;
            StartPass();
            // All the fixed steps that dt holds are run, with nothing to cap them. For example,
            // Frame(1) runs 50 FixedUpdates at the default step. Unity limits this catch-up with
            // Time.maximumDeltaTime.
            for (fixedTime += dt; fixedTime >= FixedStep - 1e-5f; fixedTime -= FixedStep)
            {
                Time.deltaTime = FixedStep;
                Pass("FixedUpdate");
            }
            Time.deltaTime = dt;
            Pass("Update");
            RunInvokes();
            RunRoutines();
            Pass("LateUpdate");
            if (EndOfFrame != null) EndOfFrame();
            Flush();
            if (nextScene != null) Load(nextScene);
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Frame(dt);
        }

        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            scenes.Clear();
            prefabs.Clear();
            order.Clear();
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            Log.Clear();
            Errors.Clear();
            OpenedUrls.Clear();
            PlayerPrefs.values.Clear();
            building = makingAsset = 0;
            nextScene = null;
            ActiveScene = "";
            FrameCount = 0;
            fixedTime = 0;
            Time.time = 0;
            AudioListener.volume = 1;
            Application.systemLanguage = SystemLanguage.English;
            if (Resetting != null) Resetting();
        }

        // ---- scenes ----

        internal static string SceneName(int index)
        {
            if (index >= 0 && index < scenes.Count) return scenes[index].Key;
            Write("Scene with build index " + index + " couldn't be loaded: not in the build");
            return null;
        }

        internal static void RequestScene(string name)
        {
            if (name == null) return;
            if (scenes.Any(s => s.Key == name)) nextScene = name;
            else Write("Scene '" + name + "' couldn't be loaded: not in the build");
        }

        static void Load(string name)
        {
            nextScene = null;
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && !g.keep) RemoveTree(g);
            if (SceneChanging != null) SceneChanging();
            ActiveScene = name;
            int first = objects.Count;
            building++;
            try { scenes.First(s => s.Key == name).Value(); }
            catch (Exception e) { Fail(e, "scene " + name); }
            finally { building--; }
            Write("Scene loaded: " + name);
            Wake(objects.Skip(first).ToList());
        }

        // ---- objects ----

        internal static void Register(GameObject g)
        {
            g.asset = makingAsset > 0;
            if (!g.asset) objects.Add(g);
        }

        static int OrderOf(Component c) { return c is MonoBehaviour ? (order.TryGetValue(c.GetType(), out int o) ? o : 0) : int.MinValue; }

        static int Compare(Component a, Component b)
        {
            int c = OrderOf(a).CompareTo(OrderOf(b));
            return c != 0 ? c : a.seq.CompareTo(b.seq);
        }

        static void Track(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            int i = behaviours.BinarySearch(mb, Comparer<MonoBehaviour>.Create(Compare));
            behaviours.Insert(i < 0 ? ~i : i, mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.asset) return;
            Track(c);
            if (building == 0 && c.go.activeInHierarchy) Awaken(c);
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (GameObject d in Tree(child.gameObject)) yield return d;
        }

        static void Wake(List<GameObject> gos)
        {
            List<Component> comps = gos.Where(g => !g.asset && g.activeInHierarchy).SelectMany(g => g.components).ToList();
            comps.Sort(Compare);
            foreach (Component c in comps)
                if (!c.destroyed && c.go.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                c.EngineAwake();
                if (c is MonoBehaviour mb) Call(mb, "Awake");
            }
            if (c is Behaviour b && !b.enabled || c.destroyed || !c.go.activeInHierarchy) return;
            c.EngineEnable();
            if (c is MonoBehaviour m) Call(m, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (g.asset || building > 0 || was || !g.activeInHierarchy) return;
            Wake(Tree(g).ToList());
        }

        internal static void Enabled(Behaviour b)
        {
            if (!b.go.asset && building == 0 && b.go.activeInHierarchy) Awaken(b);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject g = target is Component c ? c.gameObject : target as GameObject;
            foreach (GameObject d in Tree(g)) d.keep = true;
        }

        internal static void Destroy(Object o)
        {
            if (o != null && !doomed.Contains(o)) doomed.Add(o);
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g) RemoveTree(g);
                    else if (o is Component c)
                    {
                        c.destroyed = true;
                        c.go.components.Remove(c);
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                }
            }
        }

        static void RemoveTree(GameObject g)
        {
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            foreach (GameObject d in Tree(g))
            {
                d.destroyed = true;
                foreach (Component c in d.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) behaviours.Remove(mb);
                }
                objects.Remove(d);
            }
        }

        internal static GameObject PrefabNamed(string name) { return prefabs.TryGetValue(name, out GameObject p) ? p : null; }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(original, null, map);
            foreach (object k in map.Values)
                if (k is Component c && !(c is Transform)) Remap(c, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            List<GameObject> tree = Tree(copy).ToList();
            foreach (GameObject g in tree)
            {
                Register(g);
                if (!g.asset) foreach (Component c in g.components) Track(c);
            }
            if (beforeAwake != null) beforeAwake(copy);
            if (building == 0 && !copy.asset) Wake(tree);
            return copy;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = GameObject.Bare();
            // The copy keeps the source's name unchanged. Unity's Instantiate adds "(Clone)" to
            // the name of the copied root.
            g.name = source.name;
            g.tag = source.tag;
            g.active = source.active;
            map[source] = g;
            foreach (Component c in source.components)
            {
                Component k = (Component)c.Copy();
                k.go = g;
                k.awoken = false;
                k.seq = NextSeq();
                if (k is MonoBehaviour mb) mb.started = false;
                g.components.Add(k);
                map[c] = k;
            }
            Transform t = g.transform;
            t.children = new List<Transform>();
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            foreach (Transform child in source.transform.children) Clone(child.gameObject, t, map);
            return g;
        }

        // References inside the copy point at the copies; arrays are copied, as serialized fields are.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out object n)) f.SetValue(c, n);
                    else if (v is Array a)
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }

        internal static GameObject Find(Func<GameObject, bool> match)
        {
            return objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && match(g));
        }

        internal static GameObject[] FindAll(Func<GameObject, bool> match)
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy && match(g)).ToArray();
        }

        // ---- scripts ----

        internal static MonoBehaviour[] Scripts() { return behaviours.Where(mb => !mb.destroyed && mb.go.activeInHierarchy).ToArray(); }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methods[key] = found;
            return found;
        }

        internal static object Run(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException, target.GetType().Name + "." + m.Name); }
            catch (ArgumentException e) { Fail(e, target.GetType().Name + "." + m.Name); }
            return null;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name, 0);
            if (m != null) Run(mb, m, null);
        }

        static void StartPass()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.awoken && !mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy)
                    {
                        mb.started = again = true;
                        Call(mb, "Start");
                    }
            }
        }

        static void Pass(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy) Call(mb, name);
        }

        internal static void SendMessage(GameObject g, string name, object value)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = Method(mb.GetType(), name, 1);
                // A message that no script on the object takes is dropped without a word. Unity's
                // SendMessage logs an error in that case unless it is told not to require a
                // receiver.
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) Run(mb, m, new[] { value });
                else if ((m = Method(mb.GetType(), name, 0)) != null) Run(mb, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            if (!mb.go.activeInHierarchy)
            {
                Write("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            MethodInfo m = Method(mb.GetType(), name, hasValue ? 1 : 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Write("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            IEnumerator it = Run(mb, m, hasValue ? new[] { value } : null) as IEnumerator;
            Routine r = new Routine { owner = mb, it = it };
            if (it != null && Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
                // Whatever the coroutine yields, it resumes on the next frame, so a wait of some
                // seconds or a nested coroutine lasts only one frame here. Unity waits for the
                // time to pass or for the inner coroutine to finish.
                r.ready = FrameCount + 1;
                return true;
            }
            catch (Exception e)
            {
                Fail(e, r.owner.GetType().Name + " coroutine");
                return false;
            }
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) routines.Remove(r);
                else if (FrameCount >= r.ready && !Step(r)) routines.Remove(r);
            }
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay)
        {
            invokes.Add(new Timer { owner = mb, method = name, due = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (Timer c in invokes.Where(c => Time.time >= c.due).ToArray())
            {
                invokes.Remove(c);
                if (c.owner.destroyed) continue;
                MethodInfo m = Method(c.owner.GetType(), c.method, 0);
                if (m == null) Write("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.method + " couldn't be called.");
                else Run(c.owner, m, null);
            }
        }
    }
}
