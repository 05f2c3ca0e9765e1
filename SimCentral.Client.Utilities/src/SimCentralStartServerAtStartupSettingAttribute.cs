namespace SimCentral.Client.Utilities
{
    using System;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.DependencyContainer;

    /// <summary>
    /// Marks a part that the client composes only when it starts its own local server
    /// (<see cref="ClientConfigs.StartServerAtStartup"/>): the server starter and the tools that
    /// work on the local server's files.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SimCentralStartServerAtStartupSettingAttribute : SimCentralSetting
    {
        public override bool SettingValue => ClientConfigs.StartServerAtStartup;
    }
}
