/*
 * Appends memory figures for the current process to a StringBuilder, one formatted line per
 * System.Diagnostics process counter, followed by the managed heap size. MemoryStatus.Report calls
 * it as the first section of its report.
 */
using System;
using System.Diagnostics;
using System.Text;
using static Ixvoto.Utilities.StringUtilities;

namespace Ixvoto.Utilities.Memory
{
    /// <summary>
    /// Process Memory related measures
    /// </summary>
    public readonly struct ProcessMemory
    {
        /// <summary>
        /// Log the memory statistics of the current process.
        /// For more information please refer to:
        /// http://www.codeproject.com/Articles/15671/C-NET-Get-additional-Process-Information
        /// </summary>
        public static StringBuilder Dump(bool forceFullCollection = false, StringBuilder sb = null)
        {
            // A new builder is created when none is passed; either way the builder is returned so
            // callers can keep appending.
            if (sb == null) sb = new StringBuilder();

            var proc = Process.GetCurrentProcess();
            sb.AppendLine(MemoryStatus.FormatMemory("Private Bytes", proc.PrivateMemorySize64));
            sb.AppendLine(MemoryStatus.FormatMemoryPair("Pool Bytes Paged, Nonpaged", proc.PagedSystemMemorySize64,
                proc.NonpagedSystemMemorySize64));
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Commit Size (<Peak)", proc.PagedMemorySize64,
                proc.PeakPagedMemorySize64));
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Working set (<Peak)", proc.WorkingSet64,
                proc.PeakWorkingSet64));
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Virtual Bytes (<Peak)", proc.VirtualMemorySize64,
                proc.PeakVirtualMemorySize64));
            // Disposed only after every counter has been read, releasing the process handle.
            proc.Dispose();

            // When forceFullCollection is true, GetTotalMemory waits for a collection before it
            // measures.
            sb.AppendLine(MemoryStatus.FormatMemory(".NET Total Memory", GC.GetTotalMemory(forceFullCollection)));

            return sb;
        }
    }
}
