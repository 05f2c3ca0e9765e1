namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Keys of the flags the client sets in an item message: the item is being loaded (not
    /// edited), the item is a table item.
    /// </summary>
    public static class MessagesBuilder
    {
        public const string IsBeingLoaded = nameof(IsBeingLoaded);

        public const string TableItem = nameof(TableItem);
    }
}
