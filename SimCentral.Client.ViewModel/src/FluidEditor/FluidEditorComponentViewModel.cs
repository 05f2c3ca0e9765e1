namespace SimCentral.Client.ViewModel.FluidEditor
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// A row of the fluid editor's component list: the fluid component it shows, whose changes it
    /// passes on to the row's bindings while the editor listens, and whose place in the list the
    /// reorder service moves.
    /// </summary>
    public class FluidEditorComponentViewModel : DataModelViewModelBase
    {
        private bool isListening;

        public FluidEditorComponentViewModel(IFluidComponent fluidComponent, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.FluidComponent = fluidComponent;
            this.AddFluidComponentListeners();
        }

        public IFluidComponent FluidComponent { get; }

        public string Name => this.FluidComponent.Name;

        public override int SequenceId => this.FluidComponent.SequenceId;

        public override ISequencible SequenceIdObject => this.FluidComponent;

        public void AddFluidComponentListeners()
        {
            if (!this.isListening)
            {
                this.FluidComponent.PropertyChanged += this.FluidComponentPropertyChanged;
                this.isListening = true;
            }
        }

        public void RemoveFluidComponentListeners()
        {
            this.FluidComponent.PropertyChanged -= this.FluidComponentPropertyChanged;
            this.isListening = false;
        }

        public override void CleanUp()
        {
            this.RemoveFluidComponentListeners();
            base.CleanUp();
        }

        private void FluidComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }
    }
}
