/*
 * Two shared, exported menu extensions each pass a header and pane name to a base class. On the
 * SimManager context menu, the base class offers one item that shows that pane. The pane manager
 * service is held lazily and resolved only when the item is first run.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.SimManager.ContextMenu;
using System.ComponentModel.Composition;
using System.Windows;
using SimCentral.Client.IUIServices.UILayout;
using Ixvoto.Utilities.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.Search
{
    /// <summary>
    /// Adds a "Search" item that shows the "SearchResult" pane.
    /// </summary>
    [Export(typeof(ISimManagerMenuExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentralFeature("Search")]
    public class SimManagerSearchMenuExtension : SimManagerShowPaneBaseMenuExtension
    {
        [ImportingConstructor]
        public SimManagerSearchMenuExtension(IServiceProvider serviceProvider) : base(serviceProvider, "Search", "SearchResult")
        {
        }
    }

    /// <summary>
    /// Adds a "Specification Set" item that shows the "SpecificationSet" pane.
    /// </summary>
    [Export(typeof(ISimManagerMenuExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentralFeature("SpecificationSet")]
    public class SimManagerSpecificationMenuExtension : SimManagerShowPaneBaseMenuExtension
    {
        [ImportingConstructor]
        public SimManagerSpecificationMenuExtension(IServiceProvider serviceProvider) : base(serviceProvider, "Specification Set", "SpecificationSet")
        {
        }
    }

    public partial class SimManagerShowPaneBaseMenuExtension : ISimManagerMenuExtension
    {
        private readonly string header;
        private readonly string pane;
        private readonly Lazy<ISharedPaneManagerServices> paneManagerService;

        /// <summary>
        /// Returns one item for the SimManager menu type and an empty array for any other type.
        /// </summary>
        public IEnumerable<MenuItem> ProvideMenuItem(ContextMenu contextMenu, ContextMenuType type)
        {
            if (type == ContextMenuType.SimManager)
            {
                MenuItem menuItem = new MenuItem
                {
                    Header = this.header,
                    Command = new DelegateCommand(() => ShowSearch(),
                                              () => true)
                };

                // On each opening, the parameter becomes the selected item's bound object if it is
                // an IFlowsheet, else null. ShowSearch takes no parameter, so the command does not
                // read it. Each call adds another Opened handler.
                contextMenu.Opened += (_, _) => {  menuItem.CommandParameter = ((ISimulationManagerSelectedItem)contextMenu.DataContext)!.GetBindedObject() as IFlowsheet; };

                return new[] { menuItem };
            }
            return Array.Empty<MenuItem>();
        }

        private void ShowSearch()
        {
            // The first call creates the lazily held pane manager service; later calls reuse it.
            this.paneManagerService.Value.ShowPane(this.pane);
        }
    }
}
