using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Polyfill causing any use of this attribute in Microsoft.* code to be pulled into the current assembly as an internal. This is required because .Net 4.6.1 does not have this attribute class
    /// See: https://github.com/dotnet/roslyn/issues/9267
    /// See: https://github.com/dotnet/roslyn/blob/master/src/Compilers/Test/Utilities/Portable/Roslyn.Test.Utilities.netstandard.cs#L265
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Polyfill causing any use of this attribute in Microsoft.* code to be pulled into the current assembly as an internal. This is required because .Net 4.6.1 does not have this attribute class
    /// See: https://github.com/dotnet/roslyn/issues/9267
    /// See: https://github.com/dotnet/roslyn/blob/master/src/Compilers/Test/Utilities/Portable/Roslyn.Test.Utilities.netstandard.cs#L265
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// The version number of the ref safety rules is stored in Version. AttributeUsage
        /// restricts the attribute to modules and allows it once per module. Being internal, it
        /// does not clash with the same type defined in other assemblies.
        /// </summary>
        public RefSafetyRulesAttribute(int version)
        {
            // see: https://github.com/dotnet/roslyn/blob/master/docs/features/low-level-struct-improvements.md for details
            Version = version;
        }
    }
}
