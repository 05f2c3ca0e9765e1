/*
 * Holds the id, name and revision of a sim object, all set through the constructor, plus a flag
 * IsModelRefOfMainModel that the constructor leaves false.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public class SimObjectData
    {
        #region Properties
        public long ObjectId { get; set; }

        public string Name { get; set; }

        public int ObjectRevision { get; set; }

        public bool IsModelRefOfMainModel { get; set; }
        #endregion
        #region Constructor

        public SimObjectData(long objectId, string name, int objectRevision)
        {
            this.ObjectId = objectId;
            this.Name = name;
            this.ObjectRevision = objectRevision;
        }

        #endregion
    }
}
