namespace Windows.Win32.Foundation
{
    /// <summary>
    /// The Win32 BOOL: a 32-bit integer, nonzero for true.
    /// </summary>
    internal readonly struct BOOL
    {
        private readonly int value;

        internal BOOL(bool value) => this.value = value ? 1 : 0;

        public static implicit operator bool(BOOL value) => value.value != 0;

        public static implicit operator BOOL(bool value) => new BOOL(value);
    }
}
