/*
 * Defines compiler-recognized attributes locally: an embedded marker attribute, and
 * NullableAttribute, which records nullability for type positions as a byte array.
 */
namespace Microsoft.CodeAnalysis
{
internal sealed class EmbeddedAttribute : global::System.Attribute
{
}

}

namespace System.Runtime.CompilerServices
{


    [
        AttributeUsage(
            AttributeTargets.Class |
            AttributeTargets.Property |
            AttributeTargets.Field |
            AttributeTargets.Event |
            AttributeTargets.Parameter |
            AttributeTargets.ReturnValue |
            AttributeTargets.GenericParameter,
            AllowMultiple = false,
            Inherited = false
        )
    ]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// The single-byte form wraps its value in a one-element array, applying one state to the
        /// whole type.
        /// </summary>
        public NullableAttribute(byte e) =>
            NullableFlags = [e];

        public NullableAttribute(byte[] e) =>
            this.NullableFlags = e;
    }
}
