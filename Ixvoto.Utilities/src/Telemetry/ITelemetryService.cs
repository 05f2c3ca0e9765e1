namespace Ixvoto.Utilities.Telemetry
{
    /// <summary>
    /// Usage telemetry the host may hand in (imported with AllowDefault: without one nothing is tracked).
    /// </summary>
    public interface ITelemetryService
    {
        /// <summary>Records that a view (a report of the given type) was shown.</summary>
        void TrackView(string viewName);
    }
}
