namespace SimCentral.Client.ViewModel
{
    using SimCentral.Client.DataServices.DataModel;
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

        /// <summary>The model that owns the edited object, or null.</summary>
        public IModel ModelOwner => this.Owner as IModel;

        /// <summary>The simulation object the row edits.</summary>
        public virtual ISimObject RelatedSimObject => null;

        /// <summary>
        /// A type name as the editors show it: inside a simulation, a type of the simulation's own
        /// library ("Sim1.Valve" in simulation Sim1) is shown without the library ("Valve").
        /// </summary>
        public static string TruncateLibraryName(PrimaryKey key, string typeName)
        {
            if (key == null || string.IsNullOrEmpty(typeName) || !key.InSimulationNamespace)
            {
                return typeName;
            }

            string prefix = key.FirstName + PrimaryKey.PrimaryKeyDelimiterChar;
            return typeName.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase) ? typeName.Substring(prefix.Length) : typeName;
        }
    }
}
