/*
 * Request data for connecting two models through named ports and references, with an optional
 * connector type, graphical placement and extra text and position maps; Copy builds a new request
 * from an existing one.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ConnectTwoModelsData : BaseSimulationData
    {
        /// <summary>
        /// Starts at -1 rather than 0 when no id is assigned.
        /// </summary>
        public long ConnectorObjectId { get; set; } = -1;
        public string FromPort { get; set; }
        public string ToPort { get; set; }

        public string FromReference { get; set; }

        public string ToReference { get; set; }
        
        public string UsingModelTypeName { get; set; }
        public string HiddenModelName { get; set; }
        public string NoTemplateValidation { get; set; }
        public string ConnectorName { get; set; }
        public string AutoConnectionId { get; set; }
        public Dictionary<string, string> Strings = new Dictionary<string, string>();
        public GraphicalProperties GraphicalProperties { get; set; } = new GraphicalProperties();
        public Dictionary<string, double> Positions = new Dictionary<string, double>();

        /// <summary>
        /// The copy shares the same GraphicalProperties instance as the source, so changing one's
        /// placement changes the other's, but it gets its own Positions and Strings dictionaries.
        /// ConnectorObjectId is not carried over, so the copy holds -1, and its nested
        /// SimulationDataList starts empty.
        /// </summary>
        public ConnectTwoModelsData Copy()
        {
            return new ConnectTwoModelsData
            {
                SimulationName = SimulationName,
                GraphicalProperties = GraphicalProperties,
                UserName = UserName,

                FromPort = FromPort,
                ToPort = ToPort,

                FromReference = FromReference,
                ToReference = ToReference,

                UsingModelTypeName = UsingModelTypeName,
                HiddenModelName = HiddenModelName,
                NoTemplateValidation = NoTemplateValidation,
                ConnectorName = ConnectorName,
                AutoConnectionId = AutoConnectionId,
                Positions = new Dictionary<string, double>(Positions),
                Strings = new Dictionary<string, string>(Strings)
            };
        }
    }
}
