namespace Ixvoto.Utilities.Telemetry
{
    /// <summary>
    /// Records which views and features the user opens (the client's usage telemetry).
    /// </summary>
    public interface ITelemetryService
    {
        void TrackView(string name);
    }
}
