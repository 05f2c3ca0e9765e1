namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Names of a model's graphical objects and of the strings they carry, as the flowsheet code
    /// writes them ("ParentCanvas", "Icons", "FromReference", ...).
    /// </summary>
    public static class GraphicalObjectNamesSimBuilding
    {
        public const string PARENT_CANVAS = "ParentCanvas";
        public const string ICONS = "Icons";
        public const string GRAPHIC = "Graphic";
        public const string FROM_REFERENCE = "FromReference";
        public const string TO_REFERENCE = "ToReference";
        public const string OWNER_FLOWSHEET_ID = "OwnerFlowsheetId";
    }

    /// <summary>
    /// The strings a move between flowsheets keeps on its unit of work for undo and redo (058's
    /// MoveBetweenFlowsheetAssembler removes and sets the same names).
    /// </summary>
    public static class ExtensionDataConstants
    {
        public const string NewModelReferences = "NewModelReferences";
        public const string OldFromReferencesInConnectors = "OldFromReferencesInConnectors";
        public const string OldToReferencesInConnectors = "OldToReferencesInConnectors";
        public const string Operation = "Operation";
    }
}
