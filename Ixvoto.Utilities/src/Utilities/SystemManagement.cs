/*
 * Reads the processor's maximum clock speed through a WMI query and keeps it in a static field
 * after the first reading.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;

namespace Ixvoto.Utilities.Utilities
{
    public static class SystemManagement
    {
        private static double cpuSpeedGHz = 0d;

        [ExcludeFromCodeCoverage]
        public static double CurrentCPUSpeedGHz()
        {
            // A cached positive value skips the query.
            if (cpuSpeedGHz > 0d)
            {
                return cpuSpeedGHz;
            }

            using (var searcher = new ManagementObjectSearcher("select MaxClockSpeed from Win32_Processor"))
            {
                foreach (ManagementBaseObject queryObj in searcher.Get())
                {
                    // MaxClockSpeed is reported in megahertz, so 3600 becomes 3.6; only the first
                    // returned row is used.
                    cpuSpeedGHz = Convert.ToInt64(queryObj["MaxClockSpeed"]) * 0.001;
                    return cpuSpeedGHz;
                }
            }

            // Reached only when the query returns no rows; the fixed fallback is then cached like
            // a real reading.
            if ( cpuSpeedGHz == 0 )
            {
                cpuSpeedGHz = 888.0;
            }
            return cpuSpeedGHz;
        }
    }
}
