/*
 * Returns a process's main-module file path, or null for a null process.
 */
using System.Diagnostics;

namespace SimCentral.Shared.ProcessSupport
{
    public class ProcessService
    {
        public string GetFullPathForProcess(Process process) => process?.MainModule?.FileName;
    }
}
