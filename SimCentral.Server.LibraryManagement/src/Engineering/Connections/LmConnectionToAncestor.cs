namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    using SimCentral.Server.Shared;

    /// <summary>
    /// The connection a model makes between one of its variables or parameters and the one of the
    /// same name at the top of the model (ConnectToTopLevel); the model makes and removes it.
    /// </summary>
    public class LmConnectionToAncestor : LmConnection
    {
        public LmConnectionToAncestor(ISimObject owner, string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
            : base(owner, name, connectionType, connectionFrom, connectionTo)
        {
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new LmConnectionToAncestor(parent, newName, ConnectionType, ConnectionFrom == null ? null : new RelativeKey(parent, ConnectionFrom.RelativePath), ConnectionTo == null ? null : new RelativeKey(parent, ConnectionTo.RelativePath));
        }
    }
}
