using System.Runtime.Serialization;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Logs
{
    [DataContract]
    public class Log : SimObject, ILog
    {
        public string LogDetails { get; set; }
        

        /// <summary>
        /// Logs are SimObjects of item type Log owned by the simulation; LogDetails carries the
        /// text shown to clients.
        /// </summary>
        public Log(ISimulation owner, string name) : base(owner, name, ItemTypes.Log)
        {
        }
    }
}
