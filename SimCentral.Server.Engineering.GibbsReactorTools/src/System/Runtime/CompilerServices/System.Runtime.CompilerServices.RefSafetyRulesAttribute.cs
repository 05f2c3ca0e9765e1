using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates which version of C# ref safety rules were used when compiling a module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Ref-safety rules version for the module, as set by the constructor.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
