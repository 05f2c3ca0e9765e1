/*
 * Table variable parameter holding a settable name, data type and sequence id. Each instance is
 * identified by an ObjectId drawn from a counter shared by all instances of this class.
 */
using System;
using System.Threading;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
    public class TableVariableParameter : ITableVariableParameter, ITableItem
    {
        [NonSerialized]
        private static long objectCount;
        public TableVariableParameter(string name, string dataType)
        {
            Name = name;
            DataType = dataType;
            // The atomic increment gives unique ids starting at 1, even when instances are created
            // on several threads.
            ObjectId = Interlocked.Increment(ref objectCount);
        }

        public long ObjectId { get; }
        public string Name { get; set; }

        public string DataType { get; set; }

        public int SequenceId { get; set; }
    }
}
