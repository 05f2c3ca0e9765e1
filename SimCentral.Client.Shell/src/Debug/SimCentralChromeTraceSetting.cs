using System;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// Setting to check if environment variable is on
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SimCentralChromeTraceSettingAttribute : SimCentralSetting
    {
        /// <summary>
        /// Gets the flag value in Client Session
        /// </summary>
        public override bool SettingValue => Ixvoto.Utilities.Logging.LogUtilities.IsChromeTraceFlagsOn;
    }

    /// <summary>
    /// Setting to check if environment variable is off
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SimCentralChromeTraceSettingDisabled : SimCentralSetting
    {
        /// <summary>
        /// Gets the flag value in Client Session
        /// </summary>
        public override bool SettingValue => !Ixvoto.Utilities.Logging.LogUtilities.IsChromeTraceFlagsOn;
    }
}
