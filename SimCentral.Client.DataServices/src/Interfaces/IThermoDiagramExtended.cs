namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IThermoDiagramExtended : IThermoDiagram
    {
        /// <summary>
        /// The components of the diagram's fluid.
        /// </summary>
        Ixvoto.Utilities.ObservableRangeCollection<string> FluidComponents { get; set; }

        /// <summary>The fluid type (library item) the diagram's fluid is made of.</summary>
        string FluidTypeStr { get; }

        ConfigurationBasis ConfigurationBasis { get; }

        Basis CompositionBasis { get; }

        /// <summary>The display unit of the fluid's composition.</summary>
        string CompositionUom { get; }
    }
}
