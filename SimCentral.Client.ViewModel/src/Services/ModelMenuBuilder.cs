#region Using Directives

using Ixvoto.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

#endregion

namespace SimCentral.Client.ViewModel.Services
{
    /// <summary>
    /// Container for the appropriate content in a user's navigation tree.
    /// </summary>
    public class ModelMenuBuilder
    {
        #region Constants

        private const string ModelTypeClassification = "ModelTemplate";

        #endregion

        #region Private Data

        private readonly ObservableCollection<ModelMenuItemViewModel> modelTypesMenu = new ObservableCollection<ModelMenuItemViewModel>();

        private readonly ObservableCollection<ILibrary> libraries;
        private readonly bool                           isActiveSim;
        private          IModel                         model;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the navigation content.
        /// </summary>
        /// <param name="libraries">Fluid library, The navigation content is built from the libaries.</param>
        /// <param name="isActiveSim">If it is active then we need to listen the library changes</param>
        /// <exception cref="ArgumentNullException">libraries is null.</exception>
        public ModelMenuBuilder(ObservableCollection<ILibrary> libraries, bool isActiveSim)
        {
            // Only libraries is checked; model may be null, and a null model adds no parameter
            // items.
            AssertUtilities.IsNotNull(libraries);

            this.isActiveSim = isActiveSim;
            this.libraries   = libraries;
            Subscribe();
            PrepareMenu();
        }

        /// <summary>
        /// Unlike the other constructor, this one does not build the menu here. The menu is first
        /// filled when GetModelContextMenu runs PrepareMenu with the stored model.
        /// </summary>
        public ModelMenuBuilder(ObservableCollection<ILibrary> libraries, bool isActiveSim, IModel model)
        {
            AssertUtilities.IsNotNull(libraries);

            this.isActiveSim = isActiveSim;
            this.libraries   = libraries;
            Subscribe();
            this.model = model;
        }
        #endregion

        #region Public Properties

        public ObservableCollection<ModelMenuItemViewModel> ModelTypesMenu
        {
            get => modelTypesMenu;
        }

