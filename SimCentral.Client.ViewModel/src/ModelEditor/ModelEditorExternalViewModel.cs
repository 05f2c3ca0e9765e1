namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A row of the model editor's external interface grid: the external interface it shows, whose changes it passes on to
    /// the row's bindings.
    /// </summary>
    public class ModelEditorExternalViewModel : ModelEditorBaseViewModel
    {
        public ModelEditorExternalViewModel(ExternalDllInterface externalDllInterface, IClientDataModel clientDataModel)
            : base(externalDllInterface.Owner, clientDataModel)
        {
            this.ExternalDllInterface = externalDllInterface;
            this.ExternalDllInterface.PropertyChanged += this.ModelPropertyChanged;
        }

        public ExternalDllInterface ExternalDllInterface { get; }

        public string Name => this.ExternalDllInterface.Name;

        public override ISimObject RelatedSimObject => this.ExternalDllInterface;

        public override ISequencible SequenceIdObject => this.ExternalDllInterface;

        /// <summary>
        /// Follows the external DLL interface's changes again (the editor view calls it when it is shown
        /// again after a clean-up); a second call does not subscribe twice.
        /// </summary>
        public void AddExternalTemplateListeners()
        {
            this.ExternalDllInterface.PropertyChanged -= this.ModelPropertyChanged;
            this.ExternalDllInterface.PropertyChanged += this.ModelPropertyChanged;
        }

        public override void CleanUp()
        {
            this.ExternalDllInterface.PropertyChanged -= this.ModelPropertyChanged;
            base.CleanUp();
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }
    }
}
