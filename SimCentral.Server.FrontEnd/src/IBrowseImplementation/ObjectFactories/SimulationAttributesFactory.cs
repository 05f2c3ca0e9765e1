/*
 * Packs a simulation for IBrowse as a one-entry ValueCollection. Its only string value is JSON
 * carrying nothing but the object's id.
 */
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using ValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ValueCollection;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal class SimulationAttributesFactory : AttributesObjectFactoryBase
    {
        /// <summary>
        /// This GetAttritubes function takes/maps SimCentral object attribute and convert it to IBrowse attributes object.
        /// </summary>
        /// <returns></returns>
        public override ValueCollection GetAttributes(SimCentral.Server.Shared.ISimObject simObject, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation, Shared.ISimObject optionalOwner = null)
        {
            var attributes = new ValueCollection();

            // SimulationId is the only field. The client therefore gets no name or type from this
            // factory, just the key it needs to address the simulation.
            var simulationSpecificAttriBute = jsonUtil.GetJsonString(new { SimulationId = simObject.ObjectId });
            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = simulationSpecificAttriBute });

            return attributes;
        }
    }
}
