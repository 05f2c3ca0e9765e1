namespace SimCentral.Client.DataConnector.Model.Model
{
    /// <summary>
    /// The entity property names of a tag collection, as the server's tag collection entity
    /// (TagCollectionDefinition) names them.
    /// </summary>
    public static class Constants
    {
        public const string PropertyName = "Name";
        public const string PropertyDescription = "Description";
        public const string PropertyServer = "Server";
        public const string AllTagMappingsIncluded = "AllTagMappingsIncluded";
        public const string PropertyStatus = "Status";
        public const string PropertyErrorMessage = "ErrorMessage";
        public const string PropertyStartDateTime = "StartDateTime";
        public const string PropertySpan = "Span";
        public const string TagCollectionCheckStatus = "TagCollectionCheckStatus";
        public const string AlwaysUseCurrentDateTime = "AlwaysUseCurrentDateTime";
        public const string PropertyValue = "Value";
        public const string PropertyQuality = "Quality";
    }

    /// <summary>
    /// The item types of the data connector's objects (their EOType and the type of the child
    /// entities the server creates).
    /// </summary>
    public static class DataComponentTypes
    {
        public const string TagCollection = "TagCollection";
        public const string TagMapping = "TagMapping";
    }

    /// <summary>
    /// The flags of a tag collection's unit of work that ask the server for an action (its
    /// UpdateUoWProcessor reads them from the item's booleans).
    /// </summary>
    public static class DataMessageActionRequests
    {
        public const string SetTags = "SetTags";
        public const string ScreenTags = "ScreenTags";
        public const string UpdateLastGoodTags = "UpdateLastGoodTags";
    }

    /// <summary>
    /// The entity sources the server's entity commands are registered under
    /// (RelatedSourceId: the tag collections' manager 6, tag mappings 7).
    /// </summary>
    public enum Source : ushort
    {
        TagCollection = 6,
        TagMapping = 7,
    }

    /// <summary>
    /// The same sources under the names the simulation's tag collection list uses.
    /// </summary>
    public enum Sources : ushort
    {
        FunBlkDataManager = Source.TagCollection,
    }
}
