using System;
using System.Linq;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.View.Syncfusion
{
    /// <summary>
    /// Start-up diagnostics of the Syncfusion controls the client uses.
    /// </summary>
    public static class SyncfusionUtilities
    {
        /// <summary>
        /// Logs the name, version and location of each Syncfusion assembly loaded in this process.
        /// </summary>
        public static void LogSyncfusionAssemblyInformation()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                         .Where(a => a.GetName().Name.StartsWith("Syncfusion", StringComparison.OrdinalIgnoreCase)))
            {
                LogUtilities.LogInfo("Syncfusion assembly {0} {1} ({2})", assembly.GetName().Name, assembly.GetName().Version, assembly.IsDynamic ? string.Empty : assembly.Location);
            }
        }
    }
}
