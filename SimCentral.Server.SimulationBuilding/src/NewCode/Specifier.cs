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
        [FieldOffset(4)]
        public int Process;

        /// <summary>
        /// Ff specifier.
        /// </summary>
        [FieldOffset(8)]
        public int Ff;

        /// <summary>
        /// Dynamic specifier.
        /// </summary>
        [FieldOffset(12)]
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
