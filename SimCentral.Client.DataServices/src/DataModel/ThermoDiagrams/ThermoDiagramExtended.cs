namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using Interfaces;

    /// <summary>
    /// A thermodynamic diagram of a connection's fluid (heat curve, phase envelope).
    /// </summary>
    public abstract class ThermoDiagramExtended : ThermoDiagram, IThermoDiagramExtended
    {
        protected ThermoDiagramExtended(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }

        private Ixvoto.Utilities.ObservableRangeCollection<string> fluidComponents = new Ixvoto.Utilities.ObservableRangeCollection<string>();

        /// <summary>
        /// The components of the diagram's fluid, as the server reports them (its browse handler takes them from the
        /// browse entity's <c>FluidComponents</c>; populating the diagram from the entity leaves them, else it added
        /// them to those already taken).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents
        {
            get { return fluidComponents; }
            set { SetProperty(ref fluidComponents, value); }
        }

        private string fluidTypeStr;
        private ConfigurationBasis configurationBasis;
        private Basis compositionBasis;
        private string compositionUom;

        public string FluidTypeStr
        {
            get { return fluidTypeStr; }
            set { SetProperty(ref fluidTypeStr, value); }
        }

        public ConfigurationBasis ConfigurationBasis
        {
            get { return configurationBasis; }
            set { SetProperty(ref configurationBasis, value); }
        }

        public Basis CompositionBasis
        {
            get { return compositionBasis; }
            set { SetProperty(ref compositionBasis, value); }
        }

        /// <summary>The display unit of the fluid's composition, as the server gives it.</summary>
        public string CompositionUom
        {
            get { return compositionUom; }
            set { SetProperty(ref compositionUom, value); }
        }
    }
}
