namespace SimCentral.Client.ViewModel.Base
{
    using Ixvoto.Utilities.DependencyContainer;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.ViewModel.ModelEditor;

    /// <summary>
    /// The base of the model, port, fluid, curve and cut-set editors: the type being edited (its
    /// model and graphical template), the sections of rows the editors share (parameters, conditions,
    /// variables, custom messages, groups), which sections are expanded and loaded, the icon editor
    /// of the type's icons and the command that picks the type's icon.
    /// </summary>
    public abstract class EditorViewModelBase : DataModelViewModelBase, IEditorViewModelBase
    {
        private ISequencible sequenceIdObject;
        private object diagramControl;

        protected EditorViewModelBase(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
        }

        /// <summary>The model being edited (null for editors of other types).</summary>
        public IModel Model { get; protected set; }

        /// <summary>The type being edited, as the container of its graphics.</summary>
        public IGraphicalContainer GraphicalTemplate { get; protected set; }

        /// <summary>The file dialog the icon is picked with.</summary>
        public IFileDialogService FileDialogService { get; set; }

        /// <summary>Picks an image file and makes it the type's icon.</summary>
        public DelegateCommand SelectModelIconCommand { get; private set; }

        public string ModelType { get; set; }

        /// <summary>The kind of editor (its class).</summary>
        public Type EditorType => this.GetType();

        public virtual ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters { get; } = new ObservableCollection<EditorBaseParameterViewModel>();

        public virtual ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions { get; } = new ObservableCollection<EditorBaseConditionViewModel>();

        public virtual ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels { get; } = new ObservableCollection<EditorBaseVariableViewModel>();

        public virtual ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages { get; } = new ObservableCollection<EditorBaseCustomMessageViewModel>();

        public ObservableCollection<EditorBaseGroupViewModel> ModelEditorGroups { get; } = new ObservableCollection<EditorBaseGroupViewModel>();

        /// <summary>
        /// The icon node of the editor's view (the diagram node the icon and its ports are shown
        /// in); the icon editor puts the ports on it.
        /// </summary>
        public object DiagramControl
        {
            get => this.diagramControl;
            set
            {
                this.diagramControl = value;
                if (value is Syncfusion.Windows.Diagram.Node node && this.IconsEditor is IconsEditor iconsEditor)
                {
                    iconsEditor.SetIconNode(node);
                }
            }
        }

        /// <summary>Whether the edited model may be hidden from the palette (models only).</summary>
        public bool ModelHideOption => this.Model != null;

        /// <summary>The editor of the type's icons (made when the editor is first shown).</summary>
        public IEditorIcons IconsEditor { get; set; }

        public bool IsGeneralExpanded { get; set; } = true;

        public bool IsParameterDataExpanded { get; set; }

        public bool IsParameterDataLoaded { get; set; }

        public bool IsConditionDataExpanded { get; set; }

        public bool IsConditionDataLoaded { get; set; }

        public bool IsVariableDataExpanded { get; set; }

        public bool IsVariableDataLoaded { get; set; }

        public bool IsModelDataExpanded { get; set; }

        public bool IsModelDataLoaded { get; set; }

        public bool IsPortDataExpanded { get; set; }

        public bool IsPortDataLoaded { get; set; }

        public bool IsConnectionDataExpanded { get; set; }

        public bool IsConnectionDataLoaded { get; set; }

        public bool IsEquationDataExpanded { get; set; }

        public bool IsEquationDataLoaded { get; set; }

        public bool IsExternalDataExpanded { get; set; }

        public bool IsExternalDataLoaded { get; set; }

        public bool IsCustomMessageDataExpanded { get; set; }

        public bool IsCustomMessageDataLoaded { get; set; }

        public bool IsGroupDataExpanded { get; set; }

        public bool IsGroupDataLoaded { get; set; }

        public bool IsIconDataExpanded { get; set; }

        public bool IsIconDataLoaded { get; set; }

        /// <summary>The edited type, as the object whose sequence the server keeps.</summary>
        public override ISequencible SequenceIdObject => this.sequenceIdObject ?? this.GraphicalTemplate;

        ISequencible IEditorViewModelBase.SequenceIdObject
        {
            get => this.SequenceIdObject;
            set => this.sequenceIdObject = value;
        }

