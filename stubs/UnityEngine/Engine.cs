// Unity engine stand-in: the host-driven frame loop (Engine), messages by reflection, scene loading, Time, Application, Input, Debug, Social, Screen, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> SceneBuilder;
        public static float DeltaTime = 0.05f;
        public static bool Running = true;

        internal const double Eps = 1e-5;
        internal static double time;
        internal static int frame, loads, hold;
        internal static bool building, inFrame, loading;
        internal static string scene = "", pendingLoad;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object o, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal class Inv { public MonoBehaviour b; public string name; public double due; public float repeat; }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { prefab = true };

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
            scene = ""; pendingLoad = null; time = 0; frame = loads = hold = 0;
            building = inFrame = loading = false;
            Input.Reset();
            Application.lastOpenedURL = null; Application.quitting = false;
            Social.achievementsShown = 0;
            PlayerPrefs.Drop();
            Running = true;
        }

        public static void Frames(int n) { for (int i = 0; i < n && Running; i++) Frame(); }

        public static void Frame()
        {
            if (!Running) return;
            inFrame = true;
            try
            {
                var all = Behaviours();
                foreach (var c in all)
                    if (c.live && !c.started && Alive(c)) { c.started = true; if (Call(c, "Start") is IEnumerator e) c.StartCoroutine(e); }
                // Each behaviour gets FixedUpdate exactly once per frame here, after its Update.
                // Unity runs FixedUpdate on its own fixed timestep before Update, zero or several
                // times a frame.
                foreach (var m in new[] { "Update", "FixedUpdate", "LateUpdate" })
                    foreach (var c in all) if (c.live && c.started && Alive(c)) Call(c, m);
                foreach (var i in invokes.ToArray())
                {
                    if (!invokes.Contains(i) || time + Eps < i.due) continue;
                    if (i.b.destroyed) { invokes.Remove(i); continue; }
                    if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                    Call(i.b, i.name);
                }
                foreach (var co in coroutines.ToArray())
                {
                    if (co.done) continue;
                    if (!Alive(co.owner) || !co.owner.go.activeInHierarchy) co.done = true;
                    else if (Ready(co)) Step(co);
                }
                coroutines.RemoveAll(c => c.done);
                // Game time moves by the fixed DeltaTime every frame, whereas Unity's Time.time
                // and Time.deltaTime follow real elapsed time. At 0.05, twenty frames make one
                // second.
                time += DeltaTime;
                frame++;
            }
            finally { inFrame = false; }
            RunLoads();
            var due = doomed.FindAll(d => d.due <= time + Eps);
            doomed.RemoveAll(d => d.due <= time + Eps);
            foreach (var d in due) DestroyNow(d.o);
            Input.EndFrame();
        }

        static bool Alive(Component c) => !c.destroyed && c.go.InScene;

        internal static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in objects)
                if (!g.destroyed && g.InScene && g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is MonoBehaviour m && !m.destroyed) l.Add(m);
            return l;
        }

        internal static IEnumerable<Object> FindAll(Type t, bool first)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.InScene || !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray()) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.InScene || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                var t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.par; ok = t != null && t.gameObject.name == parts[i]; }
                if (ok && (!rooted || t.par == null)) return g;
            }
            return null;
        }

        internal static List<GameObject> Tree(GameObject g, List<GameObject> l = null)
        {
            l = l ?? new List<GameObject>();
            l.Add(g);
            foreach (var k in g.transform.kids.ToArray()) Tree(k.gameObject, l);
            return l;
        }

        // Awake / OnEnable / OnDisable bookkeeping for a whole subtree (deferred while a scene is built or a copy is made).
        internal static void Refresh(GameObject g)
        {
            if (hold > 0 || building || g.destroyed) return;
            foreach (var x in Tree(g)) foreach (var c in x.comps.ToArray()) Sync(c);
        }

        internal static void Sync(Component c)
        {
            if (hold > 0 || building) return;
            var g = c.go;
            bool on = !c.destroyed && g.InScene && g.activeInHierarchy;
            if (on && !c.awoken) { c.awoken = true; Call(c, "Awake"); on = !c.destroyed && g.InScene && g.activeInHierarchy; }
            bool en = on && (!(c is Behaviour b) || b.enabled);
            if (en && !c.live) { c.live = true; Call(c, "OnEnable"); }
            else if (!en && c.live) { c.live = false; Call(c, "OnDisable"); }
            if (!on) foreach (var co in coroutines) if (co.owner == (object)c) co.done = true;
        }

        internal static object Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            var key = (c.GetType(), name, hasArg);
            if (!methods.TryGetValue(key, out var m)) methods[key] = m = FindMethod(c.GetType(), name, hasArg);
            if (m == null) return null;
            var ps = m.GetParameters();
            try
            {
                return m.Invoke(c, ps.Length == 0 ? null : new[] { hasArg ? arg : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null });
            }
            catch (Exception e) { Report(c, name, e is TargetInvocationException t ? t.InnerException : e); return null; }
        }

        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0)) return m;
                    if (n <= 1 && best == null) best = m;
                }
                if (best != null) return best;
            }
            return null;
        }

        static void Report(Component c, string name, Exception e)
        {
            var st = e.StackTrace?.Split('\n')[0].Trim();
            Console.Error.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + e.GetType().Name + ": " + e.Message + (st != null ? " (" + st + ")" : ""));
        }

        internal static void Step(Coroutine co)
        {
            try { if (!co.e.MoveNext()) { co.done = true; return; } }
            catch (Exception e) { Report(co.owner, co.name ?? "coroutine", e); co.done = true; return; }
            co.wait = co.e.Current;
            co.frame = inFrame ? frame : frame - 1;
            if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return time + Eps >= co.until;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                // A WaitForEndOfFrame counts as ready at the next frame's coroutine pass, so the
                // coroutine resumes a frame later than in Unity, which resumes it at the end of
                // the same frame.
                case WaitForEndOfFrame _: return true;
                default: return frame > co.frame;
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (!(o is null)) doomed.Add((o, time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var tree = Tree(g);
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) Kill(c);
                foreach (var x in tree) x.destroyed = true;
                g.transform.SetParentRaw(null);
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c) { if (!(c is Transform)) { Kill(c); c.go.comps.Remove(c); } }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.live) { c.live = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static void LoadScene(string name)
        {
            pendingLoad = name;
            // Outside a frame, the load runs before LoadScene returns, while Unity's
            // SceneManager.LoadScene finishes only in the next frame. A load asked for during a
            // frame runs right after that frame.
            if (!inFrame && !loading) RunLoads();
        }

        static void RunLoads()
        {
            while (pendingLoad != null)
            {
                var n = pendingLoad;
                pendingLoad = null;
                loading = true;
                try
                {
                    foreach (var g in objects.ToArray())
                        if (!g.destroyed && g.transform.par == null && !g.prefab && !g.ddol) DestroyNow(g);
                    scene = n;
                    // OnLevelWasLoaded gets this running count of loads, starting at 0, not the
                    // scene's build index as in Unity.
                    int index = loads++;
                    building = true;
                    try { SceneBuilder?.Invoke(n); }
                    finally { building = false; }
                    foreach (var g in objects.ToArray()) if (g.transform.par == null) Refresh(g);
                    foreach (var c in Behaviours()) if (c.live) Call(c, "OnLevelWasLoaded", index, true);
                }
                finally { loading = false; }
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.DeltaTime;
        public static int frameCount => Engine.frame;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
        Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The language is English unless set here, not read from the operating system as in Unity.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static string lastOpenedURL;
        internal static bool quitting;
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); lastOpenedURL = url; }
        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            foreach (var c in Engine.Behaviours()) Engine.Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.Running = false;
        }
    }

    public static class Social
    {
        public static int achievementsShown;
        public static void ShowAchievementsUI() { achievementsShown++; Console.WriteLine("Social.ShowAchievementsUI"); }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is a fixed 1920 by 1080 here, not the real display or window.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Input
    {
        static readonly HashSet<int> down = new HashSet<int>(), held = new HashSet<int>(), up = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static void PressMouseButton(int button) { down.Add(button); held.Add(button); }
        public static void ReleaseMouseButton(int button) => up.Add(button);
        /// <summary>
        /// Held buttons are cleared at the end of every frame, so GetMouseButton is true only on
        /// the press frame. Unity keeps it true until the button is released.
        /// </summary>
        internal static void EndFrame() { down.Clear(); held.Clear(); up.Clear(); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
