namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Makes the connections of library models.
    /// </summary>
    public static class ConnectionShared
    {
        public static IConnection CreateConnection(ISimObject owner, string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return new LmConnection(owner, name, connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// A copy of a model type's connection in a model made from that type.
        /// </summary>
        public static IConnection CreateConnection(ISimObject owner, string name, IConnection source)
        {
            return new LmConnection(owner, name, source);
        }

        /// <summary>
        /// The connection of a variable or parameter to the one of its name at the top level.
        /// </summary>
        public static IConnection CreateInternalConnection(ISimObject owner, string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return new LmConnectionToAncestor(owner, name, connectionType, connectionFrom, connectionTo);
        }
    }
}
