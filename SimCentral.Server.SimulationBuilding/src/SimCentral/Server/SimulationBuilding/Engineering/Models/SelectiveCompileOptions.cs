using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Extra information that can be passed to the selective recompile methods
    /// </summary>
    public class SelectiveCompileOptions
    {
        /// <summary>
        /// The Type of the changed item
        /// </summary>
        public SimObject.ItemTypes ItemType { get; }
        
        /// <summary>
        /// What kind of state change has been performed
        /// </summary>
        public TypeOfChange TypeOfChange { get; }
        
        /// <summary>
        /// Name of the object being changed
        /// </summary>
        public string ItemName { get; }
        
        /// <summary>
        /// Rename can provide a new name to have longview event names changed
        /// </summary>
        public string NewName { get; set; }

        /// <summary>
        /// NewName is not part of the constructor and is set afterwards, only for renames.
        /// </summary>
        public SelectiveCompileOptions(SimObject.ItemTypes itemType, TypeOfChange typeOfChange, string name)
        {
            ItemType = itemType;
            TypeOfChange = typeOfChange;
            ItemName = name;
        }
    }
}
