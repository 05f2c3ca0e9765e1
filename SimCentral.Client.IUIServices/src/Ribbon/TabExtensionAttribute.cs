/*
 * A MEF export attribute that registers a class as a RibbonTabItem under the contract derived from
 * the type. RibbonExtensionHelper fetches these without a contract name and sorts them by Order.
 */
namespace SimCentral.Client.IUIServices.Ribbon
{
    using System;
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;

    /// <summary> 
    /// Used to declare ribbon tabs
    /// </summary> 
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class TabExtensionAttribute : ExportAttribute, ITabExtensionMetadata
    {
        public int Order { get; private set; }

        /// <summary>
        /// Tabs with lower Order values are added to the ribbon first.
        /// </summary>
        public TabExtensionAttribute(int order)
            : base(typeof(RibbonTabItem))
        {
            this.Order = order;
        }        
    }
}
