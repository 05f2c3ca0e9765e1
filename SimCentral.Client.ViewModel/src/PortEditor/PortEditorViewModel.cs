/*
 * Edits one port template. The constructor builds variable, parameter and condition section view
 * models over the template's collections, copies the name, description and connector line settings
 * into local state, and subscribes to the template and to the shared client data access. Line
 * color, thickness and style edits go out as unit-of-work requests, while description, name prefix
 * and starting number go through UpdateValueOnServer. A name prefix change stores the old value in
 * RenamedSimObjects under a fresh id, and a one-shot error handler puts it back if the server
 * reports an error for that id. Reordering uses a lazily built ReorderService that gets the
 * section collections and the current selections, and it is only allowed while the data access
 * message queue is empty. CleanUp disposes that service and removes every listener this class
 * added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.ModelEditor;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;
using static SimCentral.Client.Shared.Helpers.ExtractInformation;

namespace SimCentral.Client.ViewModel.PortEditor
{
    #region port
    public class PortEditorViewModel : EditorViewModelBase
    {

        #region Constructor

        /// <summary>
        /// With a null template every setup step is skipped, so PortTemplate, UniqueIdForName and
        /// the three section view models stay null and only the commands are created.
        /// </summary>
        public PortEditorViewModel(PortTemplate portTemplate, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            if (portTemplate != null)
            {
                UniqueIdForName = Guid.NewGuid().ToString();
                PortTemplate = portTemplate;
                GraphicalTemplate = portTemplate;
                // The section view models wrap the template's own Variables, Parameters and
                // ConditionDeclarations, and the ModelEditor* collections below read from them.
                VariableSectionViewModel = new VariableSectionViewModel(ClientDataModel, portTemplate.Variables);
                ParameterSectionViewModel = new ParameterSectionViewModel(ClientDataModel, portTemplate.Parameters);
                ConditionSectionViewModel = new ConditionSectionViewModel(ClientDataModel, portTemplate.ConditionDeclarations, this);
                // Runs after the sections exist. It attaches listeners, loads local state and also
                // initializes the base commands through SetIconEditor.
                SetPortTemplate(portTemplate);
            }
            // When a template was given, this is the second call to base.InitializeCommands,
            // because SetIconEditor has already made one.
            InitializeCommands();
        }

        /// <summary>
        /// The dictionary keys must match the strings passed to SetSelectedItemForReorder, or
        /// selections will not reach the matching collection. The live observable collections are
        /// passed, not copies.
        /// </summary>
        private void SetupReorderService()
        {
            var reorderDictionary = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>>
            {
                { "ParameterSectionViewModel", ModelEditorParameters },
                { "VariableSectionViewModel", ModelEditorVarModels },
                { "ConditionSectionViewModel", ModelEditorConditions }
            };

            reorderService = new ReorderService(reorderDictionary, PortTemplate);
        }

        #endregion


        #region Setup Port controls

        /// <summary>
        /// portType is the same object as PortTemplate here. Listeners are attached first, so
        /// template property changes from that point on reach ModelPropertyChanged.
        /// </summary>
        private void SetPortTemplate(PortTemplate portType)
        {
            AssertUtilities.IsNotNull(portType);
            AddPortTemplateListeners();
            PortTemplate.RequestServerValidation(portType);
            Name = PortTemplate.Name;
            // Writing to the backing fields instead of the properties keeps the loaded values from
            // being sent back to the template as unit-of-work requests.
            portTemplateConnectorLineThicknessValue = portType.ConnectorLineThicknessOptionIndex;
            portTemplateConnectorLineStyle = portType.ConnectorLineBorderStyle;
            portTemplateConnectorLineColor = portType.ConnectorLineColorText;
            TypeDescription = PortTemplate.Description;
            // ModelPropertyChanged ignores Name, PrimaryKey and HideLibraryObject changes while
            // ModelType is null, so setting it here turns those updates on.
            ModelType = PortTemplate.PrimaryKeyInfo.FullName;
            SetIconEditor();
        }

        public void SetIconEditor()
        {
            // Sets the editor icon and then initializes the base commands.
            SetIcon("PortEditor");
            base.InitializeCommands();
        }

        #endregion

        public void AddPortTemplateListeners()
        {
            // RegisterRoleChangeEvents is inherited. RemovePortTemplateListeners undoes both
            // calls.
            RegisterPortTemplateEvents();
            RegisterRoleChangeEvents();
        }

        private void RegisterPortTemplateEvents()
        {
            PortTemplate.ConditionDeclarations.CollectionChanged += ConditionsCollectionChanged;
            PortTemplate.PropertyChanged += ModelPropertyChanged;
            // This is a subscription on the long-lived data access object. It is removed in
            // UnregisterPortTemplateEvents, so CleanUp must run or this view model stays
            // referenced.
            ClientDataModel.ClientDataAccess.PropertyChanged += ClientDataAccessPropertyChanged;
        }

        private void ClientDataAccessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //to process Reorder command once after the MsgQueueLen is <= 0
            //the port editor popup will be subscribed to when it opened, hence it will not miss events when MsgQueueLen is changing
            if (e.PropertyName == "MsgQueueLen" && reorderService != null)
            {
                // For example, a MsgQueueLen of 3 blocks move requests, and once it drops to 0
                // they are allowed again.
                reorderService.CanProcessMoveRequest = ClientDataModel.ClientDataAccess.MsgQueueLen <= 0;
            }
        }

        /// <summary>
        /// Asserts that a template exists. It then tears down the sections and own events, then the
        /// child row listeners, then the role events.
        /// </summary>
        public void RemovePortTemplateListeners()
        {
            AssertUtilities.IsNotNull(PortTemplate);
            UnregisterPortTemplateEvents();
            RemovePortTemplateChildrenListeners();
            UnregisterRoleChangeEvents();
        }

        /// <summary>
        /// Both error handlers are removed even if neither is attached, which is harmless because
        /// removing a delegate that is not subscribed does nothing.
        /// </summary>
        private void UnregisterPortTemplateEvents()
        {
            VariableSectionViewModel.CleanUp();
            ParameterSectionViewModel.CleanUp();
            ConditionSectionViewModel.CleanUp();
            PortTemplate.ConditionDeclarations.CollectionChanged -= ConditionsCollectionChanged;
            PortTemplate.PropertyChanged -= ModelPropertyChanged;
            ClientDataModel.ClientDataAccess.PropertyChanged -= ClientDataAccessPropertyChanged;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageForNamePrefix;
        }

        /// <summary>
        /// The reorder service is disposed and set to null first. Reading ReorderService after this
        /// would build a new one.
        /// </summary>
        public override void CleanUp()
        {
            if (reorderService != null)
            {
                reorderService.Dispose();
                reorderService = null;
            }
            RemovePortTemplateListeners();
            base.CleanUp();
        }

        /// <summary>
        /// Only parameter and condition rows are visited here. Variable rows have no matching call
        /// in this method.
        /// </summary>
        private void RemovePortTemplateChildrenListeners()
        {
            foreach (EditorBaseParameterViewModel modelViewModel in ModelEditorParameters)
            {
                modelViewModel.RemoveParameterTemplateListeners();
            }

            foreach (EditorBaseConditionViewModel modelViewModel in ModelEditorConditions)
            {
                modelViewModel.RemoveConditionTemplateListeners();
            }
        }

        #region Overrides of EditorViewModelBase

        /// <summary>
        /// Any add, remove or move of condition declarations makes the rows re-read their condition
        /// list.
        /// </summary>
        private void ConditionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshConditionsListOnViewModels();
        }

        /// <summary>
        /// Only variable rows are yielded, so they are the only children told to refresh their
        /// Conditions binding.
        /// </summary>
        private IEnumerable<ModelEditorBaseViewModel> GetPortEditorChildrenWhichMayBeAssociatedWithCondition()
        {           
            foreach (var model in ModelEditorVarModels)
            {
                yield return model;
            }
        }

        /// <summary>
        /// Raises a "Conditions" change on each variable row so bound views fetch the updated list.
        /// No data is copied.
        /// </summary>
        public override void RefreshConditionsListOnViewModels()
        {
            foreach (ModelEditorBaseViewModel model in GetPortEditorChildrenWhichMayBeAssociatedWithCondition())
            {
                model.OnPropertyChanged("Conditions");
            }
        }

        #endregion

        #region Initialize Commands

        /// <summary>
        /// Sealed because the constructor calls it. It first sets up the base commands and then
        /// binds each port command to its handler method.
        /// </summary>
        public sealed override void InitializeCommands()
        {
            base.InitializeCommands();
            AddVariableCommand = new DelegateCommand(AddVariable);
            AddParameterCommand = new DelegateCommand(AddParameter);
            AddConditionCommand = new DelegateCommand(AddCondition);
            RenameModelTypeCommand = new DelegateCommand(RenameModelType);
            UpdateModelDescriptionCommand = new DelegateCommand(UpdateModelTypeDescription);
            UpdateModelNamePrefixCommand = new DelegateCommand(UpdateModelTypeNamePrefix);
            UpdateModelNameStartingNumberCommand = new DelegateCommand(UpdateModelTypeNameStartingNumber);
        }

        #endregion

        #region Setup Port controls

        public string PortTemplateConnectorLineColor
        {
            get
            {
                // An unset or empty color reads as opaque gray in ARGB hex, without writing that
                // default back to the template.
                if (string.IsNullOrEmpty(portTemplateConnectorLineColor))
                {
                    return "#FF808080";
                }
                return portTemplateConnectorLineColor;
            }
            set
            {
                // The request is only sent when the value actually changes. The backing field is
                // updated before the request so the getter returns the new value right away.
                if (portTemplateConnectorLineColor != value)
                {
                    AssertUtilities.IsKindOf(PortTemplate, typeof(PortTemplate));
                    portTemplateConnectorLineColor = value;
                    UowUtilities.RequestChangeViaUnitOfWork(PortTemplate, "PortLineColor", value);
                    OnPropertyChanged("PortTemplateConnectorLineColor");
                }
            }
        }

        /// <summary>
        /// The getter reads straight from the template and returns null if there is none. The
        /// setter stores nothing. It only raises a change so bindings re-read the template, and
        /// real updates go through UpdateModelNamePrefixCommand.
        /// </summary>
        public string NamePrefix
        {
            get
            { 
                return PortTemplate?.NamePrefix;
            }
            set
            {
                if (PortTemplate.NamePrefix != value)
                {
                    OnPropertyChanged("NamePrefix");
                }
            }
        }

        /// <summary>
        /// Works like NamePrefix: reads from the template, and the setter only raises a change when
        /// the value differs. Changes are sent by UpdateModelTypeNameStartingNumber.
        /// </summary>
        public int? NameStartingNumber
        {
            get
            {
               return PortTemplate?.NameStartingNumber;
            }
            set
            {
                if (PortTemplate.NameStartingNumber != value)
                {
                    OnPropertyChanged("NameStartingNumber");
                }
            }
        }

        public int PortTemplateConnectorLineThicknessValue
        {
            get
            {
                // -1 means no value has been loaded and shows as index 0.
                if (portTemplateConnectorLineThicknessValue == -1)
                {
                    return 0;
                }
                return portTemplateConnectorLineThicknessValue;
            }
            // Unlike the color setter there is no equality check, so every assignment sends a
            // request. The stored value is an index, and the request carries index plus one.
            set
            {
                AssertUtilities.IsKindOf(PortTemplate, typeof(PortTemplate));
                portTemplateConnectorLineThicknessValue = value;
                var thicknessValue = ConvertIndexToThickness(value);
                UowUtilities.RequestChangeViaUnitOfWork(PortTemplate, "PortLineThickness", thicknessValue);
                OnPropertyChanged("PortTemplateConnectorLineThicknessValue");
            }
        }

        public BorderStyle? PortTemplateConnectorLineStyle
        {
            get
            {
                // A missing style shows as Solid.
                if (!portTemplateConnectorLineStyle.HasValue)
                {
                    return BorderStyle.Solid;
                }
                return portTemplateConnectorLineStyle;
            }
            // Every assignment sends a request, converted to its marshaled form by the shared
            // converter.
            set
            {
                AssertUtilities.IsKindOf(PortTemplate, typeof(PortTemplate));
                portTemplateConnectorLineStyle = value;
                var lineStyle = ConnectorLineBorderStyleConverter.Convert(portTemplateConnectorLineStyle);
                UowUtilities.RequestChangeViaUnitOfWork(PortTemplate, "PortLineStyle", lineStyle);
                OnPropertyChanged("PortTemplateConnectorLineStyle");
            }
        }


        /// <summary>
        /// A single static instance, shared by all editors, used only by the line style setter.
        /// </summary>
        private static readonly BorderStyleMarshalingConverter ConnectorLineBorderStyleConverter = new BorderStyleMarshalingConverter();

        /// <summary>
        /// -1 acts as the "not loaded" marker that the thickness getter maps to 0.
        /// </summary>
        private int portTemplateConnectorLineThicknessValue = -1;

        /// <summary>
        /// Only local. Assigning Name sends nothing to the server, because renames go through
        /// RenameModelType, and ModelPropertyChanged and the error handler write it back.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Reads false when there is no template. The setter writes the template flag directly, and
        /// ModelPropertyChanged raises this name again when the template reports HideLibraryObject.
        /// </summary>
        public bool ModelHideChecked
        {
            get
            {
                return PortTemplate?.HideLibraryObject == true;
            }

            set
            {
                PortTemplate.HideLibraryObject = value;
                OnPropertyChanged("ModelHideChecked");
            }
        }

        /// <summary>
        /// A fresh GUID per editor instance, set only when a template was given.
        /// </summary>
        public string UniqueIdForName { get; }

        /// <summary>
        /// Worked out from ModelType on every read, so it follows PrimaryKey changes.
        /// </summary>
        public string LibraryName => ModelType.ExtractFields(Field.LibraryName);
        public string TypeDescription { get; set; }

        /// <summary>
        /// Built on first read so that the section collections and PortTemplate already exist when
        /// the service takes them.
        /// </summary>
        public IReorderService ReorderService
        {
            get
            {
                if (reorderService == null)
                {
                    SetupReorderService();
                }
                return reorderService;
            }
        }

        #endregion
        /// <summary>
        /// The view pushes its current selections in here. Each setter stores the sequence and
        /// sends it to the reorder service under that section's key.
        /// </summary>
        private IEnumerable selectedParameters;
        public IEnumerable SelectedParameters
        {
            get { return selectedParameters; }
            set
            {
                selectedParameters = value;
                SetSelectedItemForReorder(value, "ParameterSectionViewModel");
            }
        }
        private IEnumerable selectedVariables;
        public IEnumerable SelectedVariables
        {
            get { return selectedVariables; }
            set
            {
                selectedVariables = value;
                SetSelectedItemForReorder(value, "VariableSectionViewModel");
            }
        }
        private IEnumerable selectedConditions;
        public IEnumerable SelectedConditions
        {
            get { return selectedConditions; }
            set
            {
                selectedConditions = value;
                SetSelectedItemForReorder(value, "ConditionSectionViewModel");
            }
        }
        private void SetSelectedItemForReorder(IEnumerable value, string parameter)
        {
            // Throws if the view passes a null selection. Every selected item must be an
            // IxvotoViewModelBase, or the cast fails when the sequence is enumerated.
            ReorderService.SetSelectedItems(parameter, value.Cast<IxvotoViewModelBase>());
        }

        #region DesignPadControlledProperties

        private string name;
        private bool variablesSequenceSortEnable;
        private bool parametersSequenceSortEnable;
        private bool conditionsSequenceSortEnable;
        private string portTemplateConnectorLineColor;
        private BorderStyle? portTemplateConnectorLineStyle;
        private IReorderService reorderService;

        /// <summary>
        /// These flags are only held and announced for the view. Nothing else in this class reads
        /// them.
        /// </summary>
        public bool VariablesSequenceSortEnable
        {
            get { return variablesSequenceSortEnable; }
            set
            {
                variablesSequenceSortEnable = value;
                OnPropertyChanged("VariablesSequenceSortEnable");
            }
        }

        public bool ParametersSequenceSortEnable
        {
            get { return parametersSequenceSortEnable; }
            set
            {
                parametersSequenceSortEnable = value;
                OnPropertyChanged("ParametersSequenceSortEnable");
            }
        }

        public bool ConditionsSequenceSortEnable
        {
            get { return conditionsSequenceSortEnable; }
            set
            {
                conditionsSequenceSortEnable = value;
                OnPropertyChanged("ConditionsSequenceSortEnable");
            }
        }

        public ICommand AddVariableCommand { get; private set; }
        public ICommand AddParameterCommand { get; private set; }
        public ICommand AddConditionCommand { get; private set; }

        /// <summary>
        /// Unlike the add commands, these have public setters, so outside code can replace them
        /// after InitializeCommands.
        /// </summary>
        public ICommand RenameModelTypeCommand { get; set; }
        public ICommand UpdateModelDescriptionCommand { get; set; }
        public ICommand UpdateModelNamePrefixCommand { get; set; }
        public ICommand UpdateModelNameStartingNumberCommand { get; set; }

        /// <summary>
        /// Holds a value only during DataAccessErrorMessageForNamePrefix, so the indexer can report
        /// it while the NamePrefix change is raised.
        /// </summary>
        public string NamePrefixError { get; set; }

        /// <summary>
        /// The parameter must be a string. Removing before adding keeps exactly one subscription of
        /// the rename error handler, however often this runs.
        /// </summary>
        public void RenameModelType(object parameter)
        {
            var typeName = parameter as string;
            AssertUtilities.IsNotNull(typeName);

            var newTypeName = typeName;

            if (PortTemplate != null && NameCanBeChanged(newTypeName, PortTemplate.Name))
            {
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                SimObjectRename(newTypeName, PortTemplate, "Rename");
            }
        }

        private void UpdateModelTypeDescription(object parameter)
        {
            // A parameter that is not a string becomes null, which is then compared and sent like
            // any other description.
            var newDescription = parameter as string;
            UpdateDescription(newDescription);
        }

        private void UpdateModelTypeNamePrefix(object parameter)
        {
            var newDescription = parameter as string;
            // Both handlers are removed and only the prefix handler is added back, so an error
            // that arrives next updates NamePrefixError and not the name's Error.
            if (PortTemplate.NamePrefix != newDescription)
            {
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageForNamePrefix;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageForNamePrefix;
                //generate a new unique id for this operation
                var uniqueId = Guid.NewGuid().ToString();
                //save in the dictionary
                SetNamePrefix(uniqueId);
                PortTemplate.UpdateValueOnServer("NamePrefix", newDescription, uniqueId);
            }
        }

        /// <summary>
        /// Clearing first keeps only the newest pending id. The stored value is the prefix before
        /// the change, and any entry for a pending rename is dropped too.
        /// </summary>
        private void SetNamePrefix(string uniqueId)
        {
            RenamedSimObjects.Clear();
            RenamedSimObjects[uniqueId] = PortTemplate.NamePrefix;
        }

        /// <summary>
        /// Reacts to the first server error after a prefix update. It raises NamePrefix with
        /// NamePrefixError set so validation shows the message, then clears the error.
        /// </summary>
        private void DataAccessErrorMessageForNamePrefix(string key, string message)
        {
            //only slot in the generic handler for the above operation
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageForNamePrefix;

            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrEmpty(message))
            {
                NamePrefixError = message;
                OnPropertyChanged("NamePrefix");
                NamePrefixError = null;
                RenamedSimObjects.Remove(key);
            }
        }

        private void UpdateModelTypeNameStartingNumber(object parameter)
        {   
            // A null parameter throws here. For example, "5" sends 5 only if it differs, and "0",
            // "-2" or "abc" just raise a change so the view shows the template's value again.
            if (int.TryParse(parameter.ToString(), out var newNameStartingNumber) && newNameStartingNumber > 0)
            {
                if (PortTemplate.NameStartingNumber != newNameStartingNumber)
                    PortTemplate.UpdateValueOnServer("NameStartingNumber", newNameStartingNumber);
            }
            else
            {
                // Only an exactly empty string clears the value on the server. Whitespace such as
                // " " takes the revert branch.
                if (string.IsNullOrEmpty(parameter.ToString()))
                {
                    // this will send a NotificaionData with empty string...
                    // and server resets the value to null
                    PortTemplate.UpdateValueOnServer("NameStartingNumber", string.Empty);  
                }
                else
                {
                    OnPropertyChanged("NameStartingNumber");
                }
            }
        }


        /// <summary>
        /// TypeDescription is updated locally without a change notification. Nothing is sent when
        /// the description is unchanged.
        /// </summary>
        private void UpdateDescription(string newDescription)
        {
            if (PortTemplate.Description != newDescription)
            {
                TypeDescription = newDescription;
                PortTemplate.UpdateValueOnServer("Description", newDescription);
            }
        }

        /// <summary>
        /// Asks the template to create a child of the named kind. The command parameter is not
        /// used.
        /// </summary>
        public void AddVariable(object parameter)
        {
            PortTemplate.CreateObject("Variable");
        }

        public void AddParameter(object parameter)
        {
            PortTemplate.CreateObject("Parameter");
        }
        
        public void AddCondition(object parameter)
        {
            PortTemplate.CreateObject("Condition");
        }

        #endregion

        #region Small Util methods

        /// <summary>
        /// The sender is cast to IModel, so only model objects may raise this event. Every event is
        /// forwarded to this view model's listeners, whether or not it is one of the three handled
        /// names.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = (IModel) sender;
            if (ModelType != null)
            {
                if (e.PropertyName == "Name")
                {
                    Name = model.Name;
                }
                else if (e.PropertyName == "PrimaryKey")
                {
                    ModelType = model.PrimaryKeyInfo.FullName;
                }
                else if (e.PropertyName == "HideLibraryObject")
                {
                    OnPropertyChanged("ModelHideChecked");
                }     
            }

            OnPropertyChanged(e);
        }

        /// <summary>
        /// Turns a zero-based option index into the thickness text, for example index 0 gives "1"
        /// and index 2 gives "3", formatted culture-invariantly.
        /// </summary>
        private static string ConvertIndexToThickness(int index)
        {
            return (index + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A one-shot handler for rename errors: it unsubscribes on the first error received. On a
        /// known key with a non-blank message it shows the error and restores the stored name.
        /// </summary>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                Error = message;
                // The Name setter already raises "Name", and the next line raises it again. Both
                // happen while Error is set, so validation sees the message before it is cleared.
                Name = RenamedSimObjects[key];
                OnPropertyChanged("Name");
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        #endregion
        #region Properties


        public bool CanEditModelLibrary => IsEditable(PortTemplate);

        public PortTemplate PortTemplate { get; }

        /// <summary>
        /// Validation lookup: "Name" maps to Error and "NamePrefix" to NamePrefixError, and every
        /// other column has no error. Both values are only non-null inside the error handlers.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    return Error;
                }

                return columnName == "NamePrefix" ? NamePrefixError : null;
            }
        }

        #endregion

        #region child view models


        public ParameterSectionViewModel ParameterSectionViewModel { get; }

        public ConditionSectionViewModel ConditionSectionViewModel { get; }

        public VariableSectionViewModel VariableSectionViewModel { get; } 

        #endregion

        #region Model Type controls

        /// <summary>
        /// These come from the section view models, so they throw if the editor was built without a
        /// template.
        /// </summary>
        public override ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters 
            => ParameterSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions
            => ConditionSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels
            => VariableSectionViewModel.ViewModelCollection;

        public override ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages { get; }

        #endregion
    }
    #endregion
}
