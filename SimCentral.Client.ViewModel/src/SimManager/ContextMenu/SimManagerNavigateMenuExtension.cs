/*
 * Adds a Navigate submenu to both the model and the connector context menus. The submenu is
 * rebuilt each time the menu opens. It is hidden for flowsheets; otherwise it lists one entry per
 * graphical occurrence of the selected object when its owner is a flowsheet. Editor and help
 * entries for the object's library source model follow. Each occurrence entry carries a tuple of
 * the matching graphical flowsheet and the occurrence as its command parameter.
 */
namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Interfaces;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.DataServices.DataModel.Abstract;

    /// <summary>
    /// Navigate to model in a different open flowsheet extension.
    /// </summary>
    [Export(typeof(ISimManagerMenuExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimManagerNavigateMenuExtension : ISimManagerMenuExtension
    {
        private readonly Lazy<INavigationService> navigationService;
        private readonly Lazy<IClientDataModel> clientDataModel;

        // Services ////////////////////////////////////////////////////////////////

        private Lazy<ISharedPaneManagerServices> paneManagerService;

        /// <summary>
        /// Implements ISimManagerMenuExtension::ProvideMenuItem
        /// </summary>
        /// <param name="contextMenu">contextMenu is a ContextMenu.</param>
        /// <param name="type">type is a ContextMenuType.</param>
        /// <returns>Returns MenuItem.</returns>
        public IEnumerable<MenuItem> ProvideMenuItem(ContextMenu contextMenu, ContextMenuType type)
        {
            // Connector and Model share one builder; PopulateMenuItem later casts the bound object
            // to IModel in both cases.
            return type switch
            {
                ContextMenuType.Connector or ContextMenuType.Model => new[] { this.GetMenuItemForModel(contextMenu) },
                _ => Array.Empty<MenuItem>(),
            };
        }

        private MenuItem GetMenuItemForModel(ContextMenu contextMenu)
        {
            var menuItem = new MenuItem
            {
                Header = StringResources.Navigate,
            };

            // Subscribing to Opened defers building the entries until the selection is known; the
            // handler stays attached, so every opening rebuilds the list.
            contextMenu.Opened += (_, _) => this.PopulateMenuItem(contextMenu, menuItem);

            return menuItem;
        }

        /// <summary>
        /// Method to populate the menu item with model properties.
        /// </summary>
        /// <param name="contextMenu"> Model context menu.</param>
        /// <param name="item"> menu item.</param>
        public void PopulateMenuItem(ContextMenu contextMenu, MenuItem item)
        {
            // The DataContext must be an ISimulationManagerSelectedItem whose bound object is an
            // IModel, otherwise these casts throw InvalidCastException.
            var model = (IModel)((ISimulationManagerSelectedItem)contextMenu.DataContext).GetBindedObject();

            // Flowsheets get no navigation submenu, so the item is hidden and nothing is rebuilt.
            if (model is IFlowsheet)
            {
                item.Visibility = Visibility.Collapsed;
                return;
            }

            // The same MenuItem is reused across openings, so clearing first keeps entries from
            // piling up.
            item.Items.Clear();

            // When the owner is not a flowsheet, no occurrence entries are added and only the
            // editor and help entries appear.
            var flowsheet = model.Owner as IFlowsheet;

            if (flowsheet != null)
            {
                // Adds one entry per graphical occurrence of the model, in visual order.
                foreach (var reference in model.GraphicalObjects.OrderBy(a => a, GraphicalObjectVisualOrdering.Instance))
                {
                    // The occurrence's owner id is compared with each graphical flowsheet's
                    // ObjectId formatted in invariant culture, so id 42 matches "42" in any
                    // locale; f is null when nothing matches.
                    var f = flowsheet.GetGraphicalFlowsheets().FirstOrDefault(a => a.ObjectId.ToString(CultureInfo.InvariantCulture) == reference.OwnerFlowsheetId);
                    // Underscores are doubled because a single underscore in a WPF header marks an
                    // access key; "Feed_1" becomes "Feed__1" and displays as typed. Without a
                    // match, the owner's name is used as is.
                    var header = f?.Name.Replace("_", "__") ?? model.Owner.Name;

                    // The tuple's flowsheet is null when no graphical flowsheet matched the
                    // occurrence.
                    item.Items.Add(new MenuItem
                    {
                        Header = header,
                        Command = this.NavigateCommand,
                        CommandParameter = (f, (ISimObject)reference),
                    });
                }
            }

            // Set again on each opening because an earlier opening on a flowsheet may have
            // collapsed this item.
            item.Visibility = Visibility.Visible;

            // ShowModelEditor Command for the sim object
            var equationModel = this.clientDataModel.Value.GetSourceModelFromLibrary(model.Resolve());

            // The pane commands can execute only when the source model is non-null with a
            // non-blank PrimaryKey; otherwise the entries are disabled.
            item.Items.Add(new MenuItem
            {
                Header = StringResources.ShowModelEditor,
                Command = new DelegateCommand<IModel>(a => this.paneManagerService.Value.ShowPane("ModelEditor", a), a => a != null && !string.IsNullOrWhiteSpace(a.PrimaryKey)),
                CommandParameter = equationModel,
            });
            // Same CanExecute rule as the editor entry, but it opens the ModelHelp pane.
            item.Items.Add(new MenuItem
            {
                Header = StringResources.ShowModelHelp,
                InputGestureText = StringResources.ShowModelHelpGesture,
                Command = new DelegateCommand<IModel>(a => this.paneManagerService.Value.ShowPane("ModelHelp", a), a => a != null && !string.IsNullOrWhiteSpace(a.PrimaryKey)),
                CommandParameter = equationModel,
            });
        }

        /// <summary>
        /// Gets the delegate command to navigate to a specified flowsheet and navigation object.
        /// </summary>
        public ICommand NavigateCommand { get; }

        // Call back for Navigate command.
        private void Navigate((IGraphicalFlowsheet Flowsheet, ISimObject Item) context)
        {
            // Unpacks the same tuple shape that occurrence entries carry as their CommandParameter
            // and navigates within the item's own simulation.
            this.navigationService.Value.Navigate(context.Item.Sim, context.Flowsheet, context.Item);
        }
    }
}
