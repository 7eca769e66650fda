// Stand-in for the Unity engine's player loop (Unity itself is not rebuilt): the host registers scenes and
// prefabs and steps frames on simulated time; each frame runs posted actions, the pending scene load, Start,
// Update, Invoke timers, coroutines, tweens and end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        public static string DataPath = Path.Combine(Environment.CurrentDirectory, "PlayerData");
        public static string Version = "1.0.0";
        public static int ScreenWidth = 1080;

        public static float Time { get; private set; }
        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabTemplates = new Dictionary<string, GameObject>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static List<Action> posted = new List<Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static readonly List<WWW> requests = new List<WWW>();
        internal static readonly List<DG.Tweening.Tween> tweens = new List<DG.Tweening.Tween>();
        internal static string pendingScene;
        internal static int building;

        class Invocation { public MonoBehaviour target; public string method; public float due; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; prefabTemplates.Remove(path); }

        /// <summary>Runs the action on the next frame, as a message from outside the engine would.</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>Destroys every object and drops every queue; scenes and prefabs stay registered.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            prefabTemplates.Clear();
            posted.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            asyncOps.Clear(); requests.Clear(); tweens.Clear();
            pendingScene = null;
            PlayerPrefs.Reload();
        }

        public static void Wait(float seconds)
        {
            float end = Time + seconds;
            while (Time < end - FrameTime / 2) Step();
        }

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++) Frame();
        }

        static void Frame()
        {
            Time += FrameTime;
            foreach (WWW www in requests.ToArray()) www.Finish();
            requests.Clear();

            List<Action> now = posted;
            posted = new List<Action>();
            foreach (Action a in now) Guard(a);

            foreach (AsyncOperation op in asyncOps.ToArray())
            {
                // Load progress rises by a fixed 0.1 per frame, unlike Unity, where it follows the
                // real load.
                op.progress = Math.Min(0.9f, op.progress + 0.1f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    asyncOps.Remove(op);
                    SwapScene(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                SwapScene(name);
            }

            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && mb.enabledState && !mb.destroyed)
                {
                    mb.started = true;
                    Message(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.enabledState && !mb.destroyed) Message(mb, "Update");
            }

            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > Time + FrameTime / 2) continue;
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else
                    Guard(() => m.Invoke(inv.target, null));
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.enabledState) { coroutines.Remove(c); continue; }
                if (c.Ready()) Advance(c);
            }

            foreach (DG.Tweening.Tween t in tweens.ToArray())
            {
                if (t.Tick(FrameTime)) tweens.Remove(t);
            }

            foreach (GameObject go in destroyQueue.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
            PlayerPrefs.Flush();
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void SwapScene(string name)
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.dontDestroy) DestroyNow(go);
            }
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            List<GameObject> before = new List<GameObject>(roots);
            building++;
            try { build(); }
            finally { building--; }
            foreach (GameObject go in roots.ToArray())
            {
                if (!before.Contains(go)) go.Reconcile();
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in roots.ToArray()) Collect(go, list);
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb) list.Add(mb);
            }
            foreach (Transform t in go.transform.children.ToArray()) Collect(t.gameObject, list);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name) return m;
                }
            }
            return null;
        }

        internal static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            // The return value is dropped, so a Start or Update written as an IEnumerator never
            // runs its body, unlike Unity, which runs an IEnumerator Start as a coroutine.
            if (m != null && m.GetParameters().Length == 0) Guard(() => m.Invoke(mb, null));
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = Time + delay });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext())
                {
                    c.Wait(c.routine.Current);
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            coroutines.Remove(c);
        }

        internal static void QueueDestroy(GameObject go)
        {
            if (!destroyQueue.Contains(go)) destroyQueue.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            go.Teardown();
            if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
            roots.Remove(go);
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabTemplates.TryGetValue(path, out GameObject template)) return template;
            if (!prefabs.ContainsKey(path)) return null;
            template = BuildPrefab(path);
            roots.Remove(template);
            template.isPrefab = true;
            prefabTemplates[path] = template;
            return template;
        }

        internal static GameObject BuildPrefab(string path)
        {
            building++;
            GameObject go;
            try { go = prefabs[path](); }
            finally { building--; }
            go.prefabPath = path;
            return go;
        }
    }
}
