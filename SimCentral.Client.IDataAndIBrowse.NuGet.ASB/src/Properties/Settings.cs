using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties
{
    /// <summary>
    /// The settings the channel proxies read; they come from Common.Configuration.ApplicationSettings.
    /// </summary>
    internal sealed class Settings
    {
        public TimeSpan RenewBuffer
        {
            get { return Common.Configuration.ApplicationSettings.RenewBuffer; }
        }
    }
}
