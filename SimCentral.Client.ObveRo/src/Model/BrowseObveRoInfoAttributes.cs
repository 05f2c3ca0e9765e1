using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.ObveRo.Model
{
    /// <summary>
    /// The simulation's integration data as the server sends it: the ObveRo entity of the simulation's extension data
    /// (the monitor MELNOVOSimulationDataViewModel sets up on the active simulation) gives its plant area to the
    /// simulation's IObveRoInfo.
    /// </summary>
    [BrowseTypeAttributes("ObveRo", typeof(IBrowseTypeAttributes<ISimulation>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseObveRoInfoAttributes : IBrowseTypeAttributes<ISimulation>
    {
        public void AddObject(ISimulation parent, EntityParser entityParser) => UpdateObject(parent, entityParser);

        /// <summary>An update carries the plant area only when it changed.</summary>
        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue(nameof(IObveRoInfo.PlantArea), out string plantArea))
            {
                parent.GetObveRoInfo().PlantArea = plantArea;
            }
        }

        public void RemoveObject(ISimulation parent, EntityParser entityParser)
        {
            parent.GetObveRoInfo().PlantArea = string.Empty;
        }
    }
}
