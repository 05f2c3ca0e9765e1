namespace SimCentral.ExcelAddIn.SharedData.DataModel
{
    /// <summary>
    /// A snapshot of a simulation as the fields of its browse node's user data give it.
    /// </summary>
    public class SnapshotMetadata
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Solved { get; set; }

        public string Mode { get; set; }

        public string CreationDate { get; set; }

        public string UniqueIdentifier { get; set; }
    }
}
