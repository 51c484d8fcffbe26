// Stand-in for the Unity player loop (host-only API): scenes, frames, time, input, lifecycle and destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        public const float FrameTime = 1f / 30f;
        public static Action<string> Log = Console.WriteLine;
        public static string CurrentScene { get; private set; }

        internal sealed class Invoke { public MonoBehaviour owner; public string method; public float due, rate; }

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Collider> s_Fresh = new List<Collider>();   // turned on since the grid was built
        internal static readonly List<Animator> s_Animators = new List<Animator>();
        internal static readonly List<AudioSource> s_Sources = new List<AudioSource>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        internal static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        internal static readonly List<Invoke> s_Invokes = new List<Invoke>();
        internal static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static string s_PendingScene;
        internal static int s_Hold;          // > 0 while a scene is built or a clone made: no Awake/OnEnable yet

        public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }

        public static void Reset()
        {
            foreach (var go in s_Objects) { go.destroyed = true; foreach (var c in go.m_Components) c.destroyed = true; }
            s_Objects.Clear(); s_Scripts.Clear(); s_Colliders.Clear(); s_Fresh.Clear(); s_Animators.Clear();
            s_Sources.Clear(); s_Cameras.Clear(); s_Routines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            s_PendingScene = null; s_Hold = 0; CurrentScene = null;
            Time.deltaTime = Time.unscaledDeltaTime = Time.fixedDeltaTime = Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0;
            Time.frameCount = 0; Time.timeScale = 1f;
            Input.s_Up.Clear(); Input.s_Next.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics.Clear();
            Resources.Clear();
            DG.Tweening.TweenRunner.Clear();
        }

        public static void Frame(float dt = FrameTime)
        {
            if (s_PendingScene != null) LoadScene();
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // fixedDeltaTime follows each frame's scaled delta here. In Unity it is a fixed step
            // set for the project, 0.02 s by default.
            Time.deltaTime = Time.fixedDeltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Input.s_Up.Clear(); Input.s_Up.UnionWith(Input.s_Next); Input.s_Next.Clear();

            foreach (var s in s_Scripts.ToArray())
                if (s.isActiveAndEnabled && !s.m_Started) { s.m_Started = true; s.Call("Start", null); }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame whenever scaled time
                // moves. Unity runs them zero or more times per frame to keep pace with its fixed
                // step.
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            foreach (var c in s_Routines.ToArray()) c.Tick();
            s_Routines.RemoveAll(c => c.m_Done);
            foreach (var i in s_Invokes.ToArray())
            {
                if (Time.time < i.due || !s_Invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += i.rate; else s_Invokes.Remove(i);
                if (!i.owner.destroyed) i.owner.Call(i.method, null);
            }
            s_Invokes.RemoveAll(i => i.owner.destroyed);
            DG.Tweening.TweenRunner.Step(Time.deltaTime, dt);
            foreach (var a in s_Animators.ToArray()) a.Tick(Time.deltaTime);
            Each("LateUpdate");
            Input.s_Up.Clear();
            foreach (var d in s_DestroyQueue.ToArray())
                if (d.Value <= Time.time) { s_DestroyQueue.Remove(d); DestroyNow(d.Key); }
            Compact();
        }

        // Frames of FrameTime until that much time has run.
        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-4; t += FrameTime) Frame();
        }

        public static void KeyUp(KeyCode key) { Input.s_Next.Add(key); }

        public static void SetReachable(bool on)
        {
            Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        }

        public static void SendFocus(bool focus)
        {
            foreach (var s in s_Scripts.ToArray()) if (s.isActiveAndEnabled) s.Call("OnApplicationFocus", focus);
        }

        public static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in s_Objects) if (!go.destroyed && !go.transform.root.gameObject.m_Asset) list.Add(go);
            return list;
        }

        public static List<AudioSource> Playing()
        {
            return s_Sources.FindAll(s => !s.destroyed && s.isPlaying);
        }

        public static void AddClipEvent(Animator animator, string stateOrBool, float seconds, string message)
        {
            animator.m_Events.Add(new Animator.ClipEvent { key = stateOrBool, seconds = seconds, message = message });
        }

        // ---- engine internals ----

        static void Each(string message)
        {
            foreach (var s in s_Scripts.ToArray())
                if (s.m_Started && s.isActiveAndEnabled) s.Call(message, null);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_Scripts.Add(mb);
            else if (c is Collider col) { s_Colliders.Add(col); col.MarkFresh(); }
            else if (c is Animator a) s_Animators.Add(a);
            else if (c is AudioSource s) s_Sources.Add(s);
            else if (c is Camera cam) s_Cameras.Add(cam);
        }

        // The object's active state changed: messages for it and its children, parents first.
        internal static void Propagate(GameObject go)
        {
            var list = new List<Component>();
            Gather(go.transform, list);
            foreach (var c in list)
            {
                if (c is Behaviour b) b.Refresh();
                else if (c is Collider col) col.MarkFresh();
            }
        }

        static void Gather(Transform t, List<Component> list)
        {
            list.AddRange(t.gameObject.m_Components);
            foreach (var k in t.m_Children) Gather(k, list);
        }

        // Destroys an object (with its children) or a component now: OnDisable, then OnDestroy for scripts that woke.
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            var go = o as GameObject;
            if (go == null)
            {
                var c = o as Component;
                // Destroying a Transform only marks it destroyed here. Unity refuses, logs an
                // error and leaves the object whole.
                if (c == null || c is Transform) { o.destroyed = true; return; }
                Kill(c);
                c.gameObject.m_Components.Remove(c);
                return;
            }
            foreach (var k in go.transform.m_Children.ToArray()) DestroyNow(k.gameObject);
            foreach (var c in go.m_Components.ToArray()) Kill(c);
            var p = go.transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.transform);
            go.destroyed = true;
            go.transform.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            var b = c as Behaviour;
            if (b != null && b.m_Live) { b.m_Live = false; (b as MonoBehaviour)?.Call("OnDisable", null); b.Stopped(); }
            if (c is MonoBehaviour mb && mb.m_Awoken) mb.Call("OnDestroy", null);
            if (c is MonoBehaviour m) { m.StopAllCoroutines(); s_Invokes.RemoveAll(i => i.owner == m); }
            if (c is Collider col) Physics.Remove(col);
            c.destroyed = true;
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.destroyed);
            s_Scripts.RemoveAll(o => o.destroyed);
            s_Colliders.RemoveAll(o => o.destroyed);
            s_Animators.RemoveAll(o => o.destroyed);
            s_Sources.RemoveAll(o => o.destroyed);
            s_Cameras.RemoveAll(o => o.destroyed);
        }

        // Unloads every object not kept by DontDestroyOnLoad, then runs the builder with Awake/OnEnable
        // held back; after it returns every active object gets them, in creation order.
        static void LoadScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            Action build;
            if (!s_Builders.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            foreach (var go in s_Objects.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null && !go.m_Asset && !go.m_DontDestroy) DestroyNow(go);
            Compact();
            Physics.Clear();
            Time.timeSinceLevelLoad = 0;
            CurrentScene = name;
            s_Hold++;
            try { build(); }
            catch (Exception e) { Debug.LogError(e); }
            finally { s_Hold--; }
            foreach (var go in s_Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) if (c is Behaviour b) b.Refresh();
        }
    }
}
