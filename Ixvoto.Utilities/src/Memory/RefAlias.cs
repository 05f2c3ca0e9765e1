/*
 * Stores the address of a ref T as an IntPtr so the location can be kept in a readonly struct and
 * turned back into a ref later through GetRef.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixvoto.Utilities.Memory
{
    public readonly struct RefAlias<T>
    {
        private readonly IntPtr data;

        public unsafe RefAlias(ref T o)
        {
            data = new IntPtr(Unsafe.AsPointer(ref o));
        }

        public unsafe ref T GetRef()
        {
            return ref Unsafe.AsRef<T>(data.ToPointer());
        }

        public bool Equals(RefAlias<T> other)
        {
            // Equality compares only the stored addresses, not the T values behind them, so
            // aliases of two locations that hold equal values are unequal.
            return data.Equals(other.data);
        }

        public override bool Equals(object obj)
        {
            return obj is RefAlias<T> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return data.GetHashCode();
        }

        public static bool operator ==(RefAlias<T> left, RefAlias<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RefAlias<T> left, RefAlias<T> right)
        {
            return !(left == right);
        }
    }
}
