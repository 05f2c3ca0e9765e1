namespace SimCentral.Client.Utilities
{
    using System;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.DependencyContainer;

    /// <summary>
    /// Marks a part that the client composes only while optimization is switched on
    /// (<see cref="ClientConfigs.Optimization"/>): the optimization set ribbon groups.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SimCentralOptimizationSettingAttribute : SimCentralSetting
    {
        public override bool SettingValue => ClientConfigs.Optimization;
    }
}
