// Stand-in for GameFramework's zstring (garbage-free strings): formatting inside a block, Intern for a lasting string.
using System;

#pragma warning disable CS8981 // the lower-case type name is the library's own

namespace GameFramework
{
    public class zstring
    {
        // Temporaries here are plain strings, so a block has nothing to free.
        sealed class BlockScope : IDisposable { public void Dispose() { } }

        static readonly BlockScope s_Block = new BlockScope();
        readonly string m_Value;

        zstring(string value) { m_Value = value; }

        public static IDisposable Block() { return s_Block; }

        public static zstring Format(string format, object arg0, object arg1)
        {
            return new zstring(string.Format(format, arg0, arg1));
        }

        public string Intern() { return string.Intern(m_Value); }

        public override string ToString() { return m_Value; }
    }
}
