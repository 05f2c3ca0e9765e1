/*
 * String keys for the item messages of flowsheet objects, connectors and their graphics. They are
 * kept as constants so that code writing a message and code reading it use the same spelling;
 * changing a value changes the key both sides use.
 */
namespace SimCentral.Client.DataServices.Helpers
{
    /// <summary>
    /// Keys of the item messages for flowsheet objects, connectors and their graphics.
    /// </summary>
    public static class RelDBConstants
    {
        public const string Name = "Name";
        public const string Model = "Model";
        public const string GraphicalObject = "GraphicalObject";
        public const string Connector = "Connector";
        public const string Implementation = "Implementation";
        public const string FromPort = "FromPort";
        public const string ToPort = "ToPort";
        public const string ParentCanvas = "ParentCanvas";
        public const string OwnerFlowsheetId = "OwnerFlowsheetId";
        /// <summary>
        /// A connector's start and end points go under four separate keys, one per axis, not as one
        /// combined point value.
        /// </summary>
        public const string StartPointPositionX = "StartPointPositionX";
        public const string StartPointPositionY = "StartPointPositionY";
        public const string EndPointPositionX = "EndPointPositionX";
        public const string EndPointPositionY = "EndPointPositionY";
        public const string SelectedSimObjectNames = "SelectedSimObjectNames";
        public const string New = "New";
        public const string Dirty = "Dirty";
        public const string Copy = "Copy";
        /// <summary>
        /// This is a separator character, not a key name like the others.
        /// </summary>
        public const string Comma = ",";
    }
}
