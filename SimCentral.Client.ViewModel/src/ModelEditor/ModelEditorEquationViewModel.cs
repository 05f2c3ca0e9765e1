namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A row of the model editor's equation grid: the equation it shows, whose changes it passes on to
    /// the row's bindings.
    /// </summary>
    public class ModelEditorEquationViewModel : ModelEditorBaseViewModel
    {
        public ModelEditorEquationViewModel(IEquation equation, IClientDataModel clientDataModel)
            : base(equation.Owner, clientDataModel)
        {
            this.Equation = equation;
            this.Equation.PropertyChanged += this.ModelPropertyChanged;
        }

        public IEquation Equation { get; }

        public string Name => this.Equation.Name;

        public override ISimObject RelatedSimObject => this.Equation;

        public override ISequencible SequenceIdObject => this.Equation;

        /// <summary>
        /// Follows the equation's changes again (the editor view calls it when it is shown
        /// again after a clean-up); a second call does not subscribe twice.
        /// </summary>
        public void AddEquationTemplateListeners()
        {
            this.Equation.PropertyChanged -= this.ModelPropertyChanged;
            this.Equation.PropertyChanged += this.ModelPropertyChanged;
        }

        public override void CleanUp()
        {
            this.Equation.PropertyChanged -= this.ModelPropertyChanged;
            base.CleanUp();
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }
    }
}
