using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangeThermoDiagramDataExtended UOW Data Interface
    /// </summary>
    public interface IChangeThermoDiagramDataExtended : IChangeThermoDiagramData
    {
        /// <summary>
        /// Getter for Composition Basis
        /// </summary>
        int? CompositionBasis { get; }

        /// <summary>
        /// Getter for Fluid Report Type
        /// </summary>
        int? FluidReportType { get; }
		
        /// <summary>
        /// Nullable like the other integer settings. The fluid component getter below also returns
        /// a nullable tuple, so having no component is expressed as null.
        /// </summary>
        int? ConfigurationBasis { get; }

        (string Name, double Value)? GetFluidComponentNameAndValue();
    }
}
