using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Counters are addressed by name. Increments and decrements come in matched pairs and are
    /// expected to balance.
    /// </summary>
    public interface IZaldeLinPerformanceCounters : IZaldeLinPerfCounterSettings
    {
        /// <summary>
        /// Increments the specified counter name.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        void IncrementCounter(String counterName);

        /// <summary>
        /// Decrements the specified counter name.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        void DecrementCounter(String counterName);

        /// <summary>
        /// Increments the counter by.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        /// <param name="count">The count.</param>
        void IncrementCounterBy(String counterName, long count);

        /// <summary>
        /// Decrements the counter at finalize.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        /// <param name="count">The count.</param>
        void DecrementCounterOnFinalize(String counterName, Int64 count);

        /// <summary>
        /// Decrements the counter by.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        /// <param name="count">The count.</param>
        void DecrementCounterBy(String counterName, Int64 count);

        /// <summary>
        /// Sets the counter raw value and returns the current value for this counter.
        /// </summary>
        /// <param name="counterName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        Int64 SetCounterRawValue(String counterName, Int64 value);

        /// <summary>
        /// Removes the counter category.
        /// </summary>
        /// <param name="categoryName">Name of the category.</param>
        void RemoveCounterCategory(String categoryName);

        /// <summary>
        /// Removes all counter instance.
        /// </summary>
        void RemoveAllCounterInstance();
    }
}
