// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: messages by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : ""; }
        internal override void SetName(string v) { if (m_GameObject != null) m_GameObject.name = v; }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_Live;

        public bool enabled { get { return m_Enabled; } set { if (m_Enabled == value) return; m_Enabled = value; Refresh(); } }
        public bool isActiveAndEnabled { get { return m_Live; } }

        // Brings the messages up to date with the object's state: Awake once the object is first active
        // (enabled or not), then OnEnable/OnDisable as "active and enabled" changes. Held back while a
        // scene is built or a clone is made.
        internal void Refresh()
        {
            if (destroyed || StandInPlayer.s_Hold > 0) return;
            var mb = this as MonoBehaviour;
            if (!m_Awoken && m_GameObject.activeInHierarchy)
            {
                m_Awoken = true;
                if (mb != null) mb.Call("Awake", null);
            }
            bool want = m_Awoken && m_Enabled && !destroyed && m_GameObject.activeInHierarchy;
            if (want == m_Live) return;
            m_Live = want;
            if (mb != null) mb.Call(want ? "OnEnable" : "OnDisable", null);
            if (want) Began(); else Stopped();
        }

        // Engine components start (animator default state) or drop (animator parameters, sound,
        // coroutines) their running state here.
        internal virtual void Began() { }
        internal virtual void Stopped() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Started;

        // ---- messages ----
        sealed class Msg { public MethodInfo m; public int n; }
        static readonly Dictionary<Type, Dictionary<string, Msg>> s_Msgs = new Dictionary<Type, Dictionary<string, Msg>>();

        // The most derived method of that name taking 0 or 1 argument, private or public.
        static Msg Find(Type type, string name)
        {
            Dictionary<string, Msg> d;
            if (!s_Msgs.TryGetValue(type, out d)) s_Msgs[type] = d = new Dictionary<string, Msg>();
            Msg r;
            if (d.TryGetValue(name, out r)) return r;
            for (var t = type; r == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { r = new Msg { m = m, n = m.GetParameters().Length }; break; }
            return d[name] = r;
        }

        internal bool Has(string name) { return Find(GetType(), name) != null; }

        // Calls the message if this script has it; an exception is printed and the frame goes on.
        internal bool Call(string name, object arg)
        {
            var msg = Find(GetType(), name);
            if (msg == null) return false;
            try { msg.m.Invoke(this, msg.n == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            catch (ArgumentException e) { Debug.LogError(e); }
            return true;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            StandInPlayer.s_Routines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in StandInPlayer.s_Routines) if (c.m_Owner == this) c.m_Done = true;
        }

        internal override void Stopped()
        {
            if (!gameObject.activeInHierarchy || destroyed) StopAllCoroutines();
        }

        // ---- Invoke: by method name, on scaled time; kept until cancelled or destroyed ----
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // repeatRate is not checked here, and Invoke itself passes -1; Unity's InvokeRepeating
            // throws for a repeat rate of 0.00001 or less.
            StandInPlayer.s_Invokes.Add(new StandInPlayer.Invoke { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) { StandInPlayer.s_Invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        // Runs to the next yield.
        internal void Step()
        {
            m_Frame = Time.frameCount;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); m_Done = true; return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
                else if (y is Coroutine c) m_WaitFor = c;
                else if (y is IEnumerator e) { m_Stack.Push(e); continue; }
                return;
            }
        }

        // Resumes if what it waits for is over (never in the frame it last ran).
        internal void Tick()
        {
            if (m_Done || m_Frame == Time.frameCount) return;
            if (m_Owner.destroyed || !m_Owner.gameObject.activeInHierarchy) { m_Done = true; return; }
            if (m_WaitFor != null) { if (!m_WaitFor.m_Done) return; m_WaitFor = null; }
            if (Time.time < m_Until) return;
            Step();
        }
    }
}
