// Stand-in for UnityEngine.Object: names, null-when-destroyed, Instantiate (clone with serialized-field copy), Destroy, finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string m_Name = "";
        [NonSerialized] internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string v) { m_Name = v ?? ""; }

        // A destroyed object compares equal to null, as in Unity.
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && Dead(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, false, null, default(Quaternion)); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return Clone(original, parent, worldPositionStays, null, default(Quaternion)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, false, position, rotation); }

        // Removed at the end of the frame (or after t seconds).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null) StandInPlayer.s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // Components on active objects only.
        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are searched, so asking for a GameObject gives null here, whereas
            // Unity can return an active GameObject.
            foreach (var go in StandInPlayer.s_Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is T t && !c.destroyed) return t;
            return null;
        }

        // ---- cloning ----

        static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow copy of every
                // field, non-serialized ones included, so their lists and class-typed fields stay
                // shared with the original; Unity copies their serialized data instead.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            StandInPlayer.s_Hold++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
                var t = root.transform;
                if (parent != null) t.SetParent(parent, worldStays);
                if (worldStays || parent == null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
            }
            finally { StandInPlayer.s_Hold--; }
            StandInPlayer.Propagate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.m_Active = src.m_Active;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.destroyed) continue;
                Component n;
                if (c is Transform) n = c is RectTransform ? go.AddComponent<RectTransform>() : go.transform;
                else n = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = n;
            }
            foreach (var k in src.transform.m_Children.ToArray())
                CloneTree(k.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Unity's serialized fields: public or [SerializeField], not [NonSerialized], readonly or static,
        // of a type Unity keeps (see Keeps). References to objects inside the copied tree point at the copy.
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] r;
            if (s_Fields.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Keeps(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Keeps(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && KeepsOne(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return KeepsOne(t.GetGenericArguments()[0]);
            return KeepsOne(t);
        }

        static bool KeepsOne(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t == typeof(object) || t.IsGenericType || t.IsArray || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Dup(f.GetValue(src), map, depth));
        }

        static object Dup(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null array, list or plain-class field stays null in the copy; Unity, which does
            // not keep null for these, gives the copy an empty array or list or a new default
            // instance.
            if (v == null) return null;
            Object o;
            if ((o = v as Object) != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            // Structs are kept as they are, so a serializable struct holding a list or class
            // shares it with the original, and object references inside it are not pointed at the
            // copy; Unity copies and remaps inside structs too.
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Dup(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in l) n.Add(Dup(e, map, depth));
                return n;
            }
            if (depth > 8) return null;
            var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    // AddComponent adds the named component first when this one is added.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        /// <summary>
        /// Only one required type can be given here; Unity's attribute also has constructors taking
        /// two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
