// Stand-in for UnityEngine's scene components that play or show things: renderers, Animator, AudioSource, Camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = { new Material { name = "Default-Material" } };
        [NonSerialized] bool m_Own;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // The first read gives this renderer its own copies of the shared materials, as Unity does.
        public Material[] materials
        {
            get
            {
                if (!m_Own) { for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]); m_Own = true; }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Own = true; }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { m_Materials = new[] { value }; m_Own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size = Vector2.one;
    }

    // Parameters and clip events (registered by the host with StandInPlayer.AddClipEvent; the key ""
    // is the default state, entered each time the animator becomes active and enabled); no real clips.
    public sealed class Animator : Behaviour
    {
        [Serializable]
        internal sealed class ClipEvent { public string key, message; public float seconds; }
        sealed class Pending { public string message; public float left; }

        [SerializeField] float m_Speed = 1f;
        [SerializeField] internal List<ClipEvent> m_Events = new List<ClipEvent>();
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] readonly List<Pending> m_Pending = new List<Pending>();

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // Like Unity, an animator that is not active and enabled ignores these.
        public void Play(string stateName)
        {
            if (isActiveAndEnabled) Fire(stateName);
        }

        public void SetBool(string name, bool value)
        {
            if (!isActiveAndEnabled) return;
            bool old = GetBool(name);
            m_Bools[name] = value;
            if (value && !old) Fire(name);
        }

        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }

        void Fire(string key)
        {
            foreach (var e in m_Events) if (e.key == key) m_Pending.Add(new Pending { message = e.message, left = e.seconds });
        }

        // Counts the clip time down (scaled time times speed) and sends what is due.
        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled) return;
            foreach (var p in m_Pending.ToArray())
            {
                p.left -= dt * m_Speed;
                if (p.left > 0 || !m_Pending.Remove(p)) continue;
                gameObject.SendMessage(p.message);
                if (!isActiveAndEnabled) return;
            }
        }

        internal override void Began() { Fire(""); }
        internal override void Stopped() { m_Bools.Clear(); m_Pending.Clear(); }
    }

    // Plays nothing aloud: a non-looping clip counts as playing for its length (1 s) of real time.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Start, m_ShotEnd = -1f;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                float now = Time.unscaledTime;
                return m_Playing && clip != null && (loop || now < m_Start + clip.length) || now < m_ShotEnd;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = true;
            m_Start = Time.unscaledTime;
        }

        public void Stop() { m_Playing = false; m_ShotEnd = -1f; }

        public void PlayOneShot(AudioClip clip)
        {
            if (!isActiveAndEnabled || clip == null) return;
            m_ShotEnd = Math.Max(m_ShotEnd, Time.unscaledTime + clip.length);
        }

        internal override void Stopped() { Stop(); }
    }

    // Perspective only; the screen is Screen.width x Screen.height pixels.
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in StandInPlayer.s_Cameras) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Pixels from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            float th = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (z * th * aspect) + 1) / 2 * Screen.width, (p.y / (z * th) + 1) / 2 * Screen.height, p.z);
        }
    }
}
