/*
 * Extension methods that fill a ribbon and its application menu from a MEF CompositionContainer.
 * Tabs are fetched by type, sorted by ascending Order and added. Then every named tab pulls the
 * groups exported under its own contract name. Menu items are fetched under the ApplicationMenu
 * contract.
 */
namespace SimCentral.Client.IUIServices.Ribbon
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Infragistics.Windows.Ribbon;

    public static class RibbonExtensionHelper
    {
        public static void PopulateExtensions(this RibbonTabItem tab, System.ComponentModel.Composition.Hosting.CompositionContainer container)
        {
            var tabName = tab.Name;
            // Only null is rejected. An empty name builds the contract TabExtension#, which
            // matches only groups declared with an empty tab id.
            if (tabName == null)
            {
                throw new ArgumentException("tab must have a name", nameof(tab));
            }

            // A tab named Home queries the contract TabExtension#Home, built by
            // GroupExtensionAttribute.GetTabId.
            foreach (var groupExport in container.GetExports<RibbonGroup, IGroupExtensionMetadata>(GroupExtensionAttribute.GetTabId(tabName)).OrderBy(m => m.Metadata.Order))
            {
                tab.RibbonGroups.Add(groupExport.Value);
            }
        }

        public static void PopulateExtensions(this XamRibbon ribbon, System.ComponentModel.Composition.Hosting.CompositionContainer container)
        {
            foreach (var tabExport in container.GetExports<RibbonTabItem, ITabExtensionMetadata>().OrderBy(d => d.Metadata.Order)) 
            {
                var tab = tabExport.Value;

                // If the style is not set and the style is not applied using a binding, set the default style
                if (tab.Style == null && BindingOperations.GetBindingExpression(tab, FrameworkElement.StyleProperty) == null)
                {
                    // A resource reference keyed by the RibbonTabItem type picks up the implicit
                    // tab style and follows later resource changes.
                    tab.SetResourceReference(FrameworkElement.StyleProperty, typeof(RibbonTabItem));
                }

                ribbon.Tabs.Add(tab);
            }

            // This runs after all exported tabs are added, so it also covers tabs already on the
            // ribbon. Unnamed tabs are skipped because the per-tab overload throws on a null name.
            foreach (var tab in ribbon.Tabs.Where(d => !string.IsNullOrEmpty(d.Name)))
            {
                tab.PopulateExtensions(container);
            }
        }

        public static void PopulateExtensions(this ApplicationMenu applicationMenu, System.ComponentModel.Composition.Hosting.CompositionContainer container)
        {
            foreach (var toolExport in container.GetExports<ButtonTool, IApplicationMenuExtensionMetadata>(nameof(ApplicationMenu)).OrderBy(d => d.Metadata.Order))
            {
                applicationMenu.Items.Add(toolExport.Value);
            }
        }
    }
}