        public virtual void InitializeCommands()
        {
            this.SelectModelIconCommand = new DelegateCommand(this.SelectModelIcon);
        }

        public virtual void RefreshConditionsListOnViewModels()
        {
        }

        public virtual void LoadComponents()
        {
        }

        public virtual void LoadPureComponentData()
        {
        }

        /// <summary>
        /// Whether the user may change the type: it must be editable, and, when asked, the selected
        /// role must allow editing libraries.
        /// </summary>
        protected bool IsEditable(ISimObject simObject, bool checkRole = false)
        {
            return simObject != null && simObject.Editable &&
                   (!checkRole || (this.ClientDataModel?.SelectedRole?.CanEditLibrary ?? false));
        }

        /// <summary>Follows the selected role, whose right to edit libraries decides what the editor may change.</summary>
        protected void RegisterRoleChangeEvents()
        {
            if (this.ClientDataModel == null)
            {
                return;
            }

            this.ClientDataModel.PropertyChanged -= this.ClientDataModelRolePropertyChanged;
            this.ClientDataModel.PropertyChanged += this.ClientDataModelRolePropertyChanged;
            this.SubscribeSelectedRole();
        }

        protected void UnregisterRoleChangeEvents()
        {
            if (this.ClientDataModel == null)
            {
                return;
            }

            this.ClientDataModel.PropertyChanged -= this.ClientDataModelRolePropertyChanged;
            if (this.ClientDataModel.SelectedRole != null)
            {
                this.ClientDataModel.SelectedRole.PropertyChanged -= this.SelectedRolePropertyChanged;
            }
        }

        public EditorBaseParameterViewModel GetParameterViewModel(int row) => this.ModelEditorParameters.ElementAtOrDefault(row);

        public EditorBaseVariableViewModel GetVariableViewModel(int row) => this.ModelEditorVarModels.ElementAtOrDefault(row);

        public EditorBaseConditionViewModel GetConditionViewModel(int row) => this.ModelEditorConditions.ElementAtOrDefault(row);

        /// <summary>
        /// Makes the editor of the type's icons, for the named editor view.
        /// </summary>
        protected void SetIcon(string editorName)
        {
            if (this.GraphicalTemplate != null)
            {
                this.IconsEditor = new IconsEditor(editorName, this.GraphicalTemplate, this.ClientDataModel);
            }
        }

        private void SubscribeSelectedRole()
        {
            if (this.ClientDataModel.SelectedRole != null)
            {
                this.ClientDataModel.SelectedRole.PropertyChanged -= this.SelectedRolePropertyChanged;
                this.ClientDataModel.SelectedRole.PropertyChanged += this.SelectedRolePropertyChanged;
            }
        }

        private void ClientDataModelRolePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRole")
            {
                this.SubscribeSelectedRole();
                this.OnPropertyChanged("CanEditModelLibrary");
            }
        }

        private void SelectedRolePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CanEditLibrary")
            {
                this.OnPropertyChanged("CanEditModelLibrary");
            }
        }

        public override void CleanUp()
        {
            this.IconsEditor?.CleanUp();
            this.IconsEditor = null;
            base.CleanUp();
        }

        /// <summary>
        /// The user picks a XAML file; its drawing becomes the icon shown of the edited type (sent
        /// to the server and shown in the editor).
        /// </summary>
        private void SelectModelIcon(object parameter)
        {
            if (this.FileDialogService == null || this.IconsEditor == null || this.GraphicalTemplate == null)
            {
                return;
            }

            this.FileDialogService.FilterCriteria = "XAML files (*.xaml)|*.xaml";
            this.FileDialogService.OpenFile();
            string fileName = this.FileDialogService.FileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                using (var xamlFile = System.IO.File.OpenRead(fileName))
                {
                    ModelEditorViewModelMethods.UpdateIcon(
                        this.GraphicalTemplate,
                        this.IconsEditor.IconViewModel,
                        xamlFile,
                        ServiceProvider.Instance.GetService<IDisplayMessageService>(),
                        this.IconsEditor.IconKey == "Default" ? null : this.IconsEditor.IconKey);
                }
            }
        }
    }
}
