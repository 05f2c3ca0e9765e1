/*
 * Backs one library tab in the model library view. It wraps an ILibrary and exposes the library's
 * name, tooltip, drag-drop warning modes and visibility to bindings, along with commands that
 * create, paste, rename and delete library items. The constructor wires the commands and
 * subscribes to the library, its drag-drop warning modes, the client data model and the currently
 * selected role, and each incoming change becomes a property notification here or a new visibility
 * check on the tab. Visibility and edit rights come from the selected role, the active simulation
 * and whether the library's children are hidden. Palette item renames are validated locally before
 * a rename request goes through the item, and RemoveListeners undoes the subscriptions and clears
 * Library.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Factory;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    public class LibraryViewModel : IxvotoViewModelBase
    {
        private readonly Lazy<IPaneManagerServices> paneManagerServices;

        /// <summary>
        /// The role object whose PropertyChanged this instance is subscribed to. It is kept
        /// separately from SelectedRole so the handler can be detached from that same object after
        /// SelectedRole has moved on to another role.
        /// </summary>
        private Role subscribedRole;

        public LibraryViewModel(ILibraryManagerViewModel libraryManagerViewModel, ILibraryContextMenuManager contextMenuManager, ISharedPaneManagerServices sharedPaneManagerServices, ILibrary lib, Lazy<IPaneManagerServices> paneManagerServices)
        {
            AssertUtilities.IsNotNull(libraryManagerViewModel);
            AssertUtilities.IsNotNull(lib);
            // Library and LibraryManagerViewModel are assigned before InitializeCommands, because
            // the tab rename command is built from LibraryManagerViewModel.TabRename and
            // AddListeners asserts and subscribes to Library.
            this.Library = lib;
            this.LibraryManagerViewModel = libraryManagerViewModel;
            this.ContextMenuManager = contextMenuManager;
            this.paneManagerServices = paneManagerServices;
            // The populator receives this instance, so it can reach Library and the manager once
            // they are set.
            this.Populator = new LibraryViewModelPopulator(this, sharedPaneManagerServices);
            this.InitializeCommands();
            this.AddListeners();
            this.AssertInvariant();
        }

        #region Commands

        [CommandInformation(10, "CreateModelContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand CreateModelCommand { get; private set; }

        [CommandInformation(20, "CreatePortContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand CreatePortCommand { get; private set; }

        [CommandInformation(30, "CreateFluidContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand CreateFluidTypeCommand { get; private set; }

        [CommandInformation(40, "CreateCurveContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand CreateCurveTypeCommand { get; private set; }

        [CommandInformation(60, "PasteContextMenu", typeof(ModelLibraryResources), Group = "Library")]
        public ICommand PasteModelCommand { get; set; }

        public ICommand EditPaletteItemTextCommand { get; set; }


        #endregion

        public ILibraryContextMenuManager ContextMenuManager { get; private set; }

        public LibraryViewModelPopulator Populator { get; private set; }

        /// <summary>
        /// Holds the Uid last given to a palette item's text box in RenamePaletteItem. The same
        /// value is sent with the rename request.
        /// </summary>
        public string UniqueIdForName { get; private set; }

        private bool CanRoleHideModel => LibraryManagerViewModel.ClientDataModel.SelectedRole != null && LibraryManagerViewModel.ClientDataModel.SelectedRole.CanHideModel;

        public bool CanEditLibrary => LibraryManagerViewModel.ClientDataModel.SelectedRole != null && LibraryManagerViewModel.ClientDataModel.SelectedRole.CanEditLibrary;

        /// <summary>
        /// A library with an owner is always editable here. Any other library is editable only when
        /// a role is selected and that role has CanEditLibrary; with no client data model or no
        /// role, the result is false.
        /// </summary>
        public bool CanEditInLibraryViewSimType
        {
            get
            {
                if (Library != null
                    && Library.Owner != null)
                {
                    return true;
                }
                return
                    LibraryManagerViewModel.ClientDataModel != null
                    && LibraryManagerViewModel.ClientDataModel.SelectedRole != null
                    && LibraryManagerViewModel.ClientDataModel.SelectedRole.CanEditLibrary;
            }
        }

        /// <summary>
        /// Decides whether the tab is shown. The rule is IsLibraryVisible and
        /// CanActiveSimulationHideLibrary together, and a tab that collapses is also deselected.
        /// Nothing happens until TabItem has been assigned.
        /// </summary>
        public void SetLibraryVisibility()
        {
            if (this.TabItem != null)
            {
                this.TabItem.Visibility = this.IsLibraryVisible() && this.CanActiveSimulationHideLibrary() ? Visibility.Visible : Visibility.Collapsed;
                if (this.TabItem.Visibility == Visibility.Collapsed)
                {
                    // Deselecting keeps a collapsed tab from staying the selected one.
                    this.TabItem.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Checks run in order. A library that is not associated is hidden. An unowned library with
        /// no children is visible. An unowned library whose children are all hidden is visible only
        /// if the role can hide models. An owned library is visible only while its owner is the
        /// active simulation. For example, with two children both set to HideLibraryObject and a
        /// role without CanHideModel, the result is false.
        /// </summary>
        public bool IsLibraryVisible()
        {
            if (!Library.IsAssociatedLibrary)
            {
                return false;
            }

            if (Library.Owner == null)
            {
                if (!this.LibraryHasChildren())
                {
                    return true;
                }

                return this.IsLibraryChildrenNotHidden() || CanRoleHideModel;
            }

            return Library.Owner == LibraryManagerViewModel.ClientDataModel.ActiveSimulation;
        }

        private bool LibraryHasChildren()
        {
            // True when any child collection that LibraryChildrenTypeManager yields for this
            // library is non-empty.
            return SimCentral.Client.DataServices.DataModel.Library.LibraryChildrenTypeManager.Any(a => a.GetCollection(Library).Count > 0);
        }

        private bool IsLibraryChildrenNotHidden()
        {
            // Only children that are IGraphicalContainer count. Children of other kinds never make
            // the library count as having visible children.
            return SimCentral.Client.DataServices.DataModel.Library.LibraryChildrenTypeManager.Any(a => a.GetCollection(Library).OfType<IGraphicalContainer>().Any(c => !c.HideLibraryObject));
        }

        /// <summary>
        /// A role with CanEditLibrary always passes. Otherwise an active simulation must exist and
        /// ActivateSimulationTemplate must be false.
        /// </summary>
        private bool CanActiveSimulationHideLibrary()
        {
            if (this.LibraryManagerViewModel.ClientDataModel.SelectedRole != null && this.LibraryManagerViewModel.ClientDataModel.SelectedRole.CanEditLibrary)
            {
                return true;
            }

            return this.LibraryManagerViewModel.ClientDataModel.ActiveSimulation != null
                   && !this.LibraryManagerViewModel.ClientDataModel.ActivateSimulationTemplate;
        }

        #region Properties

        public ILibrary Library { get; private set; }

        public ILibraryManagerViewModel LibraryManagerViewModel { get; private set; }

        /// <summary>
        /// A simulation library shows its owner's name instead of its own name. With no library the
        /// name is empty.
        /// </summary>
        public string Name
        {
            get
            {
                if (Library != null)
                {
                    if (!this.IsSimulationLibrary)
                    {
                        return Library.Name;
                    }

                    return Library.Owner.Name;
                }

                return string.Empty;
            }
        }

        public ICommand UpdateLibraryDescriptionCommand { get; set; }

        public ICommand LibraryPropertiesCommand { get; set; }

        public ICommand RenameLibraryCommand { get; set; }

        public ICommand RenamePaletteItemCommand { get; set; }

        public ICommand RightClickRenameCommand { get; set; }

        public ICommand RightMouseButtonDownCommand { get; set; }

        public bool IsLibraryPropertiesMenuAvailable
        {
            get { return !this.IsSimulationLibrary && IsSelectedRoleModelWriting; }
        }

        public bool IsSelectedRoleModelWriting
        {
            get
            {
                return LibraryManagerViewModel.ClientDataModel.SelectedRole != null
                       && LibraryManagerViewModel.ClientDataModel.SelectedRole.CanEditLibraryHelp;
            }
        }

        public TabItemEx TabItem { get; set; }

        public ICommand TabRenameCommand { get; set; }

        public ILibraryView LibraryView { get; set; }

        public bool IsPaletteItemFocused { get; set; }

        #endregion Properties

        public bool IsSimulationLibrary
        {
            // False when there is no library. Otherwise the primary key's simulation namespace
            // flag decides.
            get { return this.Library?.PrimaryKeyInfo.InSimulationNamespace ?? false; }
        }

        /// <summary>
        /// A null description is treated as empty. When a status message exists, it goes on a new
        /// line after the description, so a library with no description but with a status gives a
        /// tooltip that starts with a line break.
        /// </summary>
        public string LibraryTooltip
        {
            get
            {
                string tooltip = this.Library.Description ?? string.Empty;
                if (string.IsNullOrEmpty(this.Library.StatusMsg))
                {
                    return tooltip;
                }

                return tooltip + Environment.NewLine + this.Library.StatusMsg;
            }
        }

        /// <summary>
        /// Each mode toggle is enabled only while at least one of the other two modes is off. For
        /// example, with Process and FluidFlow both on, IsDynamicsModeEnabled is false, so the
        /// enabled flags don't let all three be switched on together.
        /// </summary>
        public bool IsProcessModeEnabled
        {
            get { return !this.Library.ModelDragDropWarningModes.FluidFlow || !this.Library.ModelDragDropWarningModes.Dynamics; }
        }

        public bool IsFluidFlowModeEnabled
        {
            get { return !this.Library.ModelDragDropWarningModes.Process || !this.Library.ModelDragDropWarningModes.Dynamics; }
        }

        public bool IsDynamicsModeEnabled
        {
            get { return !this.Library.ModelDragDropWarningModes.Process || !this.Library.ModelDragDropWarningModes.FluidFlow; }
        }

        /// <summary>
        /// The setters send a change to the server only when the value differs. The getter reads
        /// the library's current flag, and bindings learn of a change when
        /// ModelDragDropWarningModes raises PropertyChanged, which
        /// ModesForModelDragDropWarningPropertyChanged relays under this class's property names.
        /// </summary>
        public bool ProcessMode
        {
            get { return this.Library.ModelDragDropWarningModes.Process; }
            set { if (this.Library.ModelDragDropWarningModes.Process != value) this.Library?.UpdateValueOnServer("Process", value); }
        }

        public bool FluidFlowMode
        {
            get { return this.Library.ModelDragDropWarningModes.FluidFlow; }
            set { if (this.Library.ModelDragDropWarningModes.FluidFlow != value) this.Library?.UpdateValueOnServer("FluidFlow", value); }
        }

        public bool DynamicsMode
        {
            get { return this.Library.ModelDragDropWarningModes.Dynamics; }
            set { if (this.Library.ModelDragDropWarningModes.Dynamics != value) this.Library?.UpdateValueOnServer("Dynamics", value); }
        }

        /// <summary>
        /// The parameter must be a string. The update is sent only when it differs from the current
        /// description, so committing unchanged text sends nothing.
        /// </summary>
        public void UpdateDescription(object parameter)
        {
            Ixvoto.Utilities.AssertUtilities.IsKindOf(parameter, typeof(string));

            var text = parameter.ToString();
            if (this.Library != null && this.Library.Description != text)
            {
                this.Library.UpdateValueOnServer("Description", text);
            }
        }        

        /// <summary>
        /// The model writing license check runs first. A non-empty error is shown as a message box,
        /// and the properties view is still opened after that.
        /// </summary>
        public void OpenProperties(object parameter)
        {
            if (this.LibraryView != null)
            {
                var error = this.LibraryManagerViewModel.ClientDataModel.ClientDataAccess.ServerHasModelWritingLicense();
                if (!string.IsNullOrEmpty(error))
                {
                    DependencyContainer.ServiceProvider.Instance.GetService<IDisplayMessageService>()
                        .DisplayMessage(error, LicenseErrorFaultException.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                LibraryView.ShowPropertiesView();
            }
        }

        public bool CanExecuteOpenProperties(object parameter)
        {        
            return IsLibraryPropertiesMenuAvailable;
        }

        /// <summary>
        /// Must be paired with RemoveModelHandlers for the same item. Otherwise the item keeps
        /// references to this view model's handlers.
        /// </summary>
        public void RegisterLibraryPaletteEvents(LibraryPaletteItem libraryPaletteItem)
        {
            libraryPaletteItem.KeyDown += this.SymbolPaletteItemKeyDown;
            libraryPaletteItem.MouseLeftButtonDown += this.SymbolPaletteItemMouseLeftDown;
        }

        /// <summary>
        /// Blocks one case: pasting a model whose submodels include one of its own model type when
        /// this library has no model of that name yet. For example, copying "Pump" that contains a
        /// submodel of type "Pump" into a library without "Pump" returns false. Otherwise paste
        /// needs a copy source and edit rights.
        /// </summary>
        public bool CanExecutePasteOperation(object parameter)
        {
            var source = this.LibraryManagerViewModel.CopyPasteContext.CopyPasteSource;
            var currentModel = source as IModel;
            if (currentModel != null
                && this.Library != null
                && !this.Library.Models.HaveSimObject(currentModel.Name)
                && currentModel.Submodels.Any(a => currentModel.Name.Equals(a.ModelType, StringComparison.Ordinal)))
            {
                return false;
            }

            return this.LibraryManagerViewModel.CopyPasteContext.CopyPasteSource != null && this.CanEditInLibraryViewSimType;
        }

        public void PasteModel(ISimObject simObject)
        {
            this.AssertInvariant();
            // The library pastes by the source's full primary key name and EO type, not by the
            // object instance.
            this.Library.PasteModel(simObject.PrimaryKeyInfo.FullName, simObject.EOType);
        }

        public void PasteModelAction(object parameter)
        {
            this.AssertInvariant();
            // Uses the current copy source at execution time. CanExecutePasteOperation is what
            // ensures the source is not null.
            this.PasteModel(this.LibraryManagerViewModel.CopyPasteContext.CopyPasteSource);
        }

        /// <summary>
        /// Undoes the constructor's subscriptions and the rename error subscription, then clears
        /// Library. After this, members that read Library or call AssertInvariant can't be used on
        /// this instance.
        /// </summary>
        public void RemoveListeners()
        {
            this.AssertInvariant();
            this.Library.PropertyChanged -= this.LibraryPropertyChanged;
            this.Library.ModelDragDropWarningModes.PropertyChanged -= this.ModesForModelDragDropWarningPropertyChanged;
            this.RemoveRoleListeners();
            this.LibraryManagerViewModel.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            this.Library = null;
        }

        private void RemoveRoleListeners()
        {
            // The role handler is detached from the stored role and not from SelectedRole, which
            // may already point to a different role.
            this.LibraryManagerViewModel.ClientDataModel.PropertyChanged -= this.OnClientDataModelPropertyChanged;
            if (this.subscribedRole != null)
            {
                this.subscribedRole.PropertyChanged -= this.OnSelectedRolePropertyChanged;
                this.subscribedRole = null;
            }
        }

        /// <summary>
        /// Without CanEditLibrary the call does nothing, even though the command itself has no
        /// can-execute check.
        /// </summary>
        public void RenameLibrary(object controlTextEditor)
        {
            if (this.CanEditLibrary)
            {
                this.AssertInvariant();
                LibraryManagerViewModel.RenameLibrary(controlTextEditor);
            }
        }

        public void RightClickRename(object controlTextEditor)
        {
            this.AssertInvariant();
            LibraryManagerViewModel.RightClickRename(controlTextEditor);
        }

        public void RightMouseButtonDown(object controlTextEditor)
        {
            this.AssertInvariant();
            LibraryManagerViewModel.RightMouseButtonDown(controlTextEditor);
        }

        #region Symbol Palette Item Handlers      

        /// <summary>
        /// Delete removes the tagged sim object only when a left click has marked an item as
        /// focused. The flag is then cleared, so a second Delete needs another click first.
        /// </summary>
        private void SymbolPaletteItemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                var symbolPalleteItem = sender as LibraryPaletteItem;
                if (symbolPalleteItem != null)
                {
                    var paletteItem = symbolPalleteItem.Tag as ISimObject;
                    if (paletteItem != null && IsPaletteItemFocused)
                    {
                        this.ContextMenuManager.DeleteItemInLibrary(paletteItem);
                        IsPaletteItemFocused = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the focus flag that SymbolPaletteItemKeyDown requires, and marks the change in the
        /// preferences as a library model selection.
        /// </summary>
        public void SymbolPaletteItemMouseLeftDown(object sender, MouseEventArgs e)
        {
            this.IsPaletteItemFocused = true;
            this.LibraryManagerViewModel.ClientDataModel.Preferences.IsLibraryModelSelectionChange = true;
        }

        #endregion Symbol Palette Item Handlers

        /// <summary>
        /// The parameter must be a TextBox inside a LibraryPaletteItem whose Tag is an
        /// IGraphicalContainer. The asserts check each step before the cast.
        /// </summary>
        private void RenamePaletteItem(object parameter)
        {
            AssertUtilities.IsKindOf(parameter, typeof(TextBox));
            var textEditor = (TextBox)parameter;

            AssertUtilities.IsKindOf(textEditor.TemplatedParent, typeof(LibraryPaletteItem));
            var libraryPaletteItem = (LibraryPaletteItem)textEditor.TemplatedParent;

            AssertUtilities.IsKindOf(libraryPaletteItem.Tag, typeof(IGraphicalContainer));
            var model = (IGraphicalContainer)libraryPaletteItem.Tag;

            // A new Uid for every rename attempt, sent with the rename request, so replies can be
            // told apart per attempt.
            textEditor.Uid = Guid.NewGuid().ToString();
            this.UniqueIdForName = textEditor.Uid;
            ////During update validation on the textbox will occur because it uses Model.Name which is bound to a property.
            ////The validation rule will use the existing name in the validation rule and determine that it is not unique.
            ////Therefore, we need to raise an event in the data layer to remove pre-loaded errors in the cache, which will
            ////clear all errors in the binding manager when the property is used.
            this.LibraryManagerViewModel.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            // Removing before adding leaves exactly one subscription, however many times this
            // rename runs. The handler also detaches itself after the first message.
            this.LibraryManagerViewModel.ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

            BindingExpressionHelper.RegisterDependencyObject(textEditor);
            
            // ValidateModelName shows the typed text at once. UpdateModelName then either sends
            // the rename or restores the old name.
            string oldModelName = ValidateModelName(model.Name, libraryPaletteItem, textEditor.Text, out var result, out var newModelName);
            UpdateModelName(libraryPaletteItem, oldModelName, newModelName, result.IsValid, textEditor, model);

        }

        /// <summary>
        /// Sets the item's displayed name to the new text before validation, so a failed rename has
        /// to be undone by the caller. The rule is run with the invariant culture.
        /// </summary>
        private static string ValidateModelName(string modelName, LibraryPaletteItem libraryPaletteItem, string text, out System.Windows.Controls.ValidationResult result, out string newModelName)
        {
            var oldModelName = modelName;
            newModelName = text;
            libraryPaletteItem.ItemName = newModelName;
            var modelTypeValRule = new RenameModelTypeValidationRule();
            result = modelTypeValRule.Validate(newModelName, System.Globalization.CultureInfo.InvariantCulture);
            return oldModelName;
        }

        private static void UpdateModelName(LibraryPaletteItem libraryPaletteItem, string oldModelName, string newModelName, bool isValid, TextBox textEditor, ISimObject model)
        {
            // Both the rename rule's result and any binding errors already on the text box must be
            // clean before anything is sent.
            if (isValid && Validation.GetErrors(textEditor).Count == 0)
            {
                if (model.Name != newModelName)
                {
                    var uid = textEditor.Uid;
                    model.UpdateValueOnServer("Rename", newModelName, uid);
                }
                else
                {
                    // If the name is unchanged, no request is sent and the displayed name is set
                    // back to the model's name.
                    libraryPaletteItem.ItemName = oldModelName;
                }
            }
            else
            {
                libraryPaletteItem.ItemName = oldModelName;
            }

            // Clearing keyboard focus ends the edit in every branch.
            Keyboard.ClearFocus();
        }

        #region Event Handlers

        /// <summary>
        /// The library must not be null. Every subscription made here has a matching removal in
        /// RemoveListeners.
        /// </summary>
        private void AddListeners()
        {
            AssertUtilities.IsNotNull(this.Library);
            this.Library.PropertyChanged += this.LibraryPropertyChanged;
            this.Library.ModelDragDropWarningModes.PropertyChanged += this.ModesForModelDragDropWarningPropertyChanged;
            this.AddRoleListeners();
        }

        /// <summary>
        /// A change to one mode updates that mode's property and the enabled flags of the other
        /// two, since each enabled flag depends on the other two modes. For example, a FluidFlow
        /// change affects IsProcessModeEnabled and IsDynamicsModeEnabled.
        /// </summary>
        private void ModesForModelDragDropWarningPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Process":
                    this.OnPropertyChanged("ProcessMode");
                    this.OnPropertyChanged("IsFluidFlowModeEnabled");
                    this.OnPropertyChanged("IsDynamicsModeEnabled");
                    break;

                case "FluidFlow":
                    this.OnPropertyChanged("FluidFlowMode");
                    this.OnPropertyChanged("IsProcessModeEnabled");
                    this.OnPropertyChanged("IsDynamicsModeEnabled");
                    break;

                case "Dynamics":
                    this.OnPropertyChanged("DynamicsMode");
                    this.OnPropertyChanged("IsProcessModeEnabled");
                    this.OnPropertyChanged("IsFluidFlowModeEnabled");
                    break;

                default:
                    break;
            }
        }

        private void AddRoleListeners()
        {
            this.LibraryManagerViewModel.ClientDataModel.PropertyChanged += this.OnClientDataModelPropertyChanged;
            // Attaches to whichever role is selected when the instance is built. Later changes to
            // SelectedRole move the subscription through OnClientDataModelPropertyChanged.
            this.ResetSelectedRoleEvents();
        }

        private void OnClientDataModelPropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRole")
            {
                // Re-subscribing comes first, so changes to the new role's flags are heard before
                // the dependent notifications and the visibility check run.
                this.ResetSelectedRoleEvents();
                this.OnPropertyChanged("IsLibraryPropertiesMenuAvailable");                
                this.SetLibraryVisibility();
                this.OnPropertyChanged("CanEditLibrary");
                this.OnPropertyChanged("CanEditInLibraryViewSimType");
            }

            // Visibility depends on ActivateSimulationTemplate through
            // CanActiveSimulationHideLibrary.
            if (e.PropertyName == "ActivateSimulationTemplate")
            {
                this.SetLibraryVisibility();
            }
        }

        private void ResetSelectedRoleEvents()
        {
            // Removing before adding keeps the handler from being attached twice. The role that
            // was listened to before is detached, so a replaced role keeps no subscription.
            if (this.subscribedRole != null)
            {
                this.subscribedRole.PropertyChanged -= this.OnSelectedRolePropertyChanged;
            }

            // A null SelectedRole leaves no role subscription, and subscribedRole stays null until
            // a role is selected.
            this.subscribedRole = this.LibraryManagerViewModel.ClientDataModel.SelectedRole;
            if (this.subscribedRole != null)
            {
                this.subscribedRole.PropertyChanged += this.OnSelectedRolePropertyChanged;
            }
        }

        /// <summary>
        /// Only the two flags that feed visibility and edit rights matter here. Other role
        /// properties are ignored.
        /// </summary>
        private void OnSelectedRolePropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CanHideModel":
                case "CanEditLibrary":
                    this.SetLibraryVisibility();
                    this.OnPropertyChanged("CanEditLibrary");
                    this.OnPropertyChanged("CanEditInLibraryViewSimType");
                    break;
                default:
                    break;
            }
        }

        #endregion Event Handlers

        #region Helper Functions

        /// <summary>
        /// Checks that the library and the manager's library manager are present. The asserts run
        /// at the start of commands and handlers.
        /// </summary>
        private void AssertInvariant()
        {
            AssertUtilities.IsNotNull(this.Library);
            AssertUtilities.IsNotNull(LibraryManagerViewModel.ClientDataModel.LibraryManager);
            AssertUtilities.IsNotNull(this.LibraryManagerViewModel);
        }

        /// <summary>
        /// The tab's content must be a SymbolPalette. The asserts check this before the cast.
        /// </summary>
        public SymbolPalette GetSymbolPalette()
        {
            Ixvoto.Utilities.AssertUtilities.IsNotNull(this.TabItem);
            Ixvoto.Utilities.AssertUtilities.IsNotNull(this.TabItem.Content);
            Ixvoto.Utilities.AssertUtilities.IsKindOf(this.TabItem.Content, typeof(SymbolPalette));
            return (SymbolPalette)this.TabItem.Content;            
        }
        #endregion

        #region Initializing Methods

        private void InitializeCommands()
        {
            this.InitializeRenameCommands();
            this.InitializeModelCommands();
            this.InitializePropertiesViewCommands();
        }

        private void InitializeRenameCommands()
        {
            this.RenameLibraryCommand = new DelegateCommand(RenameLibrary);
            // Tab renaming is handed straight to the manager's method, with no edit-rights check
            // in this class.
            this.TabRenameCommand = new DelegateCommand(this.LibraryManagerViewModel.TabRename);
        }

        private void InitializeModelCommands()
        {
            // Each create command is enabled only when CanEditInLibraryViewSimType is true. A port
            // is created as a "Model" item with Classification set to PortTemplate.
            this.CreateModelCommand = new DelegateCommand(
                () => this.Library.CreateItemType("Model"),
                () => this.CanEditInLibraryViewSimType);
            this.CreatePortCommand = new DelegateCommand(
                () => this.Library.CreateItemType("Model", new Dictionary<string, string> { { "Classification", "PortTemplate" } }),
                () => this.CanEditInLibraryViewSimType);
            this.CreateFluidTypeCommand = new DelegateCommand(
                () => this.Library.CreateItemType("FluidType"),
                () => this.CanEditInLibraryViewSimType);
            this.CreateCurveTypeCommand = new DelegateCommand(
                () => this.Library.CreateItemType("CurveType"),
                () => this.CanEditInLibraryViewSimType);
            // Text editing for palette items is handled by a static helper and doesn't depend on
            // this instance.
            this.EditPaletteItemTextCommand = new DelegateCommand(LibraryViewModelMethods.EditPaletteItemText);
            this.RenamePaletteItemCommand = new DelegateCommand(this.RenamePaletteItem);            
            this.RightClickRenameCommand = new DelegateCommand(this.RightClickRename);
            this.RightMouseButtonDownCommand = new DelegateCommand(this.RightMouseButtonDown);
            this.PasteModelCommand = new DelegateCommand(this.PasteModelAction, this.CanExecutePasteOperation);
        }

        private void InitializePropertiesViewCommands()
        {
            this.LibraryPropertiesCommand = new DelegateCommand(
                    this.OpenProperties, this.CanExecuteOpenProperties);

            this.UpdateLibraryDescriptionCommand = new DelegateCommand(this.UpdateDescription);
        }

        #endregion

        #region Library Properties Changed
        /// <summary>
        /// A name change writes the tab header directly, so TabItem must be set before the
        /// library's name can change. Property names not listed here are ignored.
        /// </summary>
        private void LibraryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    this.TabItem.Header = this.Library.Name;
                    this.OnPropertyChanged("Name");
                    break;

                case "Description":
                    this.OnPropertyChanged("LibraryTooltip");
                    break;

                case "IsAssociatedLibrary":
                    this.SetLibraryVisibility();
                    break;
            }
        }

        #endregion Library Properties Changed

        #region Clean-up

        /// <summary>
        /// Reverses RegisterLibraryPaletteEvents and also detaches the item's context menu. The
        /// context menu must still be set when this is called.
        /// </summary>
        public void RemoveModelHandlers(LibraryPaletteItem libraryPaletteItem)
        {
            libraryPaletteItem.KeyDown -= this.SymbolPaletteItemKeyDown;
            libraryPaletteItem.MouseLeftButtonDown -= this.SymbolPaletteItemMouseLeftDown;
            this.ContextMenuManager.RemoveModelContextMenuHandlers(libraryPaletteItem.ContextMenu);
            libraryPaletteItem.ContextMenu.PlacementTarget = null;
            libraryPaletteItem.ContextMenu = null;
        }

        /// <summary>
        /// Called with change events from outside this class. Only HideLibraryObject changes
        /// visibility, because IsLibraryVisible depends on children's hidden flags.
        /// </summary>
        public void UpdateLibraryVisibility(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HideLibraryObject":
                    this.SetLibraryVisibility();
                    break;
            }
        }

        #endregion Clean-up

        /// <summary>
        /// Each rename attempt handles at most one error message through this handler, because the
        /// handler removes its own subscription right after validating.
        /// </summary>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            BindingExpressionHelper.ValidateText(key, message, false);
            ////If multiple tabs are open at once, the event needs to disconnected to avoid all tabs throwing a validation on
            ////the textboxes being used with the rename validation rule.
            this.LibraryManagerViewModel.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
        }
    }
}