        protected string CurrentPrimaryKeyFullName { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the command set for the given container type.
        /// </summary>
        /// <param name="classificationType">The container to get the menu commands for.</param>
        /// <returns>The commands for the given container.</returns>
        public ObservableCollection<ModelMenuItemViewModel> GetModelContextMenu(string classificationType)
        {
            // The menu is rebuilt from scratch on every call, so parameter items reflect the
            // model's current parameters. Each rebuild re-attaches the
            // ModelParameterPropertyChanged handler to every parameter of the model, removing the
            // earlier one first so it is attached only once.
            PrepareMenu(model);
            var menuCollection = new ObservableCollection<ModelMenuItemViewModel>();
            foreach (var menuItem in ModelTypesMenu)
            {
                //Parameter menu items are offered for the model template classification; library menus offer their children that match the classification.
                if (menuItem.SequenceIdObject != null && classificationType.Equals(ModelTypeClassification, StringComparison.Ordinal))
                {
                    menuCollection.Add(menuItem);
                }
                else if (menuItem.Children.Count > 0)
                {
                    bool isClassificationMatchFound = false;
                    // A fresh header-only item is built so that filtering leaves the shared
                    // library item's Children untouched. An item whose only children are filtered
                    // out is dropped entirely rather than shown empty.
                    var children = new ModelMenuItemViewModel(menuItem.ItemHeader);
                    foreach (ModelMenuItemViewModel childItem in menuItem.Children)
                    {
                        if (childItem.ItemClassification.Equals(classificationType, StringComparison.OrdinalIgnoreCase))
                        {
                            isClassificationMatchFound = true;
                            children.Children.Add(childItem);
                        }
                    }

                    if (isClassificationMatchFound)
                    {
                        menuCollection.Add(children);
                    }
                }
            }
            return menuCollection;
        }

        public void RemoveHandlers()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Registers for the events we care about, on this and the contained library.
        /// </summary>
        private void Subscribe()
        {
            // Register for the Fluids library collection change events so that we know a new Library has been added so we can add a menu item for that library.
            libraries.CollectionChanged += LibrariesCollectionChanged;

            // Register for the library change events
            foreach (var lib in libraries)
            {
                SubscribeLibraryPropertyChange(lib);
                RegisterLibraryModelChangeEvents(lib);
            }
        }

        private void SubscribeLibraryPropertyChange(ILibrary library)
        {
            // Listen for name changes in the library and its SimObject
            library.PropertyChanged += LibraryPropertyChanged;
            if (isActiveSim)
            {
                // For an active simulation every library must be owned by an ISimulation,
                // otherwise the assert fails. Its renames arrive through the same
                // LibraryPropertyChanged handler.
                var sim = library.Owner as ISimulation;
                AssertUtilities.IsNotNull(sim);
                sim.PropertyChanged += LibraryPropertyChanged;
            }
        }

        private void RegisterLibraryModelChangeEvents(ILibrary library)
        {
            // Register for library model collection change events so that we know all the collection
            // of model has been changed beacuse of we need to change menu item.
            library.Models.CollectionChanged += LibraryModelsCollectionChanged;
            foreach (var model in library.Models)
            {
                model.PropertyChanged += LibraryModelPropertyChanged;

                model.Parameters.CollectionChanged += ModelParametersCollectionChanged;
            }
        }

        #endregion

        #region Private Methods

        public void Unsubscribe()
        {
            // Unsubscribe for the Fluids library collection change events so that we don't care when a new Library has been added
            // because we don't need to add a menu item for that library.
            libraries.CollectionChanged -= LibrariesCollectionChanged;

            // Unsubscribe for the library change events.
            foreach (var lib in libraries)
            {
                UnRegisterLibraryPropertyChangeEvent(lib);
                UnRegisterLibraryModelChangeEvents(lib);
            }
        }

        private void UnRegisterLibraryPropertyChangeEvent(ILibrary library)
        {
            // Stop listening for name changes in the library and its SimObject
            library.PropertyChanged -= LibraryPropertyChanged;
            if (isActiveSim)
            {
                // This must mirror SubscribeLibraryPropertyChange exactly so that each handler
                // added there is removed here.
                var sim = library.Owner as ISimulation;
                AssertUtilities.IsNotNull(sim);
                sim.PropertyChanged -= LibraryPropertyChanged;
            }
        }

        private void UnRegisterLibraryModelChangeEvents(ILibrary library)
        {
            // Register for library model collection change events so that all the collection
            // of model has been changed we don't need to change the menu.
            library.Models.CollectionChanged -= LibraryModelsCollectionChanged;
            foreach (var model in library.Models)
            {
                model.PropertyChanged -= LibraryModelPropertyChanged;

                model.Parameters.CollectionChanged -= ModelParametersCollectionChanged;
            }
        }

        private void PrepareMenu(IModel model = null)
        {
            modelTypesMenu.Clear();
            // Parameter items are added before library items, so parameters always come first in
            // the menu.
            AddParameterMenuOption(model);
            foreach (var library in libraries)
            {
                var libraryMenu = CreateMenuItem(library);
                if (library.Models.Count > 0)
                {
                    foreach (var modelTemplate in library.Models)
                    {
                        // The command parameter is the template's full primary key text; it is
                        // what the menu hands back when the item is chosen.
                        var modelTemplateMenuItem = CreateMenuItem(modelTemplate, modelTemplate.PrimaryKeyInfo.ToString(), modelTemplate.Classification);
                        libraryMenu.Children.Add(modelTemplateMenuItem);
                    }
                }

                // A library with no models still gets an empty menu item, so models added later
                // have a parent to attach to. GetModelContextMenu never shows such an empty item.
                modelTypesMenu.Add(libraryMenu);
            }
        }

        public void AddParameterMenuOption(IModel model)
        {
            if (model != null)
            {
                foreach (var parameter in model.Parameters)
                {
                    parameter.PropertyChanged -= ModelParameterPropertyChanged;
                    parameter.PropertyChanged += ModelParameterPropertyChanged;
                    // Model-type parameters get one item each. Fluid-type parameters get one item
                    // per FluidType.ModelProperties suffix. Parameters of any other type get no
                    // item but are still watched, so a later type change can add their items.
                    if (parameter.ServerParameterType == DataConstants.ModelTypeDescription)

                    {
                        AddParameterMenuItem(parameter);
                    }
                    else if (parameter.ServerParameterType == DataConstants.FluidTypeDescription)
                    {
                        foreach (string str in FluidType.ModelProperties)
                        {
                            AddFluidParameterMenuItem(parameter, str);
                        }

                    }
                }
            }
        }

        private void AddFluidParameterMenuItem(IParameter parameter, string parameterSuffix)
        {
            // The header and command parameter both carry the suffix, so a parameter "P" with
            // suffix "X" yields the header "PX". That header is the key later renames and removals
            // look up.
            var parameterMenuItem = CreateMenuItem(parameter.Name + parameterSuffix, parameter, parameter.PrimaryKeyInfo?.ToString() + parameterSuffix, ModelTypeClassification);
            parameterMenuItem.SequenceIdObject = parameter;
            modelTypesMenu.Add(parameterMenuItem);

        }

        private void AddParameterMenuItem(IParameter parameter)
        {
            var parameterMenuItem = CreateMenuItem(parameter, parameter.PrimaryKeyInfo.ToString(), ModelTypeClassification);
            parameterMenuItem.SequenceIdObject = parameter;
            modelTypesMenu.Add(parameterMenuItem);

        }

        private static ModelMenuItemViewModel CreateMenuItem(ISimObject simObject, string commandParameter = null, string itemClassification = null)
        {
            return CreateMenuItem(simObject.Name, simObject, commandParameter, itemClassification);
        }

        private static ModelMenuItemViewModel CreateMenuItem(string header, ISimObject simObject, string commandParameter, string itemClassification)
        {
            // Libraries in the simulation namespace are shown under their SimName. GetName applies
            // the same rule so that lookups by header still find them.
            if (simObject is Library && simObject.PrimaryKeyInfo.InSimulationNamespace)
            {
                header = simObject.SimName;
            }
            return new ModelMenuItemViewModel(header, commandParameter, itemClassification, simObject.PrimaryKeyInfo);
        }

        /// <summary>
        /// Find the sub menu item that matches the given old name and renames it to the given new name.
        /// </summary>
        /// <param name="rootMenu">The root of the navigation content whose sub menu items need to be renamed.</param>
        /// <param name="newName">The new name of the children being renamed.</param>
        /// <param name="subMenuName">The filter to use when renaming the children of the root. If null then all children are renamed the root is updated to the new name.</param>
        /// <param name="newCommandParameter">New commaned Parameter that used to determine context option.</param>
        private void RenameMenu(string rootMenu, string newName, string subMenuName = null, string newCommandParameter = null)
        {
            var rootMenuItem = GetMenuItem(rootMenu);
            // An empty or whitespace subMenuName renames the top-level item itself. Otherwise only
            // the matching child is renamed and the root keeps its header.
            if (string.IsNullOrWhiteSpace(subMenuName))
            {
                // GetMenuItem returns null when no header matches, so renaming a root that is not
                // in the menu throws here.
                rootMenuItem.ItemHeader = newName;
            }
            else
            {
                RenameSubMenuItem(rootMenuItem, newName, subMenuName, newCommandParameter);
            }
        }

        private static void RenameSubMenuItem(ModelMenuItemViewModel rootMenu, string newName, string oldName, string newCommandParameter)
        {
            var menuItemToRename = GetSubMenuItem(rootMenu, oldName);
            AssertUtilities.IsNotNull(menuItemToRename);
            menuItemToRename.ItemHeader = newName;
            // A plain name change passes no command parameter, which clears the child's
            // CommandParameter to null.
            menuItemToRename.CommandParameter = newCommandParameter;
        }

        /// <summary>
        /// Gets the menu item with the given name from the navigation content.
        /// </summary>
        /// <param name="menuHeader">The name of the menu item to get.</param>
        /// <returns>The named menu item.</returns>
        private ModelMenuItemViewModel GetMenuItem(string menuHeader)
        {
            // Matching ignores case and returns the first hit, so two libraries whose shown names
            // differ only in case cannot be told apart.
            return modelTypesMenu.FirstOrDefault(mnuItem => mnuItem.ItemHeader.Equals(menuHeader, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the sub menu item from the root that matches the name given.
        /// </summary>
        /// <param name="rootMenuItem">Menu item whose sub menu we want to retrieve.</param>
        /// <param name="subMenuHeader">The sub menu to find.</param>
        /// <returns>The sub menu item, if found, otherwise null.</returns>
        private static ModelMenuItemViewModel GetSubMenuItem(ModelMenuItemViewModel rootMenuItem, string subMenuHeader)
        {
            ModelMenuItemViewModel subMenuItem = null;
            foreach (ModelMenuItemViewModel childMenuItem in rootMenuItem.Children)
            {
                if (childMenuItem.ItemHeader.Equals(subMenuHeader, StringComparison.OrdinalIgnoreCase))
                {
                    subMenuItem = childMenuItem;
                    break;
                }
            }
            return subMenuItem;
        }

        /// <summary>
        /// Adds a new menu item for the given Library.
        /// </summary>
        /// <param name="library">The Library to add a menu item for.</param>
        private void AddLibraryMenuItem(ILibrary library)
        {
            AssertUtilities.IsNotNull(library);
            var libraryMenu = CreateMenuItem(library);
            modelTypesMenu.Add(libraryMenu);
        }

        /// <summary>
        /// Adds a new menu item for the given Model.
        /// </summary>
        /// <param name="model">The Model to add a menu item for.</param>
        private void AddModelMenuItem(IModel model)
        {
            AssertUtilities.IsNotNull(model);
            // The first name of the model's primary key must equal the library's menu header,
            // otherwise the assert below fails.
            var library = GetMenuItem(model.PrimaryKeyInfo.FirstName);// It returns Library menu as all the libray menu is on root.
            string modelTypeName = model.GetType().Name;
            // Models whose runtime type is exactly "Model" are classified as model templates, and
            // any other type is classified by its type name. This differs from PrepareMenu, which
            // uses the model's Classification.
            if(modelTypeName.Equals("Model", StringComparison.OrdinalIgnoreCase))
            {
                modelTypeName = ModelTypeClassification;
            }
            var modelMenu = CreateMenuItem(model, model.PrimaryKeyInfo.ToString(), modelTypeName);

            AssertUtilities.IsNotNull(library);
            library.Children.Add(modelMenu);
        }

        /// <summary>
        /// Removes the menu item for the given library.
        /// </summary>
        /// <param name="library">The library whose menu item is to be removed.</param>
        private void RemoveLibraryMenuItem(ILibrary library)
        {
            AssertUtilities.IsNotNull(library);
            string name = GetName(library);
            var menuToRemove = GetMenuItem(name);
            // The menu item is found under the same name rule CreateMenuItem used for its header,
            // so the header and the lookup stay in step.
            modelTypesMenu.Remove(menuToRemove);
        }

        /// <summary>
        /// Removes the menu item for the given model.
        /// </summary>
        /// <param name="model">The model whose menu item is to be removed.</param>
        private void RemoveModelMenuItem(IModel model)
        {
            AssertUtilities.IsNotNull(model);
            var libraryMenu       = GetMenuItem(model.PrimaryKeyInfo.FirstName);
            // The child is looked up by the model's current Name, so it is found only if the
            // header was kept in step through the rename handlers.
            var modelTemplateMenu = GetSubMenuItem(libraryMenu, model.Name);
            libraryMenu.Children.Remove(modelTemplateMenu);
        }

        /// <summary>
        /// Gets the name of the given library using the same logic as the navigation tree
        /// for the library names.
        /// </summary>
        /// <param name="library">The library containing the primary key to fetch the name from.</param>
        /// <returns>The library's name as we're using in the navigation tree.</returns>
        private static string GetName(ILibrary library)
        {
            var name = library.Name;
            if (library.PrimaryKeyInfo.InSimulationNamespace)
            {
                name = library.SimName;
            }
            return name;
        }

        /// <summary>
        /// Event handler for the library collection changed events. This is used to respond to
        /// new libraries being added to this content.
        /// </summary>
        /// <param name="sender">Expected to be the Fluids library the events are subscribed to.</param>
        /// <param name="e">The contents of any changes to the collection.</param>
        private void LibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newLibrary in e.NewItems.OfType<ILibrary>())
                    {
                        // A library added later gets only its name and model-collection handlers.
                        // It gets no handlers on the models it already holds, and its menu item
                        // starts with no children even if it already has models.
                        SubscribeLibraryCollectionChange(newLibrary);
                        AddLibraryMenuItem(newLibrary);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var libraryToRemove in e.OldItems.OfType<ILibrary>())
                    {
                        UnsubscribeLibraryCollectionChange(libraryToRemove);
                        RemoveLibraryMenuItem(libraryToRemove);
                    }
                    break;
            }
        }

        private void SubscribeLibraryCollectionChange(ILibrary library)
        {
            AssertUtilities.IsNotNull(library);
            // This uses one source for names where the initial subscription uses both. A
            // simulation-owned library listens only to its owner, and any other library listens
            // only to itself.
            if (library.Owner is ISimulation owner)
            {
                owner.PropertyChanged += LibraryPropertyChanged;
            }
            else
            {
                library.PropertyChanged += LibraryPropertyChanged;
            }
            library.Models.CollectionChanged += LibraryModelsCollectionChanged;
        }

        private void UnsubscribeLibraryCollectionChange(ILibrary library)
        {
            if (library.Owner is ISimulation owner)
            {
                owner.PropertyChanged -= LibraryPropertyChanged;
            }
            library.PropertyChanged -= LibraryPropertyChanged;
            UnRegisterLibraryModelChangeEvents(library);
        }

        /// <summary>
        /// Event handler for when any library has a property changed.
        /// </summary>
        /// <param name="sender">The library that changed.</param>
        /// <param name="e">Info about which property changed.</param>
        private void LibraryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsNotNull(sender);
            // A simulation's menu item is found by the old name in its primary key and given the
            // simulation's new Name. A library outside the simulation namespace is given the name
            // GetName would show; one inside it is headed by SimName and follows the simulation.
            if (e.PropertyName == "Name")
            {
                if (sender is ISimulation simulation)
                {
                    RenameMenu(simulation.PrimaryKeyInfo.Name, simulation.Name);
                }
                else
                {
                    // Any sender that is not an ISimulation is taken to be a concrete Library, so
                    // the cast throws for any other type.
                    var library = (Library)sender;
                    if (!library.PrimaryKeyInfo.InSimulationNamespace)
                    {
                        RenameMenu(library.PrimaryKeyInfo.Name, GetName(library));
                    }
                }
            }
        }
        /// <summary>
        /// Event handler for when any library model has been changed by adding or removing.
        /// </summary>
        /// <param name="sender">The Fluid library.</param>
        /// <param name="e">Info about what has been obtained when changing the library models.</param>
        private void LibraryModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newModel in e.NewItems.OfType<IModel>())
                    {
                        newModel.PropertyChanged += LibraryModelPropertyChanged;
                        newModel.Parameters.CollectionChanged += ModelParametersCollectionChanged;
                        AddModelMenuItem(newModel);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var modelToRemove in e.OldItems.OfType<IModel>())
                    {
                        modelToRemove.PropertyChanged -= LibraryModelPropertyChanged;
                        modelToRemove.Parameters.CollectionChanged -= ModelParametersCollectionChanged;
                        RemoveModelMenuItem(modelToRemove);
                    }
                    break;
            }
        }

        /// <summary>
        /// Event handler for when any library model has a property changed.
        /// </summary>
        /// <param name="sender">The library that changed.</param>
        /// <param name="e">Info about which property changed.</param>
        private void LibraryModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsNotNull(sender);
            AssertUtilities.IsKindOf(sender, typeof(IModel));
            var model = (IModel)sender;

            var sourceName = model.Name;
            // The primary key still holds the pre-rename name, so it is the header to look up
            // while Name is the new header.
            var oldName    = model.PrimaryKeyInfo.Name;

            // Get the containing library's *menu* name
            var parentLibraryName = GetName((ILibrary)model.Owner);
            if (e.PropertyName.Equals("Name", StringComparison.Ordinal))
            {
                RenameMenu(parentLibraryName, sourceName, oldName);
            }
            else if (e.PropertyName.Equals(nameof(PrimaryKey), StringComparison.Ordinal))
            {
                var fullName = model.PrimaryKeyInfo.FullName;
                // The last full name is kept in a single field shared by all models, so a repeated
                // notification for the same key does nothing. A change on a different model always
                // goes through.
                if (CurrentPrimaryKeyFullName != fullName)
                {
                    CurrentPrimaryKeyFullName = fullName;
                    RenameMenu(parentLibraryName, sourceName, oldName, fullName);
                }
            }
        }

        /// <summary>
        /// Event handler for when any parameter has a property changed.
        /// </summary>
        /// <param name="sender">The parameter that changed.</param>
        /// <param name="e">Info about which property changed.</param>
        private void ModelParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsNotNull(sender);
            AssertUtilities.IsKindOf(sender, typeof(IParameter));
            IParameter parameter = (IParameter)sender;
            HandleParameterRename(e, parameter);
            HandleParameterDataType(e, parameter);
        }

        private void HandleParameterRename(PropertyChangedEventArgs e, IParameter parameter)
        {
            if (e.PropertyName.Equals("Name", StringComparison.Ordinal))
            {
                if (parameter.ServerParameterType == DataConstants.ModelTypeDescription)
                {
                    // The header and the key are derived together so the item can be re-keyed in
                    // one step. Header lookup is case-sensitive here, unlike GetMenuItem.
                    var newSubMenuItemName = GetNewSubMenuItemName(parameter, out string oldSubMenuItemName, out PrimaryKey newPrimaryKey);

                    ReplaceParameterName(oldSubMenuItemName, newSubMenuItemName, newPrimaryKey);
                }
                else if (parameter.ServerParameterType == DataConstants.FluidTypeDescription)
                {
                    var newSubMenuItemName = GetNewSubMenuItemName(parameter, out string oldSubMenuItemName, out PrimaryKey newPrimaryKey);

                    foreach (string str in FluidType.ModelProperties)
                    {
                        var oldCompleteMenuItemName = oldSubMenuItemName + str;
                        var newCompleteMenuItemName = newSubMenuItemName + str;
                        ReplaceParameterName(oldCompleteMenuItemName, newCompleteMenuItemName, newPrimaryKey);
                    }
                }
            }
        }

        private void ReplaceParameterName(string oldSubMenuItemName, string newSubMenuItemName, PrimaryKey newPrimaryKey)
        {
            var modelParameterMenu = modelTypesMenu.FirstOrDefault(m => m.ItemHeader.Equals(oldSubMenuItemName, StringComparison.Ordinal));

            if (modelParameterMenu != null)
            {
                modelParameterMenu.ItemHeader     = newSubMenuItemName;
                modelParameterMenu.PrimaryKeyInfo = newPrimaryKey;
                modelParameterMenu.CommandParameter = modelParameterMenu.PrimaryKeyInfo.FullName;
            }
        }

        private static string GetNewSubMenuItemName(IParameter parameter, out string oldSubMenuItemName, out PrimaryKey newPrimaryKey)
        {
            string newParameterName = parameter.Name;
            oldSubMenuItemName = parameter.PrimaryKeyInfo.Name;
            string completePrimaeryKeyName = parameter.PrimaryKeyInfo.FullName;
            // Only the last occurrence of the old name in the full key is replaced, which is the
            // parameter's own segment. For example, with the old name "A", the new name "B" and
            // the key "A.A", the result is "A.B".
            var index = completePrimaeryKeyName.LastIndexOf(oldSubMenuItemName, StringComparison.Ordinal);
            var newPrimaryKeyName = index < 0 ? completePrimaeryKeyName : completePrimaeryKeyName.Remove(index, oldSubMenuItemName.Length).Insert(index, newParameterName);
            newPrimaryKey = new PrimaryKey(newPrimaryKeyName);
            return newParameterName;
        }

        private void HandleParameterDataType(PropertyChangedEventArgs e, IParameter parameter)
        {
            if (e.PropertyName.Equals(nameof(IParameter.ServerParameterType), StringComparison.Ordinal))
            {
                // Items of both kinds are removed first, whatever the old type was, because the
                // old type is no longer known once the change has happened.
                RemoveAnyExistingModelTypeMenuItem(parameter.Name);
                foreach (string str in FluidType.ModelProperties)
                {
                    RemoveAnyExistingModelTypeMenuItem(parameter.Name + str);
                }

                switch (parameter.ServerParameterType)
                {
                    case DataConstants.ModelTypeDescription:
                        var parameterModelMenuModel = CreateMenuItem(parameter, parameter.PrimaryKeyInfo.ToString(), ModelTypeClassification);
                        parameterModelMenuModel.SequenceIdObject = parameter;
                        // New items are inserted at index 0 so that parameters stay ahead of the
                        // library items.
                        modelTypesMenu.Insert(0, parameterModelMenuModel);
                        break;
                    case DataConstants.FluidTypeDescription:
                        // The loop runs backwards because each item goes in at index 0, which
                        // leaves the suffix items in the same order as FluidType.ModelProperties.
                        for (var k = (FluidType.ModelProperties).Count - 1; k >= 0; k--)
                        {
                            string property = FluidType.ModelProperties[k];
                            // As in AddFluidParameterMenuItem, the command parameter here has the
                            // suffix added.
                            var parameterFluidMenuModel = CreateMenuItem(parameter.Name + property, parameter, parameter.PrimaryKeyInfo.ToString() + property, ModelTypeClassification);
                            parameterFluidMenuModel.SequenceIdObject = parameter;
                            modelTypesMenu.Insert(0, parameterFluidMenuModel);
                        }

                        break;
                }
            }
        }

        private void RemoveAnyExistingModelTypeMenuItem(string headerName)
        {
            // Only the first item with this exact header is removed, and a missing item is
            // ignored.
            var parameterToRemove = modelTypesMenu.FirstOrDefault(m => m.ItemHeader.Equals(headerName, StringComparison.Ordinal));
            if (parameterToRemove != null)
            {
                modelTypesMenu.Remove(parameterToRemove);
            }
        }

        /// <summary>
        /// Event handler for when any model parameter changed by using model menue.
        /// </summary>
        /// <param name="sender">The model parameter.</param>
        /// <param name="e">Info about any changes occured in the model parameter.</param>
        private void ModelParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Parameters added here are only watched; they get no menu item until their type is
            // changed.
            if (e.Action is NotifyCollectionChangedAction.Add)
            {
                foreach (var newParameter in e.NewItems.OfType<IParameter>())
                {
                    newParameter.PropertyChanged += ModelParameterPropertyChanged;
                }
            }
            if (e.Action is NotifyCollectionChangedAction.Remove)
            {
                foreach (var parameterToRemove in e.OldItems.OfType<IParameter>())
                {
                    parameterToRemove.PropertyChanged -= ModelParameterPropertyChanged;
                    // Removal by header uses the parameter's current Name, so an item whose header
                    // already went stale after a rename is not found.
                    if (parameterToRemove.ServerParameterType == DataConstants.ModelTypeDescription)
                    {
                        RemoveAnyExistingModelTypeMenuItem(parameterToRemove.Name);
                    }
                    else if (parameterToRemove.ServerParameterType == DataConstants.FluidTypeDescription)
                    {
                        foreach (var str in FluidType.ModelProperties)
                        {
                            RemoveAnyExistingModelTypeMenuItem(parameterToRemove.Name + str);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
