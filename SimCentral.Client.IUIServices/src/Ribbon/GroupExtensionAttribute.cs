namespace SimCentral.Client.IUIServices.Ribbon
{
    using System;
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;

    /// <summary> 
    /// Used to declare ribbon groups
    /// </summary> 
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class GroupExtensionAttribute : ExportAttribute, IGroupExtensionMetadata
    {
        public int Order { get; private set; }

        /// <summary>
        /// The contract name is built from the tab name, so a group only appears on a tab whose
        /// Name matches ribbonTabDescriptorId exactly.
        /// </summary>
        public GroupExtensionAttribute(string ribbonTabDescriptorId, int priority)
            : base(GetTabId(ribbonTabDescriptorId), typeof(RibbonGroup))
        {
            this.Order = priority;
        }

        /// <summary>
        /// For example, tabName "Home" gives "TabExtension#Home". RibbonExtensionHelper uses the
        /// same method to look groups up, so both sides must keep calling it.
        /// </summary>
        public static string GetTabId(string tabName)
        {
            return $"TabExtension#{tabName}";
        }
    }
}
