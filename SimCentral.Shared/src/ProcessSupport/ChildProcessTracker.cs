/*
 * Keeps a list of registered processes behind a lock, and a ProcessExit handler kills each one
 * that is still running when this process shuts down normally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimCentral.Shared.ProcessSupport
{
    /// <summary>
    /// Child processes added here are ended when this process exits, so none outlives its parent.
    /// </summary>
    public static class ChildProcessTracker
    {
        private static readonly List<Process> children = new List<Process>();

        /// <summary>
        /// AddProcess is the class's only member, so the first AddProcess call registers the exit
        /// handler.
        /// </summary>
        static ChildProcessTracker()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                lock (children)
                {
                    foreach (Process child in children)
                    {
                        // InvalidOperationException is caught so that one entry that has already
                        // gone does not stop the remaining entries from being killed.
                        try
                        {
                            if (!child.HasExited)
                            {
                                child.Kill();
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            // already gone
                        }
                    }
                }
            };
        }

        public static void AddProcess(Process process)
        {
            lock (children)
            {
                children.Add(process);
            }
        }
    }
}
