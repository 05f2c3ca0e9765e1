using System.Composition;

namespace SimCentral.Rts.Shared.Container
{
    /// <summary>
    /// What the program sets up before the shared parts read their settings: its name, the
    /// instance (server or script host) it runs as, and the settings files given on its command line.
    /// </summary>
    [Export]
    [Shared]
    public class ContainerSettings
    {
        public string AppName { get; set; }

        public string InstanceQualifier { get; set; }

        public string RtsSettingsFilePath { get; set; }

        public string InternalSettingsFilePath { get; set; }

        public bool ReloadRtsSettings { get; set; }
    }
}
