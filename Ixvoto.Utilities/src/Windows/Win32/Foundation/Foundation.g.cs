namespace Windows.Win32.Foundation
{
    /// <summary>
    /// Wraps a <see cref="global::System.IntPtr" />
    /// </summary>
    /// <remarks>
    /// <para>
    /// <see cref="HANDLE" /> is used extensively in the Windows API. It is the most basic of
    /// all handle types, in that all other handle types are derived from it. <see cref="HANDLE" />
    /// can be used to refer to any object handle, although doing this obscures the nature
    /// of the handle and can make code more confusing. It can also lead to APIs lacking
    /// <see href="https://en.wikipedia.org/wiki/Type_safety">type safety </see> if an API
    /// can accept a variety of handle types, because the compiler cannot enforce the
    /// coding rule that you must only provide the correct type of handle to an API.
    /// <see cref="HANDLE" /> is used when the exact type of handle is either not known
    /// or is undefined.
    /// </para>
    /// <para>
    /// Because <see cref="HANDLE" /> represents a wrapper for an operating system's handle
    /// (an integer), it is guaranteed that <c>sizeof(HANDLE) == sizeof(void*)</c>. As
    /// such, this is a type which is safe to send over a p/invoke boundary and as such
    /// can be used in structure fields and the like without concern (which is not the
    /// case for <see cref="global::System.IntPtr" /> which is not guaranteed to be pointer
    /// sized).
    /// </para>
    /// </remarks>
    [global::System.Diagnostics.DebuggerDisplay("{Value}")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly struct HANDLE : global::System.IEquatable<global::Windows.Win32.Foundation.HANDLE>
    {
        internal readonly unsafe void* Value;

        /// <summary>
        /// Initializes a new instance of the <see cref="HANDLE"/> struct.
        /// </summary>
        /// <param name="value">The value to wrap.</param>
        internal unsafe HANDLE(void* value) => this.Value = value;

        /// <summary>
        /// Initializes a new instance of the <see cref="HANDLE"/> struct.
        /// </summary>
        /// <param name="value">The value to wrap.</param>
        internal unsafe HANDLE(nint value)
            : this((void*)value)
        {
        }

        /// <summary>
        /// Gets an empty <see cref="HANDLE" /> struct.
        /// </summary>
        internal static global::Windows.Win32.Foundation.HANDLE Null => default;

        /// <summary>
        /// Gets a value indicating whether this instance is equivalent to the Null property.
        /// </summary>
        internal unsafe bool IsNull => (nuint)(nint)this.Value == 0u;

        /// <summary>Returns the value of the specified handle.</summary>
        /// <param name="value">The handle to be evaluated.</param>
        /// <returns>The value of the specified handle.</returns>
        public static unsafe implicit operator void*(global::Windows.Win32.Foundation.HANDLE value) => value.Value;

        /// <summary>Explicitly converts a value to a handle.</summary>
        /// <param name="value">The value to be converted.</param>
        /// <returns>A <see cref="HANDLE" /> with the value of the provided object.</returns>
        public static unsafe explicit operator global::Windows.Win32.Foundation.HANDLE(void* value) => new global::Windows.Win32.Foundation.HANDLE(value);

        /// <summary>Determines whether two instances of this handle are equal.</summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><see langword="true" /> if the two have the same value; otherwise, <see langword="false" />.</returns>
        public static unsafe bool operator ==(global::Windows.Win32.Foundation.HANDLE left, global::Windows.Win32.Foundation.HANDLE right) => (nint)left.Value == (nint)right.Value;

        /// <summary>Determines whether two instances of this handle are not equal.</summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><see langword="true" /> if the two are not equal; otherwise, <see langword="false" />.</returns>
        public static bool operator !=(global::Windows.Win32.Foundation.HANDLE left, global::Windows.Win32.Foundation.HANDLE right) => !(left == right);

        /// <summary>Determines whether two instances of this handle are equal.</summary>
        /// <param name="other">The other instance.</param>
        /// <returns><see langword="true" /> if the two have the same value; otherwise, <see langword="false" />.</returns>
        public unsafe bool Equals(global::Windows.Win32.Foundation.HANDLE other) => (nint)this.Value == (nint)other.Value;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is global::Windows.Win32.Foundation.HANDLE other && this.Equals(other);

        /// <inheritdoc/>
        public override unsafe int GetHashCode() => (int)this.Value;

        /// <inheritdoc/>
        /// <remarks>
        /// The string will be of the form "0x0000F00D" where "0000F00D" is the zero-padded hex
        /// representation of the handle value.
        /// </remarks>
        public override unsafe string ToString() => $"0x{((nuint)this.Value):x}";
        /// <summary>
        /// Returns the value of the specified handle.
        /// </summary>
        /// <param name="value">The handle to be evaluated.</param>
        /// <returns>
        /// If the <see cref="HANDLE.Value" /> is <c> <see langword="null" /> </c>,
        /// then the method returns <see cref="global::System.IntPtr.Zero" />; otherwise,
        /// it returns the native value of that pointer.
        /// </returns>
        public static unsafe implicit operator nint(global::Windows.Win32.Foundation.HANDLE value) => new global::System.IntPtr(value.Value);

        /// <summary>
        /// Creates a new <see cref="HANDLE" /> instance which wraps the same value as
        /// the given <see cref="global::System.IntPtr" />.
        /// </summary>
        /// <param name="value">The handle to be converted.</param>
        /// <returns>
        /// If <paramref name="value" /> is <see cref="global::System.IntPtr.Zero" />, the
        /// returned instance will have its <see cref="HANDLE.Value" /> set to <c> <see langword="null" /> </c>.
        /// For any other value, the returned instance will have a pointer to that value.
        /// </returns>
        public static unsafe explicit operator global::Windows.Win32.Foundation.HANDLE(global::System.IntPtr value) => new global::Windows.Win32.Foundation.HANDLE(value.ToPointer());

        /// <summary>Explicitly converts a value to a handle.</summary>
        /// <param name="value">A <see cref="global::System.UIntPtr" /> instance.</param>
        /// <returns>
        /// If the <see cref="HANDLE.Value" /> is <c> <see langword="null" /> </c>,
        /// then the method returns a <see cref="HANDLE" /> wrapping <c> <see langword="null" /> </c>; otherwise,
        /// it returns a pointer to that value.
        /// </returns>
        public static unsafe explicit operator global::Windows.Win32.Foundation.HANDLE(global::System.UIntPtr value) => new global::Windows.Win32.Foundation.HANDLE(value.ToPointer());
    }
}
