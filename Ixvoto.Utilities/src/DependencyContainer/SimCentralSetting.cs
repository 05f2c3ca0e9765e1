namespace Ixvoto.Utilities.DependencyContainer
{
    #region using System, ...

    using System;
    using System.ComponentModel.Composition;

    #endregion

    /// <summary>
    /// Used to describe a part that depends on a setting value
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public abstract class SimCentralSetting : ExportAttribute
    {
        protected SimCentralSetting()
            : base("SimCentralSetting")
        {
        }

        public abstract bool SettingValue { get; }
    }
}
