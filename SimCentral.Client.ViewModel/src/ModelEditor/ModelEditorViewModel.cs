/*
 * Edits one model template: the constructor builds a section view model from each of the model's
 * child collections, then builds the group view models and subscribes to the model, its groups,
 * its condition declarations and the client data access. User actions become calls on the model,
 * either `CreateObject` for new children or `UpdateValueOnServer` for type-level values, and the
 * resulting model notifications are forwarded to the view. The icon editor must exist before the
 * port section, and all sections must exist before the groups, because group view models and the
 * reorder service read the section collections. Rename and name-prefix requests keep the prior
 * value in `RenamedSimObjects` under a one-off key, so an error reply with that key can be shown
 * through the `IDataErrorInfo` indexer. `CleanUp` undoes the subscriptions, disposes the reorder
 * service and cleans up every section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    /// <summary>
    /// Model Editor View Model
    /// </summary>
    public class ModelEditorViewModel : EditorViewModelBase, IModelEditorViewModelBase, IEditorViewModelBase, IPortViewModelBase
    {
        #region private member variables

        /// <summary>
        ///     Selected Parameters
        /// </summary>
        IEnumerable selectedParameters;

        /// <summary>
        ///     Selected Variables
        /// </summary>
        IEnumerable selectedVariables;

        /// <summary>
        ///     Selected Equations
        /// </summary>
        IEnumerable selectedEquations;

        /// <summary>
        ///     Selected Conditions
        /// </summary>
        IEnumerable selectedConditions;

        /// <summary>
        ///     Selected Connections
        /// </summary>
        IEnumerable selectedConnections;

        /// <summary>
        ///     Selected Externals
        /// </summary>
        IEnumerable selectedExternals;

        /// <summary>
        ///     Selected Submodels
        /// </summary>
        IEnumerable selectedModels;

        /// <summary>
        ///     Selected Ports
        /// </summary>
        IEnumerable selectedPorts;

        /// <summary>
        ///     Selected Icons
        /// </summary>
        IEnumerable selectedIcons;

        /// <summary>
        ///     Selected Custom Messages
        /// </summary>
        IEnumerable selectedCustomMessages;
        /// <summary>
        /// Selected Groups
        /// </summary>
        IEnumerable selectedGroups;

        /// <summary>
        ///     The unique identifier
        /// </summary>
        string name;

        /// <summary>
        ///     Is Variable sorting allowed on grid
        /// </summary>
        bool variablesSequenceSortEnable;

        /// <summary>
        ///     Is Parameter sorting allowed on grid
        /// </summary>
        bool parametersSequenceSortEnable;

        /// <summary>
        ///     Is Equation sorting allowed on grid
        /// </summary>
        bool equationsSequenceSortEnable;

        /// <summary>
        ///     Is connection sorting allowed on grid
        /// </summary>
        bool connectionsSequenceSortEnable;

        /// <summary>
        ///     Is conditions sorting allowed on grid
        /// </summary>
        bool conditionsSequenceSortEnable;

        /// <summary>
        ///     Is models sorting allowed on grid
        /// </summary>
        bool modelsSequenceSortEnable;

        /// <summary>
        ///     Is externals sorting allowed on grid
        /// </summary>
        bool externalsSequenceSortEnable;

        /// <summary>
        ///     Is ports sorting allowed on grid
        /// </summary>
        bool portsSequenceSortEnable;

        /// <summary>
        ///     Is icons sorting allowed on grid
        /// </summary>
        bool iconsSequenceSortEnable;

        /// <summary>
        ///     Is custom message sorting allowed on grid
        /// </summary>
        bool customMessagesSequenceSortEnable;
        /// <summary>
        /// Is groups sorting allowed on grid
        /// </summary>
        bool groupsSequenceSortEnable;

        /// <summary>
        /// The port editior visibility
        /// </summary>
        Visibility portEditiorVisibility = Visibility.Visible;

        /// <summary>
        /// is the sign of port "-" is enabled
        /// </summary>
        bool isMinusSignEnabled;

        /// <summary>
        /// The flag to check whether the template listeners are registered or not.
        /// </summary>
        bool isTemplateListenersSet;

        /// <summary>
        /// The reorder service
        /// </summary>
        IReorderService reorderService;

        #endregion
        #region Properties

        /// <summary>
        /// Each section view model is assigned only in the constructor, and only when a model is
        /// passed. With a null model these properties stay null, and so do the collection
        /// properties that read through them.
        /// </summary>
        public VariableSectionViewModel VariableSectionViewModel
        {
            get;
        }

        public ParameterSectionViewModel ParameterSectionViewModel
        {
            get;
        }

        public ConditionSectionViewModel ConditionSectionViewModel
        {
            get;
        }

        public ConnectionSectionViewModel ConnectionSectionViewModel
        {
            get;
        }

        public EquationSectionViewModel EquationSectionViewModel
        {
            get;
        }

        public ExternalSectionViewModel ExternalSectionViewModel
        {
            get;
        }

        public CustomMessageSectionViewModel CustomMessageSectionViewModel
        {
            get;
        }

        public SubModelSectionViewModel SubModelSectionViewModel
        {
            get;
        }

        public PortSectionViewModel PortSectionViewModel
        {
            get;
        }

        /// <summary>
        /// These overrides hand the section collections to the base class, so base members see the
        /// same live collections as the sections.
        /// </summary>
        public override ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters => this.ParameterSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions => this.ConditionSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels => this.VariableSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages => this.CustomMessageSectionViewModel.ViewModelCollection;

        /// <summary>
        /// Created empty in the constructor, so it is never null. It is filled once in
        /// `SetModelTemplate` by copying the model's classification types and is not refreshed
        /// afterwards.
        /// </summary>
        public List<string> ClassificationTypes { get; }

        /// <summary>
        /// Local copy of the model name. `ModelPropertyChanged` refreshes it when the model's Name
        /// changes, and `DataAccessErrorMessageReceived` restores it when a rename fails. Setting
        /// it does not rename the model; renaming goes through `RenameModelTypeCommand`.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The getter falls back to false while no model is set. The setter writes straight to the
        /// model property rather than through `UpdateValueOnServer`, then raises its own
        /// notification. `ModelPropertyChanged` also raises this name when the model reports
        /// `HideLibraryObject`.
        /// </summary>
        public bool ModelHideChecked
        {
            get
            {
                return Model?.HideLibraryObject ?? false;
            }

            set
            {
                Model.HideLibraryObject = value;
                OnPropertyChanged("ModelHideChecked");
            }
        }

        /// <summary>
        /// The setter raises no notification of its own. It asks the server to change the value
        /// only when it differs from the model's. The view updates once the model raises
        /// `IsConnectionModel`, because `ModelPropertyChanged` forwards every model notification
        /// under the same name.
        /// </summary>
        public bool IsConnectionModel
        {
            get
            {
                return Model.IsConnectionModel;
            }

            set
            {
                if (Model.IsConnectionModel != value)
                {
                    Model.UpdateValueOnServer("IsConnectionModel", value);
                }
            }
        }

        /// <summary>
        /// Works like `IsConnectionModel`: the value goes to the server only when it differs, and
        /// the refresh arrives through the forwarded model notification.
        /// </summary>
        public bool IsReplaceableModel
        {
            get
            {
                return Model.IsReplaceableModel;
            }

            set
            {
                if (Model.IsReplaceableModel != value)
                {
                    Model.UpdateValueOnServer("IsReplaceableModel", value);
                }
            }
        }

        /// <summary>
        /// A fresh GUID string per editor instance, set only when a model is passed to the
        /// constructor.
        /// </summary>
        public string UniqueIdForName
        {
            get;
        }

        /// <summary>
        /// Recomputed from `ModelType` on every read. Nothing in this class raises a notification
        /// for it when `ModelType` changes in `ModelPropertyChanged`.
        /// </summary>
        public string LibraryName
        {
            get
            {
                return ExtractInformation.ExtractFields(ModelType, ExtractInformation.Field.LibraryName);
            }
        }

        /// <summary>
        /// The description
        /// </summary>
        public string TypeDescription
        {
            // Plain storage with no notification. It is set from the model in `SetModelTemplate`,
            // and `UpdateDescription` sets it before the server call.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name starting number.
        /// </summary>
        /// <value>
        /// The name starting number.
        /// </value>
        public int? NameStartingNumber
        {
            // Returns null when there is no model or the model has no number. The value always
            // comes from the model.
            get
            {
                return this.Model?.NameStartingNumber;
            }

            set
            {
                // Nothing is stored here. When the value differs from the model's, raising the
                // notification makes bound views read the getter again, which returns the model's
                // current number. Real changes reach the server through
                // `UpdateModelNameStartingNumberCommand`.
                if (Model.NameStartingNumber != value)
                {
                    this.OnPropertyChanged("NameStartingNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name prefix.
        /// </summary>
        /// <value>
        /// The name prefix.
        /// </value>
        public string NamePrefix
        {
            get
            {
                // Read through from the model, and null while no model is set.
                return this.Model?.NamePrefix;
            }

            set
            {
                // As with `NameStartingNumber`, the value is not stored. The notification makes
                // the view re-read the model's prefix. Changes go through
                // `UpdateModelNamePrefixCommand`, and any error text is exposed by the indexer
                // under "NamePrefix".
                if (Model.NamePrefix != value)
                {
                    this.OnPropertyChanged("NamePrefix");
                }
            }
        }

        /// <summary>
        ///     Equation Models collection
        /// </summary>
        /// <value>
        ///     The Equation Models.
        /// </value>
        public ObservableCollection<ModelEditorEquationViewModel> ModelEquations
        {
            get
            {
                // Alias for the equation section's collection. `SetupReorderService`,
                // `GetModelEditorViewModelCollections` and the condition refresh all read it.
                return this.EquationSectionViewModel.ViewModelCollection;
            }
        }


        /// <summary>
        ///     Selected Parameters
        /// </summary>
        public IEnumerable SelectedParameters
        {
            get
            {
                return selectedParameters;
            }

            set
            {
                // The selection is stored, then forwarded to the reorder service under
                // "ParameterSectionViewModel". That key must match the dictionary key in
                // `SetupReorderService`, or the selection would not pair with any collection.
                selectedParameters = value;
                this.SetSelectedItemForReorder(value, "ParameterSectionViewModel");
            }
        }

        public IReorderService ReorderService
        {
            get
            {
                // The service is built on the first read, which normally comes from the first
                // selection change. `CleanUp` disposes it and sets the field back to null, so a
                // later read builds a new one.
                if (reorderService == null)
                {
                    SetupReorderService();
                }

                return reorderService;
            }
        }

        /// <summary>
        ///     Selected Variables
        /// </summary>
        public IEnumerable SelectedVariables
        {
            get
            {
                return selectedVariables;
            }

            set
            {
                // Forwarded under "VariableSectionViewModel", the same key `SetupReorderService`
                // gives the variable collection.
                selectedVariables = value;
                this.SetSelectedItemForReorder(value, "VariableSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Equations
        /// </summary>
        public IEnumerable SelectedEquations
        {
            get
            {
                return selectedEquations;
            }

            set
            {
                // Forwarded under "EquationSectionViewModel", which pairs with `ModelEquations` in
                // the reorder dictionary.
                selectedEquations = value;
                this.SetSelectedItemForReorder(value, "EquationSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Conditions
        /// </summary>
        public IEnumerable SelectedConditions
        {
            get
            {
                return selectedConditions;
            }

            set
            {
                // Forwarded under "ConditionSectionViewModel", which pairs with
                // `ModelEditorConditions`.
                selectedConditions = value;
                this.SetSelectedItemForReorder(value, "ConditionSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Connections
        /// </summary>
        public IEnumerable SelectedConnections
        {
            get
            {
                return selectedConnections;
            }

            set
            {
                // Forwarded under "ConnectionSectionViewModel", which pairs with
                // `ModelEditorConnections`.
                selectedConnections = value;
                this.SetSelectedItemForReorder(value, "ConnectionSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Externals
        /// </summary>
        public IEnumerable SelectedExternals
        {
            get
            {
                return selectedExternals;
            }

            set
            {
                // Forwarded under "ExternalSectionViewModel", which pairs with
                // `ModelEditorExternals`.
                selectedExternals = value;
                this.SetSelectedItemForReorder(value, "ExternalSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Models
        /// </summary>
        public IEnumerable SelectedModels
        {
            get
            {
                return selectedModels;
            }

            set
            {
                // Forwarded under "SubModelSectionViewModel", which pairs with the submodel
                // collection `ModelsEditorViewModels`.
                selectedModels = value;
                this.SetSelectedItemForReorder(value, "SubModelSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Ports
        /// </summary>
        public IEnumerable SelectedPorts
        {
            get
            {
                return selectedPorts;
            }

            set
            {
                // Forwarded under "PortSectionViewModel", which pairs with
                // `PortsEditorViewModels`.
                selectedPorts = value;
                this.SetSelectedItemForReorder(value, "PortSectionViewModel");
            }
        }

        /// <summary>
        ///     Selected Icons
        /// </summary>
        public IEnumerable SelectedIcons
        {
            get
            {
                return selectedIcons;
            }

            set
            {
                // Without an icon editor the new selection is dropped, and the previous value
                // stays in the field. The local visibility flags are updated first, then the icon
                // editor gets the selection along with the port view models, and finally the
                // reorder service gets it under "Icons".
                if (IconsEditor != null)
                {
                    selectedIcons = value;
                    this.UpdateSelectedIcon(value.Cast<IxvotoViewModelBase>().ToList());
                    IconsEditor.UpdateSelectedIcon(value.Cast<IxvotoViewModelBase>().ToList(), PortsEditorViewModels);
                    this.SetSelectedItemForReorder(value, "Icons");
                }
            }
        }

        /// <summary>
        ///     Selected CustomMessages
        /// </summary>
        public IEnumerable SelectedCustomMessages
        {
            get
            {
                return selectedCustomMessages;
            }

            set
            {
                // Forwarded under "CustomMessageSectionViewModel", which pairs with
                // `ModelEditorCustomMessages`.
                selectedCustomMessages = value;
                this.SetSelectedItemForReorder(value, "CustomMessageSectionViewModel");
            }
        }

        /// <summary>
        /// Gets or sets the selected groups.
        /// </summary>
        /// <value>
        /// The selected groups.
        /// </value>
        public IEnumerable SelectedGroups
        {
            get
            {
                return selectedGroups;
            }

            set
            {
                // Forwarded under "Groups", which pairs with the base class's `ModelEditorGroups`
                // collection in the reorder dictionary.
                selectedGroups = value;
                this.SetSelectedItemForReorder(value, "Groups");
            }
        }

        /// <summary>
        ///     Connection Models collection
        /// </summary>
        /// <value>
        ///     The Connection Models.
        /// </value>
        public ObservableCollection<ModelEditorConnectionViewModel> ModelEditorConnections
        {
            get
            {
                // The connection section's collection, which the reorder service and the composite
                // child list both use.
                return this.ConnectionSectionViewModel.ViewModelCollection;
            }
        }

        /// <summary>
        ///     Models Editor Models
        /// </summary>
        public ObservableCollection<ModelEditorModelViewModel> ModelsEditorViewModels
        {
            get
            {
                // The submodel rows. `GetModelViewModel` indexes this collection for the
                // "ModelGrid" grid.
                return this.SubModelSectionViewModel.ViewModelCollection;
            }
        }

        /// <summary>
        ///     Ports Editor Models
        /// </summary>
        public ObservableCollection<ModelEditorModelViewModel> PortsEditorViewModels
        {
            get
            {
                // The port rows. `GetModelViewModel` indexes this collection for any grid other
                // than "ModelGrid", and `RemoveModelTemplateChildrenListeners` walks it.
                return this.PortSectionViewModel.ViewModelCollection;
            }
        }

        /// <summary>
        ///     External model collection
        /// </summary>
        /// <value>
        ///     The External Models.
        /// </value>
        public ObservableCollection<ModelEditorExternalViewModel> ModelEditorExternals
        {
            get
            {
                return this.ExternalSectionViewModel.ViewModelCollection;
            }
        }

        /// <summary>
        ///     Icon Editor Models
        /// </summary>
        public ObservableCollection<ModelEditorIconViewModel> IconsViewModels
        {
            get
            {
                // Returns null when no icon editor has been set. The reorder dictionary and the
                // composite collection then receive null for icons.
                if (IconsEditor == null)
                {
                    return null;
                }

                return IconsEditor.IconsViewModels;
            }
        }

        /// <summary>
        ///     Sequency sorting for variable
        /// </summary>
        public bool VariablesSequenceSortEnable
        {
            get
            {
                return variablesSequenceSortEnable;
            }

            // This setter and the other sequence-sort setters below raise their notification on
            // every assignment, even when the value does not change.
            set
            {
                variablesSequenceSortEnable = value;
                this.OnPropertyChanged("VariablesSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for parameter
        /// </summary>
        public bool ParametersSequenceSortEnable
        {
            get
            {
                return parametersSequenceSortEnable;
            }

            set
            {
                parametersSequenceSortEnable = value;
                this.OnPropertyChanged("ParametersSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for connections
        /// </summary>
        public bool ConnectionsSequenceSortEnable
        {
            get
            {
                return connectionsSequenceSortEnable;
            }

            set
            {
                connectionsSequenceSortEnable = value;
                this.OnPropertyChanged("ConnectionsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for conditions
        /// </summary>
        public bool ConditionsSequenceSortEnable
        {
            get
            {
                return conditionsSequenceSortEnable;
            }

            set
            {
                conditionsSequenceSortEnable = value;
                this.OnPropertyChanged("ConditionsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for equations
        /// </summary>
        public bool EquationsSequenceSortEnable
        {
            get
            {
                return equationsSequenceSortEnable;
            }

            set
            {
                equationsSequenceSortEnable = value;
                this.OnPropertyChanged("EquationsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for externals
        /// </summary>
        public bool ExternalsSequenceSortEnable
        {
            get
            {
                return externalsSequenceSortEnable;
            }

            set
            {
                externalsSequenceSortEnable = value;
                this.OnPropertyChanged("ExternalsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for Models
        /// </summary>
        public bool ModelsSequenceSortEnable
        {
            get
            {
                return modelsSequenceSortEnable;
            }

            set
            {
                modelsSequenceSortEnable = value;
                this.OnPropertyChanged("ModelsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for Ports
        /// </summary>
        public bool PortsSequenceSortEnable
        {
            get
            {
                return portsSequenceSortEnable;
            }

            set
            {
                portsSequenceSortEnable = value;
                this.OnPropertyChanged("PortsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for icons
        /// </summary>
        public bool IconsSequenceSortEnable
        {
            get
            {
                return iconsSequenceSortEnable;
            }

            set
            {
                iconsSequenceSortEnable = value;
                this.OnPropertyChanged("IconsSequenceSortEnable");
            }
        }

        /// <summary>
        ///     Sequency sorting for message
        /// </summary>
        public bool CustomMessagesSequenceSortEnable
        {
            get
            {
                return customMessagesSequenceSortEnable;
            }

            set
            {
                customMessagesSequenceSortEnable = value;
                this.OnPropertyChanged("CustomMessagesSequenceSortEnable");
            }
        }


        /// <summary>
        /// Gets or sets the port editior visibility.
        /// </summary>
        /// <value>
        /// The port editior visibility.
        /// </value>
        public Visibility PortEditiorVisibility
        {
            get
            {
                return portEditiorVisibility;
            }

            set
            {
                // `SetProperty` handles the storing and notifying. `UpdateSelectedIcon` writes
                // this property when the icon selection count changes.
                this.SetProperty(ref portEditiorVisibility, value, "PortEditiorVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [minus sign enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [minus sign enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsMinusSignEnabled
        {
            get
            {
                return isMinusSignEnabled;
            }

            set
            {
                // `UpdateSelectedIcon` sets this to whether at least one icon is left unselected.
                this.SetProperty(ref isMinusSignEnabled, value, "IsMinusSignEnabled");
            }
        }

        /// <summary>
        /// Sequency sorting for groups
        /// </summary>
        public bool GroupsSequenceSortEnable
        {
            get
            {
                return groupsSequenceSortEnable;
            }
            set
            {
                groupsSequenceSortEnable = value;
                OnPropertyChanged("GroupsSequenceSortEnable");
            }
        }

        public bool CanEditModelLibrary
        {
            get
            {
                // Evaluated on each read through the base `IsEditable` check with false as its
                // second argument. No notification is raised here when the answer changes.
                return IsEditable(Model, false);
            }
        }

        public string NamePrefixError
        {
            // Holds text only while `DataAccessErrorMessageForNamePrefix` raises the "NamePrefix"
            // notification, then is reset to null. The indexer reads it.
            get;
            set;
        }

        #endregion

        #region Constructors

        /// <summary>
        ///     Constructor that takes the cloned model from external
        /// </summary>
        /// <param name="newModel">The model to edit</param>
        /// <param name="clientDataModel">The client data model</param>
        public ModelEditorViewModel(IModel newModel, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            // Created before the null check, so the list exists even when no model is passed.
            ClassificationTypes = new List<string>();

            // With a null model, only the classification list and the commands are set up. No
            // sections, listeners or name are created.
            if (newModel != null)
            {
                UniqueIdForName = Guid.NewGuid().ToString();
                Model = newModel;
                // The same model object also serves as the graphical template in the base class.
                GraphicalTemplate = newModel;

                VariableSectionViewModel = new VariableSectionViewModel(ClientDataModel, newModel.Variables);
                ParameterSectionViewModel = new ParameterSectionViewModel(ClientDataModel, newModel.Parameters);
                ConditionSectionViewModel = new ConditionSectionViewModel(ClientDataModel, newModel.ConditionDeclarations, this);
                ConnectionSectionViewModel = new ConnectionSectionViewModel(ClientDataModel, newModel.Connections);
                EquationSectionViewModel = new EquationSectionViewModel(ClientDataModel, newModel.Equations);
                ExternalSectionViewModel = new ExternalSectionViewModel(ClientDataModel, newModel.Externals);
                CustomMessageSectionViewModel = new CustomMessageSectionViewModel(ClientDataModel, newModel.CustomMessages);
                SubModelSectionViewModel = new SubModelSectionViewModel(ClientDataModel, newModel.Submodels);
                // The icon editor has to exist before the port section is built, because the port
                // section receives `IconsEditor` as an argument.
                SetIconEditor();
                PortSectionViewModel = new PortSectionViewModel(ClientDataModel, newModel.PortDeclarations, IconsEditor);
                // Must run after every section exists. `FillModelItems` builds group view models
                // from composite collections that read each section's collection.
                SetModelTemplate();
            }

            // Runs whether or not a model was passed, so the command properties are always
            // assigned.
            this.InitializeCommands();
        }

        #endregion

        #region Private Methods

        private void SetupReorderService()
        {
            // Each key here must equal the string one of the `Selected*` setters passes to
            // `SetSelectedItemForReorder`. For example, `SelectedPorts` sends
            // "PortSectionViewModel", which selects `PortsEditorViewModels`. The live collections
            // are passed as they are, so reordering sees later additions. The icon entry is null
            // when there is no icon editor.
            var eBVMCols = 
            new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>>
            {
                { "ParameterSectionViewModel", this.ModelEditorParameters },
                { "VariableSectionViewModel", this.VariableSectionViewModel.ViewModelCollection },
                { "ConditionSectionViewModel", this.ModelEditorConditions },
                { "ConnectionSectionViewModel", this.ModelEditorConnections },
                { "EquationSectionViewModel", this.ModelEquations },
                { "ExternalSectionViewModel", this.ModelEditorExternals },
                { "SubModelSectionViewModel", this.ModelsEditorViewModels },
                { "PortSectionViewModel", this.PortsEditorViewModels },
                { "CustomMessageSectionViewModel", this.ModelEditorCustomMessages },
                { "Groups", this.ModelEditorGroups },
                { "Icons", this.IconsViewModels }
            };

            // The service gets the section collections together with the model that owns the
            // items.
            this.reorderService = new ReorderService(eBVMCols, this.Model);
        }

        /// <summary>
        /// Sets the model template.
        /// </summary>
        private void SetModelTemplate()
        {
            // Groups are built before listeners are attached, so the model's existing groups are
            // not added a second time by `GroupsCollectionChanged`.
            FillModelItems();

            // The flag is still false during construction, so this call registers the listeners.
            // Setting the flag right after stops a later call to `AddModelTemplateListeners` from
            // subscribing twice.
            AddModelTemplateListeners();

            isTemplateListenersSet = true;
            // Asks the model to request server validation of itself, once the listeners are in
            // place.
            Model.RequestServerValidation(Model);

            // Adds the model's classification types to the list. This runs only from the
            // constructor, so the list is not duplicated.
            Model.ClassificationTypes.ForEach(item => ClassificationTypes.Add(item));
            Name = Model.Name;
            TypeDescription = Model.Description;
            // `ModelType` is assigned last. Until then `ModelPropertyChanged` skips its name, key
            // and hide handling and only forwards events.
            ModelType = Model.PrimaryKeyInfo.FullName;

        }

        /// <summary>
        /// Sets the icon editor.
        /// </summary>
        public void SetIconEditor()
        {
            // Sets up the icon editor for the "ModelEditor" context, then runs the base class's
            // `InitializeCommands` rather than this class's sealed override, which the constructor
            // calls later.
            this.SetIcon("ModelEditor");
            base.InitializeCommands();
        }

        /// <summary>
        /// Adds the model template listeners.
        /// </summary>
        public void AddModelTemplateListeners()
        {
            // Registration happens only while the flag is false. `SetModelTemplate` sets the flag
            // after the first registration, and `RemoveModelTemplateListeners` clears it, so add
            // and remove calls must alternate to avoid duplicate handlers.
            if (!isTemplateListenersSet)
            {
                this.RegisterModelTemplateEvents();
                this.RegisterRoleChangeEvents();
            }
        }

        /// <summary> 
        /// Registers the model template events
        /// </summary> 
        private void RegisterModelTemplateEvents()
        {
            // Conditions, model properties, groups and the data-access queue length are watched
            // here. Each subscription has a matching unsubscribe in
            // `UnregisterModelTemplateEvents`.
            this.Model.ConditionDeclarations.CollectionChanged += this.ConditionsCollectionChanged;
            this.Model.PropertyChanged += this.ModelPropertyChanged;
            this.Model.Groups.CollectionChanged += GroupsCollectionChanged;
            ClientDataModel.ClientDataAccess.PropertyChanged += ClientDataAccessPropertyChanged;
        }

        /// <summary>
        /// Removes the model template listeners.
        /// </summary>
        public void RemoveModelTemplateListeners()
        {
            // Requires a model. Clearing the flag first lets `AddModelTemplateListeners` register
            // again afterwards. This class's own handlers are removed first, then the port and
            // group child listeners, then the role-change events.
            AssertUtilities.IsNotNull(this.Model);

            isTemplateListenersSet = false;

            this.UnregisterModelTemplateEvents();

            this.RemoveModelTemplateChildrenListeners();

            this.UnregisterRoleChangeEvents();

        }

        /// <summary>
        /// Unregisters the model template events
        /// </summary>
        private void UnregisterModelTemplateEvents()
        {
            // Besides removing this class's four handlers, this calls `CleanUp` on each section
            // view model. After this the sections should not be reused.
            ClientDataModel.ClientDataAccess.PropertyChanged -= ClientDataAccessPropertyChanged;

            this.Model.Groups.CollectionChanged -= GroupsCollectionChanged;

            CustomMessageSectionViewModel.CleanUp();

            this.Model.PropertyChanged -= this.ModelPropertyChanged;

            ExternalSectionViewModel.CleanUp();

            SubModelSectionViewModel.CleanUp();

            ConnectionSectionViewModel.CleanUp();

            this.Model.ConditionDeclarations.CollectionChanged -= this.ConditionsCollectionChanged;

            ConditionSectionViewModel.CleanUp();

            ParameterSectionViewModel.CleanUp();

            EquationSectionViewModel.CleanUp();

            VariableSectionViewModel.CleanUp();

            PortSectionViewModel.CleanUp();
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public override void CleanUp()
        {
            // The reorder service is disposed and cleared first, so `ReorderService` builds a
            // fresh one if it is read again. The icon editor is cleaned up before the model
            // listeners, and the base cleanup runs last.
            if (reorderService != null)
            {
                reorderService.Dispose();
                reorderService = null;
            }

            if (IconsEditor != null)
            {
                IconsEditor.CleanUp();
            }

            this.RemoveModelTemplateListeners();

            base.CleanUp();
        }

        /// <summary>
        /// Removes the model template children listeners.
        /// </summary>
        private void RemoveModelTemplateChildrenListeners()
        {
            // Only port and group view models get explicit listener removal here. The other rows
            // are left to their sections' `CleanUp` calls in `UnregisterModelTemplateEvents`.
            foreach (ModelEditorModelViewModel modelEditorModelViewModel in this.PortsEditorViewModels)
            {
                modelEditorModelViewModel.RemoveModelTemplateListeners();
            }

            foreach (EditorBaseGroupViewModel groupViewModel in this.ModelEditorGroups)
            {
                groupViewModel.RemoveGroupTemplateListeners();
            }

        }
        /// <summary>
        /// FillModelItems
        /// </summary>
        private void FillModelItems()
        {   
            // At present this fills only the groups. The other item kinds come from the section
            // view models built in the constructor.
            AddGroups();
        }

        /// <summary>
        /// Adds this model's child groups into ModelEditorGroups
        /// </summary>
        private void AddGroups()
        {
            // Each group view model gets its own new `CompositeCollection` over the section
            // collections, so it sees rows added to any section later.
            foreach (IGroup group in Model.Groups)
            {
                var groupVM = new EditorBaseGroupViewModel(group, ClientDataModel, GetModelEditorViewModelCollections());
                this.ModelEditorGroups.Add(groupVM);
            }
        }

        /// <summary>
        /// Gets all model editor children which can be associated with a condition
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ModelEditorBaseViewModel> GetModelEditorChildrenWhichMayBeAssociatedWithCondition()
        {
            // A lazy iterator over the live child rows of every kind that can refer to a
            // condition, returned kind by kind in a fixed order. Parameters and conditions are not
            // included. Each call walks the collections as they are at that moment.
            foreach (var varModel in this.ModelEditorVarModels)
            {
                yield return varModel;
            }

            foreach (var equation in this.ModelEquations)
            {
                yield return equation;
            }

            foreach (var model in this.ModelsEditorViewModels)
            {
                yield return model;
            }

            foreach (var port in this.PortsEditorViewModels)
            {
                yield return port;
            }

            foreach (var external in this.ModelEditorExternals)
            {
                yield return external;
            }

            foreach (var connection in this.ModelEditorConnections)
            {
                yield return connection;
            }

            foreach (var icon in this.IconsViewModels)
            {
                yield return icon;
            }

            foreach (var customMessage in this.ModelEditorCustomMessages)
            {
                yield return customMessage;
            }
        }

        /// <summary>
        /// Gets model editor view model collections for parent model.
        /// It will get all the collections in the list order in which it should be displayed for parent model view.
        /// </summary>
        /// <returns></returns>
        private CompositeCollection GetModelEditorViewModelCollections()
        {
            // A new composite is built on every call. Its containers wrap the live section
            // collections, so later changes show through. The fixed order (variables, equations,
            // submodels, ports, externals, connections, icons, custom messages, parameters) is the
            // order a group's parent-model view lists them in.
            var viewModels = new CompositeCollection();

            var variableViewModels = new CollectionContainer { Collection = ModelEditorVarModels };
            var equationViewModels = new CollectionContainer { Collection = ModelEquations };
            var modelViewModels = new CollectionContainer { Collection = ModelsEditorViewModels };
            var portViewModels = new CollectionContainer { Collection = PortsEditorViewModels };
            var externalViewModels = new CollectionContainer { Collection = ModelEditorExternals };
            var connectionViewModels = new CollectionContainer { Collection = ModelEditorConnections };
            var iconViewModels = new CollectionContainer { Collection = IconsViewModels };
            var customMessageViewModels = new CollectionContainer { Collection = ModelEditorCustomMessages };
            var parameterViewModels = new CollectionContainer { Collection = ModelEditorParameters };

            viewModels.Add(variableViewModels);
            viewModels.Add(equationViewModels);
            viewModels.Add(modelViewModels);
            viewModels.Add(portViewModels);
            viewModels.Add(externalViewModels);
            viewModels.Add(connectionViewModels);
            viewModels.Add(iconViewModels);
            viewModels.Add(customMessageViewModels);
            viewModels.Add(parameterViewModels);
            return viewModels;
        }
        /// <summary>
        /// Handle changes to the model editor conditions collection.
        /// </summary>
        private void ConditionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the model's condition declarations, including add, remove or reset,
            // triggers a full refresh of the rows that may show conditions.
            this.RefreshConditionsListOnViewModels();

        }

        /// <summary>
        /// Refreshes the conditions list on view models.
        /// </summary>
        public override void RefreshConditionsListOnViewModels()
        {
            // Raising "Conditions" on every child row makes bound condition pickers fetch the
            // current list again, so a new or removed condition appears in each row.
            foreach (ModelEditorBaseViewModel viewModel in this.GetModelEditorChildrenWhichMayBeAssociatedWithCondition())
            {
                viewModel.OnPropertyChanged("Conditions");
            }
        }

        private void GroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps `ModelEditorGroups` in step with the model's groups. Add creates a view model
            // only when none wraps the same group object, so duplicate notices do nothing. Remove
            // detaches the matching view model before dropping it, and when no match is found the
            // null lookup removes nothing. Reset detaches and clears all of them. Other actions
            // change no rows.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IGroup item in e.NewItems)
                    {
                        if (ModelEditorGroups.FirstOrDefault(m => m.Group == item) == null)
                        {
                            this.ModelEditorGroups.Add(new EditorBaseGroupViewModel(item, this.ClientDataModel, GetModelEditorViewModelCollections()));
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IGroup item in e.OldItems)
                    {
                        var oldGVM = ModelEditorGroups.FirstOrDefault(m => m.Group == item);
                        oldGVM?.RemoveGroupTemplateListeners();
                        ModelEditorGroups.Remove(oldGVM);
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (EditorBaseGroupViewModel groupViewModel in this.ModelEditorGroups)
                    {
                        groupViewModel.RemoveGroupTemplateListeners();
                    }

                    ModelEditorGroups.Clear();
                    break;
            }

            // Runs after every group change, whatever the action, so variable and parameter rows
            // refresh their group choices.
            RefreshGroupInVariablesAndParameters();
        }

        private void RefreshGroupInVariablesAndParameters()
        {
            // Only variables and parameters are told that "Groups" changed. Other row kinds are
            // not refreshed here.
            foreach (var variables in ModelEditorVarModels)
            {
                variables.OnPropertyChanged("Groups");
            }

            foreach (var parameters in ModelEditorParameters)
            {
                parameters.OnPropertyChanged("Groups");
            }
        }

        #endregion

        #region ICommand Methods & Properties

        /// <summary>
        ///     Initializes the commands.
        /// </summary>
        public sealed override void InitializeCommands()
        {
            //Add commands Delegate definition
            this.AddVariableCommand = new DelegateCommand(this.AddVariable);
            // Each add command calls the matching method below. The move commands are not assigned
            // in this method.
            this.AddParameterCommand = new DelegateCommand(this.AddParameter);
            this.AddConditionCommand = new DelegateCommand(this.AddCondition);
            this.AddConnectionCommand = new DelegateCommand(this.AddConnection);
            this.AddEquationCommand = new DelegateCommand(this.AddEquation);
            this.AddModelCommand = new DelegateCommand(this.AddModel);
            this.AddConditionalIconCommand = new DelegateCommand(this.AddConditionalIcon);
            this.RenameModelTypeCommand = new DelegateCommand(this.RenameModelType);
            this.UpdateModelDescriptionCommand = new DelegateCommand(this.UpdateModelTypeDescription);
            this.UpdateModelNamePrefixCommand = new DelegateCommand(this.UpdateModelTypeNamePrefix);
            this.UpdateModelNameStartingNumberCommand = new DelegateCommand(this.UpdateModelTypeNameStartingNumber);
            this.AddPortsCommand = new DelegateCommand(this.AddPort);
            this.AddExternalCommand = new DelegateCommand(this.AddExternal);
            this.AddCustomMessageCommand = new DelegateCommand(this.AddCustomMessage);
            this.AddGroupCommand = new DelegateCommand(this.AddGroup);
            
        }

        /// <summary>
        ///     Variable Table toolbar Addressing 
        /// </summary>
        public ICommand AddVariableCommand
        {
            // The add commands have private setters and are assigned only in `InitializeCommands`.
            get;
            private set;
        }

        /// <summary>
        ///     Parameter Table toolbar Addressing 
        /// </summary>
        public ICommand AddParameterCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Condition Table toolbar Addressing 
        /// </summary>
        public ICommand AddConditionCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Connection Table toolbar Addressing 
        /// </summary>
        public ICommand AddConnectionCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Equations Table toolbar Addressing 
        /// </summary>
        public ICommand AddEquationCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Externals Table toolbar Addressing 
        /// </summary>
        public ICommand AddExternalCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Move up the current table rows
        /// </summary>
        public ICommand MoveUpCommand
        {
            // This command and the other move commands below have public setters and are not
            // assigned anywhere in this class, so they stay null unless set from outside.
            get;
            set;
        }

        /// <summary>
        ///     Move down the current table rows
        /// </summary>
        public ICommand MoveDownCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Move to first the current table rows
        /// </summary>
        public ICommand MoveFirstCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Move to last the current table rows
        /// </summary>
        public ICommand MoveLastCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Models Table toolbar Addressing
        /// </summary>
        public ICommand AddModelCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Add ConditionalIcon Command
        /// </summary>
        public ICommand AddConditionalIconCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Rename ModelType command
        /// </summary>
        public ICommand RenameModelTypeCommand
        {
            // Unlike the add commands, the four model-type update commands have public setters,
            // although `InitializeCommands` assigns them.
            get;
            set;
        }

        /// <summary>
        ///     Updates ModelType description
        /// </summary>
        public ICommand UpdateModelDescriptionCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Updates ModelType namePrefix
        /// </summary>
        public ICommand UpdateModelNamePrefixCommand
        {
            get;
            set;
        }

        /// <summary>
        ///     Updates ModelType NameStartingNumber
        /// </summary>
        public ICommand UpdateModelNameStartingNumberCommand
        {
            get;
            set;
        }


        /// <summary>
        ///     Ports Table toolbar Addressing
        /// </summary>
        public ICommand AddPortsCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     CustomMessage Table toolbar Addressing 
        /// </summary>
        public ICommand AddCustomMessageCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Addgroup Command
        /// </summary>
        public ICommand AddGroupCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Set Selected item for reorder
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        private void SetSelectedItemForReorder(IEnumerable value, string parameter)
        {
            // Every selected item is cast to the common view model base type; an item of another
            // type throws `InvalidCastException` during the cast. Reading `ReorderService` here
            // builds the service on the first selection.
            this.ReorderService.SetSelectedItems(parameter, value.Cast<IxvotoViewModelBase>());
        }

        /// <summary>
        ///     Method which adds a model to the Model Addressing
        /// </summary>
        /// <param name="parameter"></param>
        private void AddModel(object parameter)
        {
            // A dropped or selected template is treated as an `IModel` and added only if
            // `CanAddSubmodel` accepts it for this model. With no parameter, an empty submodel
            // with no template name is created.
            if (parameter != null)
            {
                var selectedModel = (IModel)parameter;
                if (ModelEditorViewModelMethods.CanAddSubmodel(selectedModel, this.Model))
                {
                    this.CreateAndUpdateModel(selectedModel, "ModelTemplate");
                }
            }
            else
            {
                CreateAndUpdateModel(null, "ModelTemplate");
            }
        }

        /// <summary>
        ///     Method which add new conditional icon to the collection
        /// </summary>
        /// <param name="parameter"></param>
        private void AddConditionalIcon(object parameter)
        {
            // Looks up the model's "Icons" graphical object and updates it with one string entry
            // and one integer entry, both keyed "New", and no double entries. The server performs
            // the addition.
            var iconsNode = Model.GetGraphicalObject("Icons");
            var stringProperties = new Dictionary<string, string> { { "New", string.Empty } };
            var integerProperties = new Dictionary<string, int> { { "New", -1 } };
            var doubleProperties = new Dictionary<string, double>();
            iconsNode.UpdateGraphicalObject(stringProperties, integerProperties, doubleProperties);
        }

        /// <summary>
        ///     Method which add new port command to the collection
        /// </summary>
        /// <param name="parameter"></param>
        private void AddPort(object parameter)
        {
            if (parameter != null)
            {
                // Asserts that the parameter is a `PortTemplate` before the cast. The template is
                // added only if `CanAddPort` accepts it.
                AssertUtilities.IsKindOf(parameter, typeof(PortTemplate));

                var portModel = (PortTemplate)parameter;
                if (CanAddPort(portModel))
                {
                    this.CreateAndUpdateModel(portModel, "PortTemplate");
                }
            }
            else
            {
                // With no template, a port instance is created with no template name.
                CreateAndUpdateModel(null, "PortTemplate");
            }
        }


        /// <summary>
        /// Creates the and update model.
        /// </summary>
        /// <param name="selectedPortTemplate">The selected port template.</param>
        /// <param name="instanceType">Type of the instance.</param>
        private void CreateAndUpdateModel(IModel selectedPortTemplate, string instanceType)
        {
            // Every new instance starts with all six geometry values at zero. Its classification
            // comes from the caller: "ModelTemplate" for submodels and "PortTemplate" for ports.
            var doubleProperties = new Dictionary<string, double>
            {
                { "X", 0 },
                { "Y", 0 },
                { "Z", 0 },
                { "Rotation", 0 },
                { "Height", 0 },
                { "Width", 0 }
            };

            var stringProperties = new Dictionary<string, string> { { "Classification", instanceType } };
            // Null when no template is given. For example, `AddPort(null)` leads to
            // `CreateObject("Model", null, the zero geometry, Classification "PortTemplate")`.
            var modelName = selectedPortTemplate?.PrimaryKeyInfo.FullName;

            this.Model.CreateObject("Model", modelName, doubleProperties, stringProperties);

        }

        /// <summary>
        ///     Method which renames the ModelType
        /// </summary>
        /// <param name="parameter"></param>
        public void RenameModelType(object parameter)
        {
            // The parameter is asserted to be a string. The rename is sent only when a model
            // exists and `NameCanBeChanged` accepts the new name against the current one.
            var paramString = parameter as string;
            AssertUtilities.IsNotNull(paramString);
            string newModelName = paramString;
            if (this.Model != null && IxvotoViewModelBase.NameCanBeChanged(newModelName, this.Model.Name))
            {
                // The error handler is attached before the request is sent, so an error reply
                // cannot arrive before the handler exists. The handler detaches itself on its
                // first call.
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
                this.SimObjectRename(newModelName, this.Model, "Rename");
            }

        }

        /// <summary>
        ///     Method which updates ModelType Description
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateModelTypeDescription(object parameter)
        {
            // A non-string parameter becomes null and is passed on to `UpdateDescription` as such.
            string newDescription = parameter as string;
            this.UpdateDescription(newDescription);
        }

        /// <summary>
        ///     Method which updates ModelType NamePrefix
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateModelTypeNamePrefix(object parameter)
        {
            string newNamePrefix = parameter as string;
            // Nothing is sent when the prefix is unchanged. Otherwise the error handler is
            // attached first, the old prefix is stored under a new GUID key, and the same key goes
            // with the server update, so an error reply can be matched to this request.
            if (this.Model.NamePrefix != newNamePrefix)
            {
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageForNamePrefix;
                var key = Guid.NewGuid().ToString();
                this.SetNamePrefix(key);
                this.Model.UpdateValueOnServer("NamePrefix", newNamePrefix, key);
            }
        }

        private void SetNamePrefix(string uniqueId)
        {
            // Clearing the shared dictionary first leaves a single entry, holding the prefix in
            // effect before the update, under this request's key.
            this.RenamedSimObjects.Clear();
            this.RenamedSimObjects[uniqueId] = this.Model.NamePrefix;
        }

        private void DataAccessErrorMessageForNamePrefix(string key, string message)
        {
            // The handler detaches on the first error message it receives, whichever key that
            // message carries. A non-matching or empty message leaves the error state untouched.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageForNamePrefix;
            if (this.RenamedSimObjects.ContainsKey(key) && !string.IsNullOrEmpty(message))
            {
                // The error text is set only while the "NamePrefix" notification is raised, so the
                // indexer reports it to the view during that refresh. The view also re-reads the
                // model's prefix. The error is then cleared and the key removed.
                this.NamePrefixError = message;
                this.OnPropertyChanged("NamePrefix");
                this.NamePrefixError = null;
                this.RenamedSimObjects.Remove(key);
            }
        }

        /// <summary>
        ///     Method which updates ModelType NameStartingNumber
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateModelTypeNameStartingNumber(object parameter)
        {
            int nameStartingNumber;

            // Only positive whole numbers are sent, and only when they differ from the model's.
            // For example, "5" is sent when the model holds 3, while "5" is not sent when the
            // model already holds 5.
            if (int.TryParse(parameter.ToString(), out nameStartingNumber) && nameStartingNumber > 0)
            {
                if (Model.NameStartingNumber != nameStartingNumber)
                {                    
                        Model.UpdateValueOnServer("NameStartingNumber", nameStartingNumber);                    
                }
            }
            else if (string.IsNullOrEmpty(parameter.ToString()))
            {
                Model.UpdateValueOnServer("NameStartingNumber", string.Empty);
            }
            else
            {
                // Any other entry, for example "0", "-2" or "abc", is not sent. The notification
                // makes the view show the model's value again.
                OnPropertyChanged("NameStartingNumber");
            }
            
        }
        private void UpdateDescription(string newDescription)
        {
            // Nothing happens when the description is unchanged. Otherwise the local copy is
            // updated at once, before the server round trip.
            if (Model.Description != newDescription)
            {
                TypeDescription = newDescription;
                Model.UpdateValueOnServer("Description", newDescription);
            }

        }

        /// <summary>
        ///     Method which checks whether new port can be added
        /// </summary>
        /// <param name="selectedPortTemplate"></param>
        public bool CanAddPort(PortTemplate selectedPortTemplate)
        {
            // Only templates classified exactly as "PortTemplate" can be added.
            if (selectedPortTemplate.Classification != "PortTemplate")
            {
                return false;
            }

            // Prevent circular nesting.
            var modelTypeKey = new PrimaryKey(this.ModelType);
            // Rejects a template whose direct submodels include this model's type, since adding it
            // would nest this model inside itself one level down. Deeper nesting is not searched
            // here.
            if (selectedPortTemplate.Submodels.Any(m => Equals(m.PrimaryKeyInfo, modelTypeKey)))
            {
                return false;
            }

            // Do not insert a model into itself
            return !Equals(selectedPortTemplate.PrimaryKeyInfo, modelTypeKey);
        }

        /// <summary>
        ///     Method which add new Variable to the Model Editor
        /// </summary>
        public void AddVariable(object parameter)
        {
            // This method and the other add methods below only ask the model to create a child of
            // the named kind. This view model adds no row itself; rows come from the section view
            // models built over the model's collections.
            this.Model.CreateObject("Variable");
        }

        /// <summary>
        ///     Method which add new Parameter to the Model Editor
        /// </summary>
        public void AddParameter(object parameter)
        {
            this.Model.CreateObject("Parameter");
        }

        /// <summary>
        ///     Method which add new Condition to the Model Editor
        /// </summary>
        public void AddCondition(object parameter)
        {
            this.Model.CreateObject("Condition");
        }

        /// <summary>
        ///     Method which add new Connection to the Model Editor
        /// </summary>
        public void AddConnection(object parameter)
        {
            this.Model.CreateObject("Connection");
        }

        /// <summary>
        ///     Method which add new Equation to the Model Editor
        /// </summary>
        public void AddEquation(object parameter)
        {
            this.Model.CreateObject("Equation");
        }

        /// <summary>
        ///     Method which add new External to the Model Editor
        /// </summary>
        public void AddExternal(object parameter)
        {
            this.Model.CreateObject("ExternalDllInterface");
        }

        /// <summary>
        ///     Method which add new Custom Message to the Model Editor
        /// </summary>
        public void AddCustomMessage(object parameter)
        {
            this.Model.CreateObject("CustomMessage");
        }

        /// <summary>
        /// Method to AddGroup to the Model Editor
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void AddGroup(object parameter)
        {
            this.Model.CreateObject("Group");
        }

        /// <summary>
        ///     Event handler for model properties changed
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is assumed to be the model this editor subscribed to.
            var model = (IModel)sender;

            // While `ModelType` is null, which lasts until `SetModelTemplate` finishes, the name,
            // key and hide cases are skipped.
            if (ModelType != null)
            {
                switch (e.PropertyName)
                {
                    case "Name":
                        Name = model.Name;
                        break;
                    case "PrimaryKey":
                        // A key change updates `ModelType`, which `LibraryName` and `CanAddPort`
                        // both derive from.
                        ModelType = model.PrimaryKeyInfo.FullName;
                        break;
                    case "HideLibraryObject":
                        this.OnPropertyChanged("ModelHideChecked");
                        break;
                }
            }

            // Every model notification is re-raised unchanged on this view model. Properties such
            // as `IsConnectionModel` rely on this to refresh.
            this.OnPropertyChanged(e);
        }

        /// <summary>
        /// Update Selected icon
        /// </summary>
        /// <param name="selectedItems"></param>
        private void UpdateSelectedIcon(IReadOnlyCollection<IxvotoViewModelBase> selectedItems)
        {
            // Selecting more than one icon hides the port editor. Selecting exactly one shows it
            // again only if it was hidden. Selecting none leaves it as it is.
            if (selectedItems.Count > 1)
            {
                this.PortEditiorVisibility = Visibility.Collapsed;
            }

            if (selectedItems.Count == 1 && this.portEditiorVisibility == Visibility.Collapsed)
            {
                this.PortEditiorVisibility = Visibility.Visible;
            }

            // For example, with 3 icons: selecting 3 disables the minus sign, while selecting 2 or
            // 0 enables it.
            this.IsMinusSignEnabled = selectedItems.Count < IconsViewModels.Count;
        }

        #endregion

        /// <summary>
        ///     Get model view model
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="gridName">The grid name.</param>
        /// <returns>ModelEditorModelViewModel model.</returns>
        public ModelEditorModelViewModel GetModelViewModel(int row, string gridName)
        {
            // "ModelGrid" indexes submodels, and any other grid name indexes ports. A row outside
            // 0 to count − 1 returns null; with 3 submodels, row 3 gives null.
            if (gridName == "ModelGrid")
            {
                if (row >= 0 && row < ModelsEditorViewModels.Count)
                {
                    return ModelsEditorViewModels[row];
                }
            }
            else
            {
                if (row >= 0 && row < PortsEditorViewModels.Count)
                {
                    return PortsEditorViewModels[row];
                }
            }

            return null;
        }

        private void ClientDataAccessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reordering is allowed only while the client's message queue is empty (length 0 or
            // less). The flag is not updated while no reorder service exists.
            if (e.PropertyName == "MsgQueueLen")
            {
                if (this.reorderService != null)
                {
                    this.reorderService.CanProcessMoveRequest = ClientDataModel.ClientDataAccess.MsgQueueLen <= 0;
                }
            }
        }

        /// <summary>
        /// Data access error message received.
        /// </summary>
        /// <param name="key">Unique id</param>
        /// <param name="message">Error message</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // One-shot handler, detached on the first error message of any kind. The name is
            // restored only when the key belongs to a stored rename and the message has visible
            // text.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            if (this.RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // `Error` is set only during the name restore and its notification, so the indexer
                // returns it for "Name" while the view refreshes. It is cleared afterwards, and
                // the key is removed.
                this.Error = message;
                this.Name = this.RenamedSimObjects[key];
                this.OnPropertyChanged("Name");

                this.Error = null;
                this.RenamedSimObjects.Remove(key);
            }
        }

        #region IDataErrorInfo

        /// <summary>
        /// Gets the error message for the property with the given name
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // Only "Name" and "NamePrefix" can report errors, and each holds text only during
                // its failure notification. Every other column returns null.
                switch (columnName)
                {
                    case "Name":
                        return this.Error;
                    case "NamePrefix":
                        return this.NamePrefixError;
                    default:
                        return null;
                }
            }
        }

        #endregion

        void IEditorViewModelBase.OnPropertyChanged(string propertyName)
        {
            // Routes calls made through `IEditorViewModelBase` to this class's own notification
            // method, so the same listeners receive them.
            this.OnPropertyChanged(propertyName);
        }
    }
}
