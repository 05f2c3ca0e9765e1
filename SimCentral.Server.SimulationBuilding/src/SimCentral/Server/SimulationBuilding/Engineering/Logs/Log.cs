/*
 * A simulation object of item type Log whose LogDetails text is read back, for example, when the
 * external data notification is built; copying one always throws.
 */
using System.Runtime.Serialization;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Logs
{
    [DataContract]
    public class Log : SimObject, ILog
    {
        public string LogDetails { get; set; }
        

        public Log(ISimulation owner, string name) : base(owner, name, ItemTypes.Log)
        {
        }

        /// <summary>
        /// A simulation keeps one log; it is not copied.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The message uses ItemTypeString, falling back to the enum name when that is null.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }
    }
}
