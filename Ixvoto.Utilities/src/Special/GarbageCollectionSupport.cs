/*
 * Forces a full blocking, compacting collection of every generation with a one-time large object
 * heap compaction, then runs pending finalizers and collects again to reclaim what they released.
 */
using JetBrains.Annotations;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;

namespace Ixvoto.Utilities.Special
{
    public static class GarbageCollectionSupport
    {
        public static void Collect()
        {
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true, true);
            GC.WaitForPendingFinalizers();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true, true);
        }
    }
}
