namespace SimCentral.Client.ViewModel
{
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// A row of a model, port or fluid editor (variable, parameter, condition, custom message, icon,
    /// submodel): the simulation object it edits and the object that owns it.
    /// </summary>
    public class ModelEditorBaseViewModel : DataModelViewModelBase
    {
        public ModelEditorBaseViewModel(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
        }

        public ModelEditorBaseViewModel(ISimObject owner, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.Owner = owner;
        }

        /// <summary>The object that owns the edited one (the model or port template).</summary>
        public ISimObject Owner { get; }

        /// <summary>The simulation object the row edits.</summary>
        public virtual ISimObject RelatedSimObject => null;
    }
}
