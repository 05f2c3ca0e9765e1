using System.Collections.Generic;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// The subflowsheet interface definition.
    /// </summary>
    public interface IGraphicalFlowsheet : ICanvasGraphicalObject, IDataExtension
    {
        /// <summary>
        /// Get the string properties associated with the subflowsheet.
        /// </summary>
        /// <returns>String properties as a dictionary.</returns>
        Dictionary<string, string> GetGraphicalStrings();

        /// <summary>
        /// Get the double properties associated with the subflowsheet.
        /// </summary>
        /// <returns>Double properties as a dictionary.</returns>
        Dictionary<string, double> GetGraphicalDoubles();

        /// <summary>
        /// Set the style for page opacity.
        /// </summary>
        void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties);

        /// <summary>
        /// Deletes the child objects of this subflowsheet from the given flowsheet.
        /// </summary>
        void DeleteFlowsheetChildren(IFlowsheet flowsheet);
    }
}
