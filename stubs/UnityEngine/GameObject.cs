// Stand-in for UnityEngine.GameObject: components, active state, layer, tag, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_Active = true, m_Asset, m_DontDestroy;
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            StandInPlayer.s_Objects.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any value is taken here; Unity logs an error for a layer outside 0..31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        /// <summary>
        /// Any string is taken here; Unity throws for a tag that is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_Active; } }

        // Off when this or any parent is off; a resource prefab (an asset) is never active in a scene.
        public bool activeInHierarchy
        {
            get
            {
                for (var go = this; ; )
                {
                    if (!go.m_Active || go.m_Asset || go.destroyed) return false;
                    var p = go.transform.m_Parent;
                    if (ReferenceEquals(p, null)) return true;
                    go = p.gameObject;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) StandInPlayer.Propagate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                return ((Transform)Activator.CreateInstance(type, true)).Replace(transform);
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (Array.Find(m_Components.ToArray(), x => r.m_Type0.IsInstanceOfType(x)) == null) AddComponent(r.m_Type0);
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is Behaviour b) b.Refresh();
            else if (c is Collider col) col.MarkFresh();
            return c;
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            StandInPlayer.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        // Depth first from this object, which is searched whatever its own state (callers read the
        // labels of hidden buttons); below it, objects switched off are skipped unless asked for.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list, true);
            return list.ToArray();
        }

        // This object or the nearest parent with one (active objects only, unless asked for).
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        static void Collect<T>(Transform t, bool inactive, List<T> list, bool top = false)
        {
            var go = t.gameObject;
            if (!inactive && !top && !go.m_Active) return;
            foreach (var c in go.m_Components) if (c is T x && !c.destroyed) list.Add(x);
            foreach (var k in t.m_Children) Collect(k, inactive, list);
        }

        // Calls the method on every script of this (active) object; 0 or 1 argument.
        public void SendMessage(string methodName, object value = null)
        {
            bool got = false;
            if (activeInHierarchy)
                foreach (var c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) got |= mb.Call(methodName, value);
            if (!got) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // By name, or by path "a/b" (each part a parent of the next; "/a/b" starts at a root); active objects only.
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in StandInPlayer.s_Objects)
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (ReferenceEquals(t, null) || t.name != parts[i]) break;
                }
                if (i < 0 && (!name.StartsWith("/") || ReferenceEquals(t.m_Parent, null))) return go;
            }
            return null;
        }
    }
}
