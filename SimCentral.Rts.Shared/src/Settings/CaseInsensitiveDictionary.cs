using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Rts.Shared.Settings
{
    [ExcludeFromCodeCoverage]
    [GeneratedCode("Auto-generated code", "0.0.0.0")]
    public class CaseInsensitiveDictionary<TV> : Dictionary<string, TV>
    {
        public CaseInsensitiveDictionary() : base(System.StringComparer.InvariantCultureIgnoreCase) { }
    }
}
