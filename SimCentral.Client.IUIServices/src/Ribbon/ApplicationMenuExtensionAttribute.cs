/*
 * A MEF export attribute that registers a class as a ButtonTool under the ApplicationMenu contract
 * name. Its Order sorts it among the other menu items.
 */
using System;
using System.ComponentModel.Composition;
using Infragistics.Windows.Ribbon;

namespace SimCentral.Client.IUIServices.Ribbon
{
    /// <summary> 
    /// Used to declare application menu items
    /// </summary> 
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class ApplicationMenuExtensionAttribute : ExportAttribute, ITabExtensionMetadata
    {
        public int Order { get; private set; }

        /// <summary>
        /// The contract name is nameof(ApplicationMenu), the same string RibbonExtensionHelper
        /// queries for menu items.
        /// </summary>
        public ApplicationMenuExtensionAttribute(int order)
            : base(nameof(ApplicationMenu), typeof(ButtonTool))
        {
            this.Order = order;
        }
    }
}
