/*
 * Reads this process's memory counters and the machine's memory status through Windows calls and
 * appends them to a StringBuilder as lines. Each class fills a private struct in its Get method
 * and formats that same struct in Dump, so Get must run first. Before any Get, Dump formats zeros.
 * A Get that hits a missing DLL or entry point also leaves every figure at zero, because the
 * struct was reset just before the call.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixvoto.Utilities.Memory
{
    /// <summary>
    /// Memory figures of this process from Windows (psapi GetProcessMemoryInfo). Where the call
    /// is not available, GetProcessMemoryInfo returns false.
    /// </summary>
    public sealed class ProcessMemoryInfo
    {
        /// <summary>
        /// Set by GetProcessMemoryInfo and read by Dump.
        /// </summary>
        private ProcessMemoryCounters counters;

        public bool GetProcessMemoryInfo()
        {
            // The struct is reset so figures from an earlier call don't remain, and cb gets the
            // marshalled struct size, which is also passed as the native size argument.
            counters = new ProcessMemoryCounters { cb = (uint)Marshal.SizeOf(typeof(ProcessMemoryCounters)) };
            try
            {
                using (var proc = Process.GetCurrentProcess())
                {
                    // The Process object is disposed once the call returns, and the native result
                    // tells whether the counters were filled.
                    return NativeGetProcessMemoryInfo(proc.Handle, out counters, counters.cb);
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // Only a missing DLL or entry point becomes false, and any other exception reaches
                // the caller.
                return false;
            }
        }

        public void Dump(StringBuilder sb)
        {
            // The pointer-sized fields are widened to ulong, and the current value is passed
            // before the peak.
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Working Set (<Peak)", (ulong)counters.WorkingSetSize, (ulong)counters.PeakWorkingSetSize));
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Commit Size (<Peak)", (ulong)counters.PagefileUsage, (ulong)counters.PeakPagefileUsage));
        }

        [DllImport("psapi.dll", EntryPoint = "GetProcessMemoryInfo", SetLastError = true)]
        private static extern bool NativeGetProcessMemoryInfo(IntPtr process, out ProcessMemoryCounters counters, uint size);

        /// <summary>
        /// The field order and types must match the native layout, and UIntPtr makes the size
        /// fields pointer-sized in both 32-bit and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ProcessMemoryCounters
        {
            public uint cb;
            public uint PageFaultCount;
            public UIntPtr PeakWorkingSetSize;
            public UIntPtr WorkingSetSize;
            public UIntPtr QuotaPeakPagedPoolUsage;
            public UIntPtr QuotaPagedPoolUsage;
            public UIntPtr QuotaPeakNonPagedPoolUsage;
            public UIntPtr QuotaNonPagedPoolUsage;
            public UIntPtr PagefileUsage;
            public UIntPtr PeakPagefileUsage;
        }
    }

    /// <summary>
    /// Machine-wide memory figures from Windows (kernel32 GlobalMemoryStatusEx). Where the call is
    /// not available, GetGlobalMemoryStatus returns false.
    /// </summary>
    public sealed class GlobalMemoryStatus
    {
        private MemoryStatusEx status;

        public bool GetGlobalMemoryStatus()
        {
            // GlobalMemoryStatusEx requires dwLength to hold the struct size before the call, and
            // every other field starts at zero.
            status = new MemoryStatusEx { dwLength = (uint)Marshal.SizeOf(typeof(MemoryStatusEx)) };
            try
            {
                return GlobalMemoryStatusEx(ref status);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return false;
            }
        }

        public void Dump(StringBuilder sb)
        {
            // For physical and then virtual memory, the available amount is passed first and the
            // total second.
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Avail Physical", status.ullAvailPhys, status.ullTotalPhys));
            sb.AppendLine(MemoryStatus.FormatPeekMemory("Avail Virtual", status.ullAvailVirtual, status.ullTotalVirtual));
            // dwMemoryLoad is the percentage of physical memory in use as Windows reports it (0 to
            // 100), appended unchanged.
            sb.AppendLine("  Memory Load: " + status.dwMemoryLoad + "%");
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);

        /// <summary>
        /// Windows writes into this sequential layout in this field order, and
        /// ullAvailExtendedVirtual is filled but not printed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }
    }
}
