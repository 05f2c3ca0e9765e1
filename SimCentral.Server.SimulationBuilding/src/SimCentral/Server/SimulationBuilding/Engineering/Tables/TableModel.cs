/*
 * Table model entry with a settable name and sequence id, identified by an ObjectId taken from a
 * counter shared by all instances.
 */
using System;
using System.Threading;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
    public class TableModel : ITableModel, ITableItem
    {
        [NonSerialized]
        private static long objectCount;
        public TableModel(string name)
        {
            Name = name;
            // The atomic increment keeps ids unique across threads, starting at 1.
            ObjectId = Interlocked.Increment(ref objectCount);
        }

        public long ObjectId { get; }
        public string Name { get; set; }

        public int SequenceId { get; set; }
    }
}
