namespace Ixvoto.Utilities.Telemetry
{
    public interface ITelemetryService
    {
    }
}
