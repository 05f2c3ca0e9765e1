namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.ViewModel.Parameters;
    using SimCentral.Client.DataServices.DataModel;

    /// <summary>
    /// SimManagerAddSubmodelMenuExtension class.
    /// </summary>
    [Export(typeof(ISimManagerMenuExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimManagerAddSubmodelMenuExtension : ISimManagerMenuExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerAddSubmodelMenuExtension" /> class.
        /// </summary>
        [ImportingConstructor]
        public SimManagerAddSubmodelMenuExtension()
        {
            // The command parameter is the chosen model type name; the collection below is shared
            // by every opening of the menu and is refilled in place.
            this.AddExtensionSubModelCommand = new DelegateCommand<string>(this.AddExtensionSubModel);
            this.ModelTypesToChooseFromForExtension = new ObservableCollection<MenuItemViewModel>();
        }

        /// <summary>
        /// Gets the AddExtensionSubModelCommand.
        /// </summary>
        internal ICommand AddExtensionSubModelCommand { get; }

        /// <summary>
        /// Gets the ModelTypesToChooseFromForExtension.
        /// </summary>
        internal ObservableCollection<MenuItemViewModel> ModelTypesToChooseFromForExtension { get; }

        /// <summary>
        /// Gets or sets the DomainModel.
        /// </summary>
        internal IModel DomainModel { get; set; }

        /// <summary>
        /// ProvideMenuItem.
        /// </summary>
        /// <param name="contextMenu">contextMenu is a ContextMenu class.</param>
        /// <param name="type">type is a ContextMenuType class.</param>
        /// <returns>Returns extension menu for model context.</returns>
        public IEnumerable<MenuItem> ProvideMenuItem(ContextMenu contextMenu, ContextMenuType type)
        {
            if (type == ContextMenuType.Model)
            {
                var item = new MenuItem
                {
                    Header = StringResources.AddExtensionSubmodel,
                    ItemContainerStyle = (System.Windows.Style)contextMenu.FindResource("FlyOutMenuItemStyle"),
                };

                // Gives UI automation a stable id independent of the localized header.
                item.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "Add Submodel");

                // Items are filled each time the menu opens, because the menu is shared and its
                // data context is only known at open time.
                contextMenu.Opened += (_, _) => this.PopulateMenuItem(contextMenu, item);
                return new[] { item };
            }

            return Array.Empty<MenuItem>();
        }

        /// <summary>
        /// Method to Populate the Library Model.
        /// </summary>
        /// <param name="contextMenu">contextMenu is a ContextMenu class.</param>
        /// <param name="item">item is a MenuItem class.</param>
        private void PopulateMenuItem(ContextMenu contextMenu, MenuItem item)
        {
            // Assumes the menu's data context is a selected item whose bound object is a model;
            // any other object makes the cast throw.
            this.DomainModel = (IModel)((ISimulationManagerSelectedItem)contextMenu.DataContext).GetBindedObject();

            // Models that cannot take a submodel hide the item instead of showing an empty flyout.
            if (this.DomainModel.PedroCanAddSubmodel)
            {
                var typeOfModelToBeAdded = this.DomainModel.FullModelType.ExtractFields(ExtractInformation.Field.ClassName);

                // Refills the shared collection from the global libraries plus the sim's own
                // libraries, wiring each entry to the add command.
                ParameterHelper.UpdateModelTypesCollection(
                    this.ModelTypesToChooseFromForExtension,
                    ServerFactory.ClientDataModel.LibraryManager.Libraries,
                    this.DomainModel.Sim.Libraries,
                    this.AddExtensionSubModelCommand,
                    typeOfModelToBeAdded,
                    false);

                item.ItemsSource = this.ModelTypesToChooseFromForExtension;
                item.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                item.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Methd to add extension submodel.
        /// </summary>
        /// <param name="submodelType">submodelType is a string. </param>
        private void AddExtensionSubModel(string submodelType)
        {
            // A name with exactly two dot-separated parts is taken as a library type and prefixed
            // "Lib:"; anything else, such as "A" or "A.B.C", is prefixed "Sim:". For example
            // "Lib1.Pump" becomes "Lib:Lib1.Pump".
            submodelType = submodelType.Split('.').Length == 2 ? "Lib:" + submodelType : "Sim:" + submodelType;

            // DomainModel is only set once the menu has opened, so a command run before that does
            // nothing.
            if (this.DomainModel != null)
            {
                this.DomainModel.CreateExtensionSubmodelOnServer(submodelType);
            }
        }
    }
}
