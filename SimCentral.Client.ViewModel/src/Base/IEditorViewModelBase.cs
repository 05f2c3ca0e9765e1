namespace SimCentral.Client.ViewModel.Base
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using DataServices.Interfaces;
    using Ixvoto.Utilities.ViewModel;
    using Interfaces;
    using IUIServices;

    /// <summary>
    /// Defines all the interfacce for all the editors
    /// </summary>
    public interface IEditorViewModelBase
    {
        /// <summary>
        /// Initialize the commands
        /// </summary>
        void InitializeCommands();

        /// <summary>
        /// Gets the selected model
        /// </summary>
        IModel Model { get; }

        /// <summary>
        /// Gets the selected diagram of the model
        /// </summary>
        IGraphicalContainer GraphicalTemplate { get; }

        /// <summary>
        /// Gets or sets the file dialog service
        /// </summary>
        IFileDialogService FileDialogService { get; set; }

        /// <summary>
        /// Occurs when model's icon is changed
        /// </summary>
        DelegateCommand SelectModelIconCommand { get; }

        /// <summary>
        /// Gets or sets the model type
        /// </summary>
        string ModelType { get; set; }

        /// <summary>
        /// Gets the editor type
        /// </summary>
        Type EditorType { get; }

        /// <summary>
        /// Gets the model parameters
        /// </summary>
        ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters { get; }

        /// <summary>
        /// Gets the model conditions
        /// </summary>
        ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions { get; }

        /// <summary>
        /// Gets the model var models
        /// </summary>
        ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels { get; }

        /// <summary>
        /// Gets the model custom messages
        /// </summary>
        ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages { get; }

        /// <summary>
        /// Gets the model groups
        /// </summary>
        ObservableCollection<EditorBaseGroupViewModel> ModelEditorGroups { get; }

        /// <summary>
        /// Gets the control that contains the graphical templates of the model 
        /// </summary>
        object DiagramControl { get; set; }

        /// <summary>
        /// Indicate whether the model can be hidden from the diagram
        /// </summary>
        bool ModelHideOption { get; }

        /// <summary>
        /// Gets or sets the current model icon
        /// </summary>
        IEditorIcons IconsEditor { get; set; }

        /// <summary>
        /// Gets or sets whether the General expander is expanded
        /// </summary>
        bool IsGeneralExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ParameterData expander is expanded
        /// </summary>
        bool IsParameterDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ParameterData expander is loaded
        /// </summary>
        bool IsParameterDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConditionData expander is expanded
        /// </summary>
        bool IsConditionDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConditionData expander is loaded
        /// </summary>
        bool IsConditionDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the VariableData expander is expanded
        /// </summary>
        bool IsVariableDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the VariableData expander is loaded
        /// </summary>
        bool IsVariableDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ModelData expander is expanded
        /// </summary>
        bool IsModelDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ModelData expander is loaded
        /// </summary>
        bool IsModelDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the PortData expander is expanded
        /// </summary>
        bool IsPortDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the PortData expander is loaded
        /// </summary>
        bool IsPortDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConnectionData expander is expanded
        /// </summary>
        bool IsConnectionDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConnectionData expander is loaded
        /// </summary>
        bool IsConnectionDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the EquationData expander is expanded
        /// </summary>
        bool IsEquationDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the EquationData expander is loaded
        /// </summary>
        bool IsEquationDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ExternalData expander is expanded
        /// </summary>
        bool IsExternalDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ExternalData expander is loaded
        /// </summary>
        bool IsExternalDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the CustomMessageData expander is expanded
        /// </summary>
        bool IsCustomMessageDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the CustomMessageData expander is loaded
        /// </summary>
        bool IsCustomMessageDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the GroupData expander is expanded
        /// </summary>
        bool IsGroupDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the GroupData expander is loaded
        /// </summary>
        bool IsGroupDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the IconData expander is expanded
        /// </summary>
        bool IsIconDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the IconData expander is loaded
        /// </summary>
        bool IsIconDataLoaded { get; set; }

        /// <summary>
        /// This is writable here but get-only on IDataModelViewModelBase. A class implementing both
        /// can satisfy each with one get/set property.
        /// </summary>
        int SequenceId { get; set; }

        /// <summary>
        /// This is settable for the same reason as SequenceId. One property with a setter also
        /// satisfies the get-only member on IDataModelViewModelBase.
        /// </summary>
        ISequencible SequenceIdObject { get; set; }

        /// <summary>
        /// Error and the column-name indexer have the shape of IDataErrorInfo, but this interface
        /// does not inherit it. WPF binding validation only sees them when the concrete class also
        /// declares IDataErrorInfo.
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// The pure component load is a separate member. Loading components does not imply that
        /// pure component data has been loaded.
        /// </summary>
        void LoadComponents();
        void LoadPureComponentData();
        void CleanUp();
        /// <summary>
        /// Each getter takes a row index, not an item. Its return type matches the element type of
        /// ModelEditorParameters, ModelEditorVarModels or ModelEditorConditions in turn.
        /// </summary>
        EditorBaseParameterViewModel GetParameterViewModel(int row);
        EditorBaseVariableViewModel GetVariableViewModel(int row);
        EditorBaseConditionViewModel GetConditionViewModel(int row);
        /// <summary>
        /// When renameType is omitted it is "Rename". IDataModelViewModelBase declares the same
        /// signature, so one method can serve both interfaces.
        /// </summary>
        void SimObjectRename(string newName, ISimObject simObject, string renameType = "Rename");
        /// <summary>
        /// The indexer is keyed by column name, so validation text is looked up per bound property
        /// rather than per row.
        /// </summary>
        string this[string columnName] { get; }
        /// <summary>
        /// This interface does not inherit INotifyPropertyChanged. Bindings get change notification
        /// only when the concrete class itself implements INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is public so code outside the view model can raise PropertyChanged for a named
        /// property.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null);
    }
}
