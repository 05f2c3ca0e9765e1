/*
 * Returns the executing assembly's folder, or an empty string when there is none, computing it
 * once per instance.
 */
using System.Composition;
using System.IO;
using System.Reflection;

namespace SimCentral.Rts.Shared.PathDiscovery
{
    [Export]
    [Shared]
    public class LocationService
    {
        private string settingsDirectoryCache = null;

        public string GetSettingsDirectory() =>
            this.settingsDirectoryCache ??= 
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
    }
}
