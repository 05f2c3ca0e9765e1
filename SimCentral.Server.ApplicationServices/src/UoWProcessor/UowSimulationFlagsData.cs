/*
 * Simulation data holding boolean simulation flags keyed by flag name. Only the constructor
 * assigns the dictionary, and it starts empty.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System.Collections.Generic;

    public class UowSimulationFlagsData : BaseSimulationData
    {
        public UowSimulationFlagsData()
        {
            this.FlagsDictionary = new Dictionary<string, bool>();
        }

        public Dictionary<string, bool> FlagsDictionary { get; private set; }
    }
}
