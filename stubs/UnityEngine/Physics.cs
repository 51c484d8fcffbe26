// Stand-in for UnityEngine's physics on a flat arena: sphere/box colliders (boxes turn about y only),
// trigger enter messages, OverlapSphere and Raycast, over a uniform grid on x/z per layer. No rigid-body motion.
// As with Unity's autoSyncTransforms off, queries see colliders where the last physics step left
// them; colliders turned on since then are seen where they are at the first query.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Vector3 m_Center;
        public bool isTrigger;
        [NonSerialized] internal int m_Id = ++s_NextId, m_Stamp, m_Ver = -1, m_X0, m_X1, m_Z0, m_Z1, m_Layer;
        [NonSerialized] internal bool m_InGrid, m_Big;
        [NonSerialized] internal Vector3 m_C;          // world centre (set by Sync)
        [NonSerialized] internal float m_MinX, m_MinZ, m_MaxX, m_MaxZ;
        static int s_NextId;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; if (value) MarkFresh(); } }
        public Vector3 center { get { return m_Center; } set { m_Center = value; m_Ver = -1; } }
        internal void MarkFresh() { m_Ver = -1; StandInPlayer.s_Fresh.Add(this); }
        internal bool Live { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }

        // The world shape from the transform, when it or the shape changed.
        internal void Sync()
        {
            int v = transform.ChainVer();
            if (v == m_Ver) return;
            m_Ver = v;
            var s = transform.lossyScale;
            m_C = transform.TransformPoint(m_Center);
            Shape(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal abstract void Shape(Vector3 scale);
        internal abstract bool Overlaps(Vector3 c, float r);             // with a sphere
        internal abstract bool Overlaps(Collider other);                 // both synced
        internal abstract bool Ray(Vector3 o, Vector3 d, out float t);   // entry distance, not from inside
    }

    public sealed class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        [NonSerialized] internal float m_R;

        public float radius { get { return m_Radius; } set { m_Radius = value; m_Ver = -1; } }

        internal override void Shape(Vector3 s)
        {
            m_R = m_Radius * Math.Max(s.x, Math.Max(s.y, s.z));
            m_MinX = m_C.x - m_R; m_MaxX = m_C.x + m_R; m_MinZ = m_C.z - m_R; m_MaxZ = m_C.z + m_R;
        }

        internal override bool Overlaps(Vector3 c, float r) { return (c - m_C).sqrMagnitude <= (r + m_R) * (r + m_R); }
        internal override bool Overlaps(Collider other) { return other.Overlaps(m_C, m_R); }

        internal override bool Ray(Vector3 o, Vector3 d, out float t)
        {
            var m = o - m_C;
            float b = Vector3.Dot(m, d), c = m.sqrMagnitude - m_R * m_R, disc = b * b - c;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
            return c > 0 && disc >= 0 && t >= 0;
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [NonSerialized] internal Vector3 m_H;          // half extents, scaled
        [NonSerialized] internal float m_Ax, m_Az;     // the box's x axis on the ground; its z axis is (-m_Az, m_Ax)

        public Vector3 size { get { return m_Size; } set { m_Size = value; m_Ver = -1; } }

        internal override void Shape(Vector3 s)
        {
            m_H = Vector3.Scale(m_Size, s) * 0.5f;
            m_H = new Vector3(Math.Abs(m_H.x), Math.Abs(m_H.y), Math.Abs(m_H.z));
            // The box's x axis is only projected onto the ground, so a box tilted about x or z
            // keeps an upright shape, and an x axis pointing nearly straight up falls back to
            // world x; Unity turns the box by its full rotation.
            var ax = transform.rotation * Vector3.right;
            float n = (float)Math.Sqrt(ax.x * ax.x + ax.z * ax.z);
            if (n < 1e-5f) { m_Ax = 1; m_Az = 0; } else { m_Ax = ax.x / n; m_Az = ax.z / n; }
            float ex = m_H.x * Math.Abs(m_Ax) + m_H.z * Math.Abs(m_Az), ez = m_H.x * Math.Abs(m_Az) + m_H.z * Math.Abs(m_Ax);
            m_MinX = m_C.x - ex; m_MaxX = m_C.x + ex; m_MinZ = m_C.z - ez; m_MaxZ = m_C.z + ez;
        }

        // A world point in the box's frame.
        Vector3 Local(Vector3 p)
        {
            var d = p - m_C;
            return new Vector3(d.x * m_Ax + d.z * m_Az, d.y, -d.x * m_Az + d.z * m_Ax);
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            var l = Local(c);
            var q = new Vector3(Mathf.Clamp(l.x, -m_H.x, m_H.x), Mathf.Clamp(l.y, -m_H.y, m_H.y), Mathf.Clamp(l.z, -m_H.z, m_H.z));
            return (l - q).sqrMagnitude <= r * r;
        }

        internal override bool Overlaps(Collider other)
        {
            var b = other as BoxCollider;
            if (b == null) return other.Overlaps(this);
            if (Math.Abs(m_C.y - b.m_C.y) > m_H.y + b.m_H.y) return false;
            float dx = b.m_C.x - m_C.x, dz = b.m_C.z - m_C.z;
            // separating axes: the ground axes of both boxes
            foreach (var box in new[] { this, b })
                for (int i = 0; i < 2; i++)
                {
                    float lx = i == 0 ? box.m_Ax : -box.m_Az, lz = i == 0 ? box.m_Az : box.m_Ax;
                    if (Math.Abs(dx * lx + dz * lz) > Extent(lx, lz) + b.Extent(lx, lz)) return false;
                }
            return true;
        }

        float Extent(float lx, float lz)
        {
            return m_H.x * Math.Abs(m_Ax * lx + m_Az * lz) + m_H.z * Math.Abs(-m_Az * lx + m_Ax * lz);
        }

        internal override bool Ray(Vector3 o, Vector3 d, out float t)
        {
            var lo = Local(o);
            var ld = new Vector3(d.x * m_Ax + d.z * m_Az, d.y, -d.x * m_Az + d.z * m_Ax);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float p = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, v = i == 0 ? ld.x : i == 1 ? ld.y : ld.z, h = i == 0 ? m_H.x : i == 1 ? m_H.y : m_H.z;
                if (Math.Abs(v) < 1e-8f) { if (Math.Abs(p) > h) { t = 0; return false; } continue; }
                float t1 = (-h - p) / v, t2 = (h - p) / v;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0;
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is filled in; Unity's hit also reports the point, normal and distance,
        /// which this struct lacks.
        /// </summary>
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        const float Cell = 4f;
        static readonly Dictionary<long, List<Collider>>[] s_Grid = new Dictionary<long, List<Collider>>[32];
        static readonly List<Collider> s_Big = new List<Collider>();
        static readonly List<Collider> s_Listeners = new List<Collider>();
        static HashSet<long> s_Pairs = new HashSet<long>();
        static int s_GridFrame = -1, s_Stamp;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (var c in Near(position.x - radius, position.z - radius, position.x + radius, position.z + radius, layerMask))
                if (c.Overlaps(position, radius)) found.Add(c);
            return found.ToArray();
        }

        /// <summary>
        /// The default mask here is every layer, while Unity's default leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            hitInfo = new RaycastHit();
            var d = direction.normalized;
            // A ray with no limit only looks for colliders whose ground box meets its first 10000
            // units, whereas Unity has no such cut-off.
            float len = float.IsInfinity(maxDistance) ? 10000f : maxDistance, best = float.PositiveInfinity, t;
            var e = origin + d * len;
            foreach (var c in Near(Math.Min(origin.x, e.x), Math.Min(origin.z, e.z), Math.Max(origin.x, e.x), Math.Max(origin.z, e.z), layerMask))
                if (c.Ray(origin, d, out t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c };
                }
            return hitInfo.collider != null;
        }

        // Live colliders in the mask whose box on the ground meets the given one.
        static List<Collider> Near(float minX, float minZ, float maxX, float maxZ, int mask)
        {
            if (s_GridFrame != Time.frameCount) Update();
            var r = new List<Collider>();
            int stamp = ++s_Stamp;
            Action<Collider, bool> take = (c, sync) =>
            {
                if (c.m_Stamp == stamp) return;
                c.m_Stamp = stamp;
                if ((mask & (1 << c.gameObject.m_Layer)) == 0) return;
                if (sync) c.Sync();
                if (c.m_MaxX >= minX && c.m_MinX <= maxX && c.m_MaxZ >= minZ && c.m_MinZ <= maxZ && c.Live) r.Add(c);
            };
            int x0 = Cx(minX), x1 = Cx(maxX), z0 = Cx(minZ), z1 = Cx(maxZ);
            foreach (var c in StandInPlayer.s_Fresh) take(c, true);
            List<Collider> cell;
            for (int l = 0; l < 32; l++)
                if ((mask & (1 << l)) != 0 && s_Grid[l] != null)
                    for (int x = x0; x <= x1; x++)
                        for (int z = z0; z <= z1; z++)
                            if (s_Grid[l].TryGetValue(Key(x, z), out cell)) foreach (var c in cell) take(c, false);
            foreach (var c in s_Big) take(c, false);
            return r;
        }

        static int Cx(float v) { return (int)Math.Floor(v / Cell); }
        static long Key(int x, int z) { return ((long)x << 32) ^ (uint)z; }

        // Brings the grid up to date: colliders that moved or changed shape go to their new cells
        // (very large ones to one list), ones turned off leave it. Run each physics step.
        static void Update()
        {
            StandInPlayer.s_Fresh.Clear();
            s_Listeners.Clear();
            s_GridFrame = Time.frameCount;
            foreach (var c in StandInPlayer.s_Colliders)
            {
                if (!c.Live) { Place(c, false); continue; }
                if (Listens(c)) s_Listeners.Add(c);
                int ver = c.m_Ver;
                c.Sync();
                if (!c.m_InGrid || ver != c.m_Ver || c.m_Layer != c.gameObject.m_Layer) Place(c, true);
            }
        }

        static void Place(Collider c, bool live)
        {
            int x0 = Cx(c.m_MinX), x1 = Cx(c.m_MaxX), z0 = Cx(c.m_MinZ), z1 = Cx(c.m_MaxZ), layer = c.gameObject.m_Layer;
            bool big = (long)(x1 - x0 + 1) * (z1 - z0 + 1) > 64;
            if (c.m_InGrid && live && big == c.m_Big && layer == c.m_Layer && (big || x0 == c.m_X0 && x1 == c.m_X1 && z0 == c.m_Z0 && z1 == c.m_Z1)) return;
            if (c.m_InGrid)
            {
                if (c.m_Big) s_Big.Remove(c);
                else for (int x = c.m_X0; x <= c.m_X1; x++) for (int z = c.m_Z0; z <= c.m_Z1; z++) s_Grid[c.m_Layer][Key(x, z)].Remove(c);
            }
            c.m_InGrid = live;
            if (!live) return;
            c.m_Big = big; c.m_X0 = x0; c.m_X1 = x1; c.m_Z0 = z0; c.m_Z1 = z1; c.m_Layer = layer;
            if (big) { s_Big.Add(c); return; }
            var grid = s_Grid[layer] ?? (s_Grid[layer] = new Dictionary<long, List<Collider>>());
            for (int x = x0; x <= x1; x++)
                for (int z = z0; z <= z1; z++)
                {
                    List<Collider> cell;
                    if (!grid.TryGetValue(Key(x, z), out cell)) grid[Key(x, z)] = cell = new List<Collider>();
                    cell.Add(c);
                }
        }

        // Drops a destroyed collider from the grid.
        internal static void Remove(Collider c) { Place(c, false); }

        internal static void Clear()
        {
            Array.Clear(s_Grid, 0, 32); s_Big.Clear(); s_Pairs.Clear(); s_Listeners.Clear(); s_GridFrame = -1;
            foreach (var c in StandInPlayer.s_Colliders) { c.m_InGrid = false; c.m_Ver = -1; }
        }

        static bool Listens(Collider c)
        {
            foreach (var x in c.gameObject.m_Components) if (x is MonoBehaviour mb && !mb.destroyed && mb.Has("OnTriggerEnter")) return true;
            return false;
        }

        // One physics step: OnTriggerEnter(other) to the scripts of a collider's own object the first
        // step it overlaps another live collider (one of the two a trigger; not its own parent or child).
        // Only colliders whose object has a script with OnTriggerEnter are tested against the rest.
        internal static void Step()
        {
            // No Rigidbody is needed: any overlapping pair with a trigger gets messages here,
            // whereas Unity sends trigger messages only when one of the two has a Rigidbody.
            Update();
            var now = new HashSet<long>();
            var enter = new List<Collider>();
            foreach (var a in s_Listeners)
                foreach (var b in Near(a.m_MinX, a.m_MinZ, a.m_MaxX, a.m_MaxZ, AllLayers))
                {
                    if (b == a || !(a.isTrigger || b.isTrigger) || Related(a.transform, b.transform) || !a.Overlaps(b)) continue;
                    long key = a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
                    if (now.Add(key) && !s_Pairs.Contains(key)) { enter.Add(a); enter.Add(b); }
                }
            s_Pairs = now;
            for (int i = 0; i < enter.Count; i += 2)
            {
                Send(enter[i], enter[i + 1]);
                Send(enter[i + 1], enter[i]);
            }
        }

        static bool Related(Transform a, Transform b)
        {
            for (var t = a; t != null; t = t.m_Parent) if (t == b) return true;
            for (var t = b.m_Parent; t != null; t = t.m_Parent) if (t == a) return true;
            return false;
        }

        static void Send(Collider to, Collider other)
        {
            if (!to.Live || !other.Live) return;
            foreach (var c in to.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Call("OnTriggerEnter", other);
        }
    }
}
