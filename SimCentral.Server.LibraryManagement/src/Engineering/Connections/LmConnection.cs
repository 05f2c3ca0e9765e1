/*
 * Holds a library model connection's owner, name and type string, and hands all work on its two
 * ends to a ConnectionState from ConnectionState.Factory. The ends, split positions, resolved end
 * types, iterator expressions and error status all live in that state. The state is rebuilt when
 * the type changes. When copying, it is built from the source's state with the end paths moved
 * under the new owner. CheckConnection refreshes the error, and while an error is set ToolTip
 * shows the state's error message instead of the stored tooltip.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A connection declared in a library model between two of its variables, parameters,
    /// submodels or ports (its type). What the ends may be, how they are checked and the
    /// iterators of array ends are kept by the <see cref="ConnectionState"/> of its type.
    /// </summary>
    public class LmConnection : SimObject, IConnection
    {
        private ConnectionState state;

        private string connectionType;

        private string toolTip = string.Empty;

        public LmConnection(ISimObject owner, string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
            : base(owner, name, ItemTypes.Connection)
        {
            this.connectionType = connectionType;
            // connectionType is assigned first so the new object already reports its type when
            // Factory receives it.
            state = ConnectionState.Factory(this, connectionType, connectionFrom, connectionTo);
            SimilarConnectionList = new List<IConnection>();
        }

        /// <summary>
        /// Copy constructor: the ends are the source's paths under the new owner.
        /// </summary>
        public LmConnection(ISimObject owner, string name, IConnection source)
            : base(owner, name, source, ItemTypes.Connection)
        {
            connectionType = source.ConnectionType;
            // The source's state goes to Factory. The ends become new RelativeKeys with the same
            // relative paths under the new owner, and a null end stays null.
            state = ConnectionState.Factory(
                this,
                source.State,
                connectionType,
                source.ConnectionFrom == null ? null : new RelativeKey(owner, source.ConnectionFrom.RelativePath),
                source.ConnectionTo == null ? null : new RelativeKey(owner, source.ConnectionTo.RelativePath));
            // Similar connections are not carried over from the source; the copy starts with an
            // empty list.
            SimilarConnectionList = new List<IConnection>();
        }

        public IConnectionState State => state;

        public string ConnectionType
        {
            get => connectionType;
            set
            {
                // Setting the same type again keeps the current state instead of rebuilding it.
                if (connectionType != value)
                {
                    connectionType = value;
                    // The right side reads the old state's ends before the field is replaced, so
                    // both ends move to the state for the new type. Only the ends are passed to
                    // Factory here.
                    state = ConnectionState.Factory(this, value, state.ConnectionFrom, state.ConnectionTo);
                }
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so a type such as "parameter" makes this
        /// and the three checks below false.
        /// </summary>
        public bool IsParameterConnection => "Parameter".Equals(connectionType, System.StringComparison.Ordinal);

        public bool IsVariableConnection => "Variable".Equals(connectionType, System.StringComparison.Ordinal);

        public bool IsModelConnection => "Model".Equals(connectionType, System.StringComparison.Ordinal);

        public bool IsPortConnection => "Port".Equals(connectionType, System.StringComparison.Ordinal);

        public RelativeKey ConnectionFrom
        {
            get => state.ConnectionFrom;
            set => state.ConnectionFrom = value;
        }

        public RelativeKey ConnectionTo
        {
            get => state.ConnectionTo;
            set => state.ConnectionTo = value;
        }

        public List<int> ConnectionFromSplitPos => state.ConnectionFromSplitPos;

        public List<int> ConnectionToSplitPos => state.ConnectionToSplitPos;

        public ISimObject ConnectionFromType => state.ConnectionFromType;

        public ISimObject ConnectionToType => state.ConnectionToType;

        public void SetConnectionFrom(RelativeKey connectionFrom, bool doErrorChecking) => state.SetConnectionFrom(connectionFrom, doErrorChecking);

        public void SetConnectionTo(RelativeKey connectionTo, bool doErrorChecking) => state.SetConnectionTo(connectionTo, doErrorChecking);

        public List<IConnection> SimilarConnectionList { get; set; }

        public string StartIteratorExpression
        {
            get => state.StartIteratorExpression;
            set => state.StartIteratorExpression = value;
        }

        public string EndIteratorExpression
        {
            get => state.EndIteratorExpression;
            set => state.EndIteratorExpression = value;
        }

        public bool ConnectionError => state.ConnectionErrorStatus;

        public IList<string> ConnectionFromList => state.ConnectionFromList;

        public IList<string> ConnectionToList => state.ConnectionToList;

        public bool AreConnectionFromAndToListsSame => state.AreConnectionFromAndToListsSame;

        /// <summary>
        /// Without an error this returns the text from SetTooltip, which is empty until one is set.
        /// </summary>
        public string ToolTip => ConnectionError ? state.ConnectionErrorMessage : toolTip;

        public override bool HasTemplateError => ConnectionError;

        /// <summary>
        /// The message is computed before UpdateError runs, so the error status is updated after
        /// the message is set.
        /// </summary>
        public void CheckConnection()
        {
            state.SetErrorMessage();
            UpdateError();
        }

        /// <summary>
        /// A null message is stored as an empty string, so ToolTip never returns null from this
        /// field.
        /// </summary>
        public void SetTooltip(string message) => toolTip = message ?? string.Empty;

        public void SetError(bool status) => state.ConnectionErrorStatus = status;

        public void SetErrorStatusOnOwner()
        {
            (Owner as Models.LmModelBase)?.SetNeedsSolveAnalyzeForTopObject();
        }

        public bool CheckConnectionRevision(IConnection connection) => state.CheckConnectionRevision(connection);

        public void SetErrorMessage() => state.SetErrorMessage();

        public void UpdateError() => state.UpdateError();

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Goes through the copy constructor, so the copy's state starts from this connection's
            // state.
            return new LmConnection(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // Every visitor gets the base visit. Only a visitor that also implements
            // ILmSimObjectVisitor reaches VisitConnection.
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitConnection(this);
        }
    }
}
