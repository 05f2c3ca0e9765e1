/*
 * Serializes one history configuration into an anonymous object for JSON, as a shared part
 * exported under the "Simulation" serializer contract, so a single stateless instance serves every
 * caller.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;

namespace SimCentral.Server.FrontEnd.Entities.Simulation
{
    /// <summary>
    /// A simulation's history configurations (Fast, Medium, Slow), among its browse entities, as the client's
    /// history configuration reads them.
    /// </summary>
    [Export("Simulation", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HistoryConfigurationEntitySerializer : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.History;

        public object GetJson(ISimObject simObject)
        {
            // The cast throws InvalidCastException for any object that is not a
            // HistoryConfiguration, so only History items may reach this method.
            var history = (HistoryConfiguration)simObject;
            // The property names become the JSON keys, so renaming one changes what clients
            // receive.
            return new
            {
                ItemType = history.ItemTypeString,
                ObjectKey = history.ObjectId,
                history.Name,
                history.Multiple,
                history.NumberOfPoints,
                history.Frequency,
                history.FromDuration,
                history.ToDuration,
                history.ToolTip
            };
        }
    }
}
