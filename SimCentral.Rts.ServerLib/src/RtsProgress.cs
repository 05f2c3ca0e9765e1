using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    ///   During the run our progress (maybe) stored in here
    /// </summary>
    [ExcludeFromCodeCoverage]
    [GeneratedCode("Auto-generated code", "0.0.0.0")]
    public record RtsProgress
    {
        public DateTime? Timestamp { get; set; }
        public DateTime? LastRunTimestamp { get; set; }
    }
}
