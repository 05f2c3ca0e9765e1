using System.Diagnostics;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Times an operation: Stop sets the named performance counter to the milliseconds since Start.
    /// </summary>
    public class PerformanceCounterMeasure
    {
        private readonly string counterName;

        private readonly Stopwatch stopwatch = new Stopwatch();

        public PerformanceCounterMeasure(string counterName)
        {
            this.counterName = counterName;
        }

        public void Start() => this.stopwatch.Restart();

        public void Stop()
        {
            this.stopwatch.Stop();
            AppSettingsManager.PerformanceCounters?.SetCounterRawValue(this.counterName, this.stopwatch.ElapsedMilliseconds);
        }
    }
}
