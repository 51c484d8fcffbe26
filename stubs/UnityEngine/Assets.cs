// Stand-in for UnityEngine's assets and Resources: textures with real pixels, sprites, materials,
// text assets, audio clips; Resources.Load reads text files beside the program, other art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public sealed class Texture2D : Texture
    {
        readonly int m_Width, m_Height;
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width; m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        // Coordinates outside the texture repeat, as with the default wrap mode.
        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)] = color;
        }
        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
        }
        static int Wrap(int v, int n) { return (v % n + n) % n; }
        /// <summary>
        /// Does nothing here, since SetPixel already writes the array that GetPixel reads; in
        /// Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        /// <summary>
        /// Keeps only the texture's name; rect, pivot and texture are dropped, unlike in Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
        }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        // Placeholders have no sound: each plays for one second.
        public float length { get { return 1f; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExts = { ".json", ".txt", ".bytes" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // Untyped: a text asset if there is such a file, else a texture (every untyped caller wants one).
        public static Object Load(string path) { return Load(path, null); }

        static Object Load(string path, Type type)
        {
            string key = (type == null ? "?" : type.FullName) + ":" + path;
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o != null) return o;
            string file = null;
            foreach (var ext in s_TextExts)
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) { file = f; break; }
            }
            // Unlike Unity, which returns null when nothing is at the path, every non-text type
            // gets a new blank object here; only a missing text asset gives null.
            if (type == typeof(TextAsset) || type == null && file != null)
            {
                if (file == null) return null;
                o = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == null || type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4);
            else if (type == typeof(GameObject)) o = new GameObject { m_Asset = true };
            else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject { m_Asset = true }.AddComponent(type);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return s_Cache[key] = o;
        }

        internal static void Clear() { s_Cache.Clear(); }
    }
}
