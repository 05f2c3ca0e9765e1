using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Special;

namespace Ixvoto.Utilities.Profiling
{
    /// <summary>
    /// Memory watch that can be surrounded in using statements to automatically measure the memory
    /// as well as log it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class AutoMemoryWatch : IDisposable
    {
        /// <summary>
        /// When false, the watch was built with calculateDelta set, so Dispose reports the change
        /// since construction instead of the total.
        /// </summary>
        private readonly bool _calculateTotal;
        private readonly string _label;
        private readonly long _startMemory = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="label">Label text</param>
        /// <param name="calculateDelta">if true, the memory delta will be calculated. If false, only the total memory will be calculated.</param>
        public AutoMemoryWatch(string label, bool calculateDelta)
        {
            _label = label;
            _calculateTotal = !calculateDelta;

            // Collecting first keeps garbage from earlier work out of the starting figure; the
            // start is read only in delta mode and stays 0 otherwise.
            GarbageCollectionSupport.Collect();
            if (calculateDelta) _startMemory = GC.GetTotalMemory(forceFullCollection: false);
        }

        public void Dispose()
        {
            // Collecting again before the end reading means a delta counts live objects only, not
            // garbage made inside the block.
            GarbageCollectionSupport.Collect();
            var endMemory = GC.GetTotalMemory(forceFullCollection: false);
            var memory = endMemory;
            var label = "Total memory (in MB) ";
            if (!_calculateTotal)
            {
                memory = endMemory - _startMemory;
                label = "Delta memory (in MB) ";
            }

            // Bytes to megabytes by two divisions by 1024, for example 3,145,728 bytes gives
            // 3.000000; a delta can be negative if memory was freed.
            var memoryInMb = memory / 1024.0 / 1024.0;
            LogUtilities.CurrentLogger.WriteLine(new LogMeta(new[] { "MemoryMeasurement", "DiagForReporting" }), FormatEndMeasurement(DateTime.Now, Environment.CurrentManagedThreadId, label + _label,
                memoryInMb));
        }

        private static string FormatEndMeasurement(DateTime dt, int tid, string label, double memoryInMb)
        {
            // Invariant culture keeps the decimal point and time format fixed whatever the user's
            // locale.
            return string.Format(CultureInfo.InvariantCulture,
                ">>Measure({0:HH:mm:ss.ffff})(tid:{1}): [End]{2} took {3:0.000000} MBs.", dt, tid, label, memoryInMb);
        }

        /// <summary>
        /// Constructs a new AutoMemoryWatch and takes over current memory measure as a consequence.
        /// Basic functionality of the memory measure can be found at the constructor's DocComments.
        /// This function is a synonym of constructor and it might improve readability.
        ///
        /// Do not Dispose the object after the block expression of 'using'.
        /// <code source="Production.Utilities/Profiling/TimeMeasureTests.cs" region="Memory#1"/>
        /// </summary>
        /// <param name="description">short unit description of the block</param>
        /// <param name="calculateDelta">set true if you want calculate memory delta</param>
        /// <returns></returns>
        public static AutoMemoryWatch Block(string description, bool calculateDelta = false)
        {
            return new AutoMemoryWatch(description, calculateDelta);
        }
    }
}
