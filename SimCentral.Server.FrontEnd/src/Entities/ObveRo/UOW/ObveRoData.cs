using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo.UOW
{
    /// <summary>
    /// The ObveRo add-in's request (036) about its simulation, read from the item it sends: the plant area to keep,
    /// or a request for the variable types, answered to its long operation.
    /// </summary>
    public class ObveRoData : ItemMsgBasedSimulationData
    {
        public ObveRoData([JetBrains.Annotations.NotNull] ItemMsg message)
            : base(message)
        {
        }

        /// <summary>Null when the client sets no plant area.</summary>
        public string PlantArea => GetString();

        /// <summary>Present (empty) when the client asks for the variable types.</summary>
        public string VariableTypes => GetString();

        /// <summary>The client's long operation the answer goes to, an invariant-culture integer.</summary>
        public string LongOperationId => GetString();
    }
}
