namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A row of the model editor's connection grid: the connection it shows, whose changes it passes on to
    /// the row's bindings.
    /// </summary>
    public class ModelEditorConnectionViewModel : ModelEditorBaseViewModel
    {
        public ModelEditorConnectionViewModel(Connection connection, IClientDataModel clientDataModel)
            : base(connection.Owner, clientDataModel)
        {
            this.Connection = connection;
            this.Connection.PropertyChanged += this.ModelPropertyChanged;
        }

        public Connection Connection { get; }

        public string Name => this.Connection.Name;

        public override ISimObject RelatedSimObject => this.Connection;

        public override ISequencible SequenceIdObject => this.Connection;

        /// <summary>
        /// Follows the connection's changes again (the editor view calls it when it is shown
        /// again after a clean-up); a second call does not subscribe twice.
        /// </summary>
        public void AddConnectionTemplateListeners()
        {
            this.Connection.PropertyChanged -= this.ModelPropertyChanged;
            this.Connection.PropertyChanged += this.ModelPropertyChanged;
        }

        public override void CleanUp()
        {
            this.Connection.PropertyChanged -= this.ModelPropertyChanged;
            base.CleanUp();
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }
    }
}
