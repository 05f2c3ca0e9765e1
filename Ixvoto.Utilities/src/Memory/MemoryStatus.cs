using System;
using System.Text;

using Ixvoto.Utilities.Special;

namespace Ixvoto.Utilities.Memory
{
    /// <summary>
    /// <para>
    /// Methods used to report on memory issues. 
    /// </para>
    /// <para>
    /// <code source="Production.Utilities/Specs/Memory/MemoryStatusSpecs.cs">
    /// </code>
    /// Output Report:<code>
    /// <.....snipped.....>
    ///   Private Bytes                      : 594,296,832, Peak 594,698,240
    ///   Private Pool Bytes (Paged,Nonpaged): 12,979,128, 1,184,360, Peak 13,049,912, 1,193,800
    ///   Virtual Bytes (<Peak)                  : 725,811,200          <UInt32.Max 4,294,836,224) (Peak  725,811,200)
    ///   Working Set (<Peak)                    :   6,889,472 (<UInt32.Max 4,294,836,224) (Peak    9,732,096)
    ///   AppPrivateBytes (<Peak)                : 591,765,504 (<UInt32.Max 4,294,836,224) (Peak  591,764,992)
    ///   Commit Size (<Peak)                    : 608,552,960 (<UInt32.Max 4,294,836,224) (Peak  612,470,784)
    /// 
    ///   Global Memory: 
    ///   Avail Physical                         :   2,100,518,912 (<Install 8,507,789,312)
    ///   Avail Virtual                          :   2,338,852,239 (<Install 2,338,852,352)
    ///   Memory Load                            : 73%
    /// </code>
    /// 
    /// Reference:
    /// <a href="https://msdn.microsoft.com/en-us/library/aa965225.aspx">Windows Data Types</a>
    /// <a href="https://msdn.microsoft.com/en-us/library/windows/desktop/aa366778(v=vs.85).aspx">Memory Limits for Windows and Windows Server Releases</a>
    /// </para>
    /// </summary>
    public static class MemoryStatus
    {
        /// <summary>
        /// Shared formats, all using thousands separators with no decimals: N0 gives 594,296,832
        /// for 594296832.
        /// </summary>
        private const string PeekFormat = "  {0}: {1:N0} (<{2:N0})";
        /// <summary>
        /// "  label: value" for a single figure.
        /// </summary>
        private const string FormatSingle = "  {0}: {1:N0}";
        /// <summary>
        /// Two figures separated by a comma, used for the paged and nonpaged pool pair.
        /// </summary>
        private const string FormatPair = "  {0}: {1:N0}, {2:N0}";
        /// <summary>
        /// Two value and peak pairs on one line, each peak shown after "&lt;".
        /// </summary>
        private const string FormatPeakPair = "  {0}: {1:N0} (<{2:N0}), {3:N0} (<{4:N0})";

        /// <summary>
        /// Appends a full report to the given builder or a new one and returns it, so callers can
        /// chain reports.
        /// </summary>
        public static StringBuilder Report(bool forceFullCollection = false, StringBuilder sb = null)
        {
            // Collecting first makes the managed figures reflect live objects only; the flag is
            // passed on so the .NET total also forces a collection.
            if (forceFullCollection) GarbageCollectionSupport.Collect();

            if (sb == null) sb = new StringBuilder();

            sb.AppendLine("<Memory Status>");
            sb.AppendLine("ProcessMemory System.Diagnostics:");
            ProcessMemory.Dump(forceFullCollection, sb);

            sb.AppendLine("ProcessMemory Native:");
            var pmi = new ProcessMemoryInfo();
            // Each native section is written only when its query succeeds; on failure only its
            // heading appears.
            if (pmi.GetProcessMemoryInfo())
                pmi.Dump(sb);

            var gms = new GlobalMemoryStatus();
            sb.AppendLine("Global Memory:");
            if (gms.GetGlobalMemoryStatus())
                gms.Dump(sb);

            sb.AppendLine("</Memory Status>");

            return sb;
        }

        /// <summary>
        /// Values are formatted by StringUtilities.FormatWith, which receives the label and value
        /// in order.
        /// </summary>
        internal static string FormatMemory(string label, long value)
        {
            return StringUtilities.FormatWith(FormatSingle, label, value);
        }

        /// <summary>
        /// Output a pair of values
        /// </summary>
        /// <param name="label">The label</param>
        /// <param name="value">The value</param>
        /// <param name="peak">The peak</param>
        /// <returns>A formatted string containing the value and the peak</returns>
        internal static string FormatMemoryPair(string label, long value, long peak)
        {
            return StringUtilities.FormatWith(FormatPair, label, value, peak);
        }

        /// <summary>
        /// Output a memory pair of values
        /// </summary>
        /// <param name="label">The label</param>
        /// <param name="value">The value</param>
        /// <param name="peak">The peak</param>
        /// <returns></returns>
        internal static string FormatMemoryPair(string label, ulong value, ulong peak)
        {
            return StringUtilities.FormatWith(FormatPair, label, value, peak);
        }

        internal static string FormatPeekMemory(string label, long value, long peak)
        {
            return StringUtilities.FormatWith(PeekFormat, label, value, peak);
        }

        /// <summary>
        /// Unsigned overload for native counters that exceed the range of long.
        /// </summary>
        internal static string FormatPeekMemory(string label, ulong value, ulong peak)
        {
            return StringUtilities.FormatWith(PeekFormat, label, value, peak);
        }

        internal static string FormatPeekMemoryPair(string label, ulong value1, ulong peak1, ulong value2,
            ulong peak2)
        {
            return StringUtilities.FormatWith(FormatPeakPair, label, value1, peak1, value2, peak2);
        }
    }
}
