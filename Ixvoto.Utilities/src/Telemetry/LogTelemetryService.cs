namespace Ixvoto.Utilities.Telemetry
{
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.Logging;

    /// <summary>
    /// The telemetry the client composes: each view or feature the user opens is written to the
    /// log.
    /// </summary>
    [Export(typeof(ITelemetryService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogTelemetryService : ITelemetryService
    {
        public void TrackView(string name)
        {
            LogUtilities.LogInfo("Telemetry: view {0}", name);
        }
    }
}
