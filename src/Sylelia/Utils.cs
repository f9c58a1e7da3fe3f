/*
 * Static helpers that copy marshalled structures to and from byte buffers, swap and split bytes
 * and words, copy, print and compare arrays, and take locked snapshots of collections. Both struct
 * directions use one cached size per type and pin a managed buffer while the marshaller works on
 * it. create_struct and clone_struct are built on those two conversions. The nested helper classes
 * give a reference-identity comparer, a lazily created locked singleton and a call onto a
 * control's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Sylelia
{
    public static class Utils
    {
        #region Strukturen <-> Puffer

        /// <summary>
        /// Größe einer Struktur im Speicherabbild (Marshal.SizeOf), einmal je Typ ermittelt.
        /// </summary>
        public static class size_of<T> where T : struct
        {
            /// <summary>
            /// Computed once per closed generic type, when the nested class is first used, so
            /// repeated conversions do not query Marshal.SizeOf again.
            /// </summary>
            public static readonly int Size = Marshal.SizeOf(typeof(T));
        }

        public static T buffer_to_struct<T>(byte[] _buffer) where T : struct
        {
            return buffer_to_struct<T>(_buffer, 0);
        }

        /// <summary>
        /// Liest eine Struktur ab _offset aus dem Puffer; fehlende Bytes am Pufferende gelten als 0.
        /// </summary>
        public static T buffer_to_struct<T>(byte[] _buffer, int _offset) where T : struct
        {
            byte[] data = new byte[size_of<T>.Size];
            // The copy length is clamped to both the struct size and the bytes left after _offset.
            // For example, a 10-byte struct read at offset 6 of a 12-byte buffer copies 6 bytes
            // and leaves bytes 6 to 9 of data zero.
            Array.Copy(_buffer, _offset, data, 0, Math.Max(0, Math.Min(data.Length, _buffer.Length - _offset)));
            // The buffer is pinned so the garbage collector cannot move it while PtrToStructure
            // reads from its address. The finally block frees the handle even when marshalling
            // throws.
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        public static byte[] struct_to_buffer<T>(T _struct) where T : struct
        {
            return struct_to_buffer(ref _struct);
        }

        public static byte[] struct_to_buffer<T>(ref T _struct) where T : struct
        {
            byte[] data = new byte[size_of<T>.Size];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                // fDeleteOld is false because the target is a freshly allocated zero buffer that
                // holds no earlier marshalled content to release.
                Marshal.StructureToPtr(_struct, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }

        /// <summary>
        /// Erzeugt eine mit 0 gefüllte Struktur, deren Arrays (ByValArray) in voller Länge angelegt sind.
        /// </summary>
        public static T create_struct<T>() where T : struct
        {
            return buffer_to_struct<T>(new byte[size_of<T>.Size]);
        }

        /// <summary>
        /// Tiefe Kopie einer Struktur einschließlich ihrer Arrays.
        /// </summary>
        public static T clone_struct<T>(ref T _struct) where T : struct
        {
            return buffer_to_struct<T>(struct_to_buffer(ref _struct));
        }

        #endregion

        #region Byte- und Wort-Helfer

        public static uint swap_endian(uint _value)
        {
            // Reverses all four bytes: 0x11223344 becomes 0x44332211. The masks drop the bytes the
            // middle shifts carry into the wrong positions.
            return (_value >> 24) | ((_value >> 8) & 0x0000FF00) | ((_value << 8) & 0x00FF0000) | (_value << 24);
        }

        public static ushort swap_hilo(ushort _value)
        {
            // The shifts work on int, and the cast back to ushort drops the bits pushed above 16.
            // For example, 0x1234 becomes 0x3412.
            return (ushort)((_value >> 8) | (_value << 8));
        }

        public static ushort make_word(byte _hi, byte _lo)
        {
            return (ushort)((_hi << 8) | _lo);
        }

        public static byte lo_byte(ushort _value)
        {
            return (byte)(_value & 0xFF);
        }

        public static byte hi_byte(ushort _value)
        {
            return (byte)(_value >> 8);
        }

        public static ushort lo_word(uint _value)
        {
            return (ushort)(_value & 0xFFFF);
        }

        #endregion

        #region Array-Helfer

        /// <summary>
        /// Kopiert _count Elemente und wandelt jedes in den Zieltyp (z.B. ushort/byte &lt;-&gt; char).
        /// </summary>
        public static void array_convert_copy<TSrc, TDst>(TSrc[] _src, TDst[] _dst, int _count)
        {
            for (int i = 0; i < _count; i++)
            {
                // Convert.ChangeType needs an IConvertible source and throws when the value does
                // not fit the target. A char above 0xFF converted to byte throws
                // OverflowException. _count must not exceed either array's length.
                _dst[i] = (TDst)Convert.ChangeType(_src[i], typeof(TDst));
            }
        }

        public static string array_toString<T>(T[] _array, int _count, string _itemFormat, string _separator, bool _skipLastSeparator)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _count && i < _array.Length; i++)
            {
                sb.AppendFormat(_itemFormat, _array[i]);
                // The loop stops at the shorter of _count and the array length. The separator is
                // left out only after the last item actually written. For example, {1,2,3} with
                // count 5, format "{0}" and separator "," gives "1,2,3" with the flag set and
                // "1,2,3," without it.
                if (!_skipLastSeparator || i < Math.Min(_count, _array.Length) - 1)
                {
                    sb.Append(_separator);
                }
            }
            return sb.ToString();
        }

        public static bool arrays_equal<T>(T[] _a, T[] _b)
        {
            if (_a == null || _b == null)
            {
                // Two nulls compare equal, and a null against an array does not.
                return _a == _b;
            }
            if (_a.Length != _b.Length)
            {
                return false;
            }
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < _a.Length; i++)
            {
                if (!comparer.Equals(_a[i], _b[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Threadsichere Kopie einer Liste.
        /// </summary>
        public static T[] snapshot<T>(ICollection<T> _collection)
        {
            // Count and CopyTo run under one lock, so the array size matches what is copied. The
            // lock object is the collection itself, so writers are held off only if they lock that
            // same instance.
            lock (_collection)
            {
                T[] copy = new T[_collection.Count];
                _collection.CopyTo(copy, 0);
                return copy;
            }
        }

        #endregion

        #region Hilfsklassen

        /// <summary>
        /// Vergleicht Objekte nach ihrer Identität statt nach Equals.
        /// </summary>
        public class ReferenceEqualityComparer<T> : IEqualityComparer<T>
        {
            public bool Equals(T _x, T _y)
            {
                return ReferenceEquals(_x, _y);
            }

            public int GetHashCode(T _obj)
            {
                // RuntimeHelpers.GetHashCode ignores any GetHashCode override, which matches the
                // identity test in Equals.
                return RuntimeHelpers.GetHashCode(_obj);
            }
        }

        public class Singleton<T> where T : new()
        {
            private static readonly object m_lock = new object();
            private static T m_instance;
            /// <summary>
            /// A separate flag marks creation, because for a value type T the created instance can
            /// equal default(T).
            /// </summary>
            private static bool m_created = false;

            public static T Instance
            {
                get
                {
                    // Every read takes the lock, so racing threads construct T once. If the
                    // constructor throws, m_created stays false and the next read tries again.
                    lock (m_lock)
                    {
                        if (!m_created)
                        {
                            m_instance = new T();
                            m_created = true;
                        }
                        return m_instance;
                    }
                }
            }
        }

        /// <summary>
        /// Führt eine Aktion im Thread des Controls aus.
        /// </summary>
        public static class Invoker
        {
            public static void Invoke(Control _control, Action _action)
            {
                if (_control.InvokeRequired)
                {
                    // Control.Invoke blocks until the control's thread has run the action, and an
                    // exception from the action comes back to the caller.
                    _control.Invoke(_action);
                }
                else
                {
                    _action();
                }
            }
        }

        #endregion
    }
}
