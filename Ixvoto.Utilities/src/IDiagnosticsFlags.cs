using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Checks a single named diagnostics flag.
    /// </summary>
    public interface IDiagnosticsFlags
    {
        /// <summary>
        /// Determines whether the specified diagnostics flag is on.
        /// </summary>
        /// <param name="diagnosticsFlag">The diagnosticsFlag.</param>
        /// <returns>
        ///   <c>true</c> if the specified diagnostics flag is on; otherwise, <c>false</c>.
        /// </returns>
        Boolean IsDiagnosticsFlagsOn(String diagnosticsFlag);
    }
}
