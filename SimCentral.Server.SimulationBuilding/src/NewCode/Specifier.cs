namespace NewCode
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This structure holds information about variable specification.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Explicit)]
    public struct Specifier
    {
        /// <summary>
        /// Process specifier.
        /// </summary>
        [FieldOffset(1)]
        public int Process;

        /// <summary>
        /// Ff specifier.
        /// </summary>
        [FieldOffset(1)]
        public int Ff;

        /// <summary>
        /// Process, Ff and Dynamic all sit at offset 1, so they read and write the same four bytes.
        /// Those bytes also overlap the upper three bytes of Value at offset 0, so setting any one
        /// field changes the others.
        /// </summary>
        [FieldOffset(1)]
        public int Dynamic;

        /// <summary>
        /// Access to specifier values of model.
        /// </summary>
        [FieldOffset(0)]
        public int Value;
    }

    /// <summary>
    /// Used for telling some other methods whether to change only Min & max of a type or the whole type.
    /// </summary>
    public enum TypeChangeScope
    {
        /// <summary>
        /// Changes all the members of a Type.
        /// </summary>
        Full,

        /// <summary>
        /// Changes only Min and Max of a Type.
        /// </summary>
        MinMax,
    }
}
