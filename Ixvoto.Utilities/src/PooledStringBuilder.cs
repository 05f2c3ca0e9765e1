using System.Text;

namespace Ixvoto.Utilities
{
    /// <summary>
    ///     An instance of a stringbuilder pool. Use <see cref="GetInstance" /> to obtain an instance
    ///     use <see cref="Builder" /> to get the stringbuilder, and when done call
    ///     <see cref="ToStringAndFree" /> or <see cref="Free" />
    /// </summary>
    public struct PooledStringBuilder
    {
        private StringBuilder sb;

        /// <summary>
        ///     Returns a stringbuilder that this pooled builder owns, acquiring one from the cache on first use.
        /// </summary>
        public StringBuilder Builder => sb ?? (sb = StringBuilderCache.Acquire());

        /// <summary>
        ///     Frees the string builder this pool owns.
        /// </summary>
        /// <returns>String the builder was freed from</returns>
        public string ToStringAndFree()
        {
            return sb != null ? StringBuilderCache.GetStringAndRelease(sb) : string.Empty;
        }

        /// <summary>
        ///     Frees the string builder this pool owns.
        /// </summary>
        public void Free()
        {
            if (sb != null)
            {
                StringBuilderCache.GetStringAndRelease(sb);
            }
        }

        /// <summary>
        ///     Returns an instance to use.
        /// </summary>
        /// <returns></returns>
        public static PooledStringBuilder GetInstance()
        {
            return new PooledStringBuilder();
        }
    }
}
