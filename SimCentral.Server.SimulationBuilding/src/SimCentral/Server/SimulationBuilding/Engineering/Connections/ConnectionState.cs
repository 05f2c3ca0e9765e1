/*
 * Holds the from/to endpoint state of a connection as relative keys, in a variant chosen by
 * connection type string. The directed common variant mirrors each endpoint pair as a directed
 * edge in the main flowsheet's relative key graph. It removes the old edge before every endpoint
 * change, re-adds vertices and the edge afterwards, and then asks the owning model to update its
 * connection elements. The variable variant never touches the graph: it updates the owner's
 * connection elements and may return what ModelCompileMethods.UpdateVariableConnections yields.
 * Both variants clear error state only for connections that are not system generated.
 */
using Ixvoto.Math.Graph;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    /// <summary>
    /// This class defines the current state of connectivity.
    /// </summary>
    [Obsolete("Connection is deprecated in perf, there is no replacement")]
    public abstract class ConnectionState
    {
        #region Fields

        /// <summary>
        /// This is set once by the constructor, and every graph, owner and error-state lookup below
        /// goes through this parent connection.
        /// </summary>
        private readonly Connection connectionParent = null;

        #endregion Fields

        #region Public Properties

        public abstract RelativeKey ConnectionFrom { get; }

        /// <summary>
        /// In the two variants shown, the directed one always returns null, while the variable one
        /// can return a list of updated connections.
        /// </summary>
        public abstract List<Connection> SetConnectionFromValue(RelativeKey key);

        public abstract RelativeKey ConnectionTo { get; }

        public abstract List<Connection> SetConnectionToValue(RelativeKey key);
        public abstract bool ConnectionErrorStatus { get; set; }

        public abstract string ConnectionErrorMessage { get; set; }

        #endregion Public Properties

        #region Public Methods

        public abstract void ClearErrorMessage();

        public abstract void AddSimObjectsToConnectionGraph(RelativeKey fromParameterRelativeKey, RelativeKey toParameterRelativeKey);

        /// <summary>
        /// mergeDeclaration is used only by the variable variant, which passes it on to Disconnect;
        /// the directed variant ignores it.
        /// </summary>
        public abstract void ResetConnection(bool mergeDeclaration = true);

        public abstract void CompileAfterUpdate(RelativeKey fromKey, RelativeKey toKey);

        public abstract void ResetConnectionFrom();

        public abstract void ResetConnectionTo();

        #endregion Public Methods

        #region Constructors

        protected ConnectionState(Connection connParent)
        {
            this.connectionParent = connParent;
        }

        #endregion Constructors

        #region Properties

        public Connection ConnectionParent
        {
            get { return this.connectionParent; }
        }

        #endregion Properties

        #region Methods

        public static ConnectionState Factory(Connection connection, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return CreateConnectionState(connection, connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// Takes the endpoints from the connection itself, so the new state starts from that
        /// connection's current from and to keys.
        /// </summary>
        public static ConnectionState Factory(Connection connection, string connectionType)
        {
            return CreateConnectionState(connection, connectionType, connection.ConnectionFrom, connection.ConnectionTo);
        }

        /// <summary>
        /// Returns true whenever any endpoint key or its sim object is missing on either side.
        /// Otherwise it returns true only if the source's to or from sim object reports its
        /// revision out of date against this state's matching object.
        /// </summary>
        public virtual bool CheckConnectionRevision(IConnection sourceConnection)
        {
            if (ConnectionFrom == null || ConnectionFrom.SimObject == null || ConnectionTo == null || ConnectionTo.SimObject == null || sourceConnection.ConnectionFrom == null || sourceConnection.ConnectionFrom.SimObject == null || sourceConnection.ConnectionTo == null || sourceConnection.ConnectionTo.SimObject == null)
            {
                return true;
            }

            var ConnFromSimObject = this.ConnectionFrom.SimObject;
            var ConnToSimObject = this.ConnectionTo.SimObject;
            var sourceConnFromSimObject = sourceConnection.ConnectionFrom.SimObject;

            return sourceConnection.ConnectionTo.SimObject.SourceRevisionOutOfDate(ConnToSimObject) || sourceConnFromSimObject.SourceRevisionOutOfDate(ConnFromSimObject);
        }

        private static ConnectionState CreateConnectionState(Connection connection, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // Only three types map to a state here; "Port", null and any other string throw
            // ArgumentException.
            switch (connectionType)
            {
                case "Variable":
                    return new ConnectionStateVariable(connection, connectionFrom, connectionTo);

                case "Parameter":
                    return new ConnectionStateParameter(connection, connectionFrom, connectionTo);

                case "Model":
                    return new ConnectionStateModel(connection, connectionFrom, connectionTo);

                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid connection type {0}.", connectionType));
            }
        }



        #endregion Methods
    }

    [Serializable]
    [Obsolete("Connection is deprecated in perf, there is no replacement")]
    public abstract class ConnectionStateDirectedCommon : ConnectionState
    {
        #region Fields

        /// <summary>
        /// Once added, each key is a vertex in the main flowsheet's relative key graph, and the
        /// pair forms one directed edge from -&gt; to, unless the error status is set.
        /// </summary>
        private RelativeKey connectionFrom = null;
        private RelativeKey connectionTo = null;

        private string connectionErrorMessage = null;
        private bool connectionErrorStatus = false;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Parent is ConnectionParent On the ConnectionState object.
        /// </summary>
        protected ConnectionStateDirectedCommon(Connection connParent, RelativeKey from,
          RelativeKey to)
          : base(connParent)
        {
            // Construction goes through the same setters as later changes, so it also registers
            // vertices and the edge and updates connection elements.
            Initialize(from, to);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateDirectedCommon" /> class.
        /// </summary>
        /// <param name="connectionParent"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="fromSimObject"></param>
        /// <param name="toSimObject"></param>
        protected ConnectionStateDirectedCommon(Connection connectionParent, RelativeKey from,
          RelativeKey to, ISimObject fromSimObject, ISimObject toSimObject)
          : base(connectionParent)
        {
            // This overload assigns the keys directly and bypasses the setters, so connection
            // elements are not updated. Both keys must be non-null, since their previous sim
            // objects are written at once.
            this.connectionFrom = from;
            this.connectionFrom.PreviousSimObject = fromSimObject;
            this.connectionTo = to;
            this.connectionTo.PreviousSimObject = toSimObject;
            // object.Equals counts two nulls or two equal keys as the same, so such a pair gets no
            // graph entries.
            if (!Equals(this.connectionFrom, this.connectionTo))
            {
                AddSimObjectsToConnectionGraph(this.connectionFrom, this.connectionTo);
            }
        }

        #endregion Constructor

        #region Properties

        public override bool ConnectionErrorStatus { get => connectionErrorStatus; set => connectionErrorStatus = value; }
        public override string ConnectionErrorMessage { get => connectionErrorMessage; set => connectionErrorMessage = value; }

        public override RelativeKey ConnectionFrom
        {
            get
            {
                return connectionFrom;
            }
        }

        public override RelativeKey ConnectionTo
        {
            get
            {
                return connectionTo;
            }
        }
        #endregion Properties

        #region IConnectionState Members

        public override List<Connection> SetConnectionFromValue(RelativeKey key)
        {
            // An unchanged key skips the graph rework but still refreshes the owner's connection
            // elements. The error is cleared in either case.
            if (!Equals(this.connectionFrom, key))
            {
                SetConnectionFrom(key);
            }
            else
            {
                this.UpdateConnectionElements();
            }

            this.ClearErrorMessage();
            return null;
        }

        public override List<Connection> SetConnectionToValue(RelativeKey key)
        {
            // Unlike the from setter, an unchanged to key leaves the error status and message as
            // they are.
            if (!Equals(this.connectionTo, key))
            {
                SetConnectionTo(key);
                this.ClearErrorMessage();
            }
            else
            {
                this.UpdateConnectionElements();
            }

            return null;
        }


        public override void ClearErrorMessage()
        {
            // System generated connections keep their error status and message; only other
            // connections are cleared.
            if (!this.ConnectionParent.SystemGenerated)
            {
                this.connectionErrorStatus = false;
                this.connectionErrorMessage = null;
            }
        }

        public override void AddSimObjectsToConnectionGraph(RelativeKey fromRelativeKey, RelativeKey toRelativeKey)
        {
            // A connection flagged as in error contributes no vertices and no edge.
            if (connectionErrorStatus)
            {
                return;
            }

            if (fromRelativeKey != null)
            {
                AddToConnectionGraph(fromRelativeKey);
            }

            if (toRelativeKey != null)
            {
                AddToConnectionGraph(toRelativeKey);
            }

            // The edge is added by key value and needs both ends. With one key null, only that
            // side's vertex is registered.
            if (fromRelativeKey != null && toRelativeKey != null)
            {
                ConnectionParent.MainFlowsheet().RelativeKeyGraph.AddDirectedEdgeByValue(fromRelativeKey, toRelativeKey);
            }
        }

        public override void ResetConnection(bool mergeDeclaration = true)
        {
            var relativeKeyGraph = ConnectionParent.MainFlowsheet().RelativeKeyGraph;

            // Only the directed edge is removed here; the vertices stay in the graph.
            relativeKeyGraph.RemoveDirectedEdgeByValue(this.connectionFrom, this.connectionTo);

            if (this.connectionTo != null && this.connectionTo.SimObject != null)
            {
                // For model connections, the recursive connections under the owner are scanned.
                // Every variable connection whose from or to path lies directly in the target
                // model is reset, and then the target model itself is reset.
                if (this is ConnectionStateModel) //Remove the Connection On the Children VarRefObjects, that are same as the connectionTo and the connection from relative Path starts with model name which is being reset.
                {
                    ModelBase modelBaseTo;
                    modelBaseTo = (ModelBase)connectionTo.SimObject;

                    bool IsVariableOfModelReferenceUsedInConnection(ModelBase referencedModel, RelativeKey connectionRelativeKey)
                    {
                        if (connectionRelativeKey == null)
                        {
                            return false;
                        }

                        var connectionFrom = connectionRelativeKey.OriginalFullName;
                        // Compares the key's name minus its last dot segment with the model's full
                        // name, ignoring case. For example, a key Flow.Pump1.Speed matches a model
                        // named flow.pump1.
                        return connectionFrom.Substring(0, connectionFrom.LastIndexOf('.')).Equals(referencedModel.OriginalFullName, StringComparison.OrdinalIgnoreCase);
                    }

                        foreach (var item in ((ModelBase)ConnectionParent.Owner).ConnectionsRecursive) // Check the Children STDs as well.
                    {
                        if (item.IsVariableConnection)
                        {

                            if (IsVariableOfModelReferenceUsedInConnection(modelBaseTo, item.ConnectionFrom))
                            {
                                // An item whose two ends both lie in the target model is reset
                                // twice, and each time the matching key's previous sim object is
                                // cleared.
                                item.ResetConnection((ModelBase)item.Owner);
                                item.ConnectionFrom.PreviousSimObject = null;
                            }

                            if (IsVariableOfModelReferenceUsedInConnection(modelBaseTo, item.ConnectionTo))
                            {
                                item.ResetConnection((ModelBase)item.Owner);
                                item.ConnectionTo.PreviousSimObject = null;
                            }
                        }

                    }

                    modelBaseTo.Reset();
                }

                // The graph is asked to re-evaluate from the to key only when the owner model
                // carries an error from connected parameters.
                if (!string.IsNullOrEmpty(((ModelBase)this.ConnectionParent.Owner).ErrorDueToConnectedParameters))
                {
                    relativeKeyGraph.ReevaluateToClearErrorOnModel(this.connectionTo);
                }
            }
        }

        public override void ResetConnectionFrom()
        {
            // Passes the current key back through the setter. The setter removes and re-adds the
            // edge, clears the key's previous sim object, refreshes the vertex's sim object and
            // updates connection elements.
            SetConnectionFrom(connectionFrom);
        }

        public override void ResetConnectionTo()
        {
            SetConnectionTo(connectionTo);
        }


        #endregion IConnectionState Members

        #region Private Methods
        /// <summary>
        /// Initializes the specified from.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private void Initialize(RelativeKey from, RelativeKey to)
        {
            // Order matters. Setting from while to is still null registers only the from vertex
            // and skips connection elements. Setting to then adds the to vertex and the edge, and
            // updates connection elements once both ends are known.
            SetConnectionFrom(from);
            SetConnectionTo(to);
            ClearErrorMessage();
        }

        private void SetConnectionFrom(RelativeKey value)
        {
            // The graph finds edges by key value, so the edge must be removed with the old pair
            // before the field changes.
            ConnectionParent.MainFlowsheet().RelativeKeyGraph.RemoveDirectedEdgeByValue(this.ConnectionFrom, this.ConnectionTo);

            if (connectionFrom != null)
            {
                connectionFrom.PreviousSimObject = null;
            }

            connectionFrom = value;
            // Equal or both-null endpoints leave the graph without an edge and skip the connection
            // element update.
            if (!Equals(connectionFrom, connectionTo))
            {
                AddSimObjectsToConnectionGraph(connectionFrom, connectionTo);
                UpdateConnectionElements();
            }
        }

        private void SetConnectionTo(RelativeKey value)
        {
            ConnectionParent.MainFlowsheet().RelativeKeyGraph.RemoveDirectedEdgeByValue(this.ConnectionFrom, this.ConnectionTo);

            if (connectionTo != null)
            {
                connectionTo.PreviousSimObject = null;
            }

            connectionTo = value;
            if (!Equals(connectionFrom, connectionTo))
            {
                AddSimObjectsToConnectionGraph(connectionFrom, connectionTo);
                UpdateConnectionElements();
            }
        }
        private void UpdateConnectionElements()
        {
            // Nothing is updated until both ends are set, and only when the parent connection is
            // owned by a model.
            if (this.connectionFrom == null || this.connectionTo == null)
            {
                return;
            }

            var model = this.ConnectionParent.Owner as ModelBase;
            if (model == null)
            {
                return;
            }

            model.UpdateConnectionElements(this.ConnectionParent, this.connectionFrom, this.connectionTo);
        }

        /// <summary>
        /// Adds to connection graph.
        /// </summary>
        /// <param name="relativeKey">The relative key.</param>
        private void AddToConnectionGraph(RelativeKey relativeKey)
        {
            IInternalFlowsheet mainFlowsheet = ConnectionParent.MainFlowsheet();
            IVertex<RelativeKey> vertex = mainFlowsheet.RelativeKeyGraph.Find(relativeKey);
            // A key not yet in the graph gets a new vertex. An existing vertex whose key now
            // resolves to a different sim object takes the new key, so the graph follows relinked
            // objects.
            if (vertex == null)
            {
                RelativeKeyVertex newVertex = new RelativeKeyVertex(relativeKey);
                mainFlowsheet.RelativeKeyGraph.AddVertex(newVertex);
            }
            else if (vertex.Value.SimObject != relativeKey.SimObject)
            {
                vertex.Value = relativeKey;
            }
        }

        #endregion Private Methods
    }

    [Obsolete("Connection is deprecated in perf, there is no replacement")]
    public class ConnectionStateVariable : ConnectionState
    {
        /// <summary>
        /// This variant keeps its own endpoint and error fields and never edits the relative key
        /// graph.
        /// </summary>
        private string connectionErrorMessage = null;
        private bool connectionErrorStatus = false;
        private RelativeKey connectionFrom = null;
        private RelativeKey connectionTo = null;

        public ConnectionStateVariable(Connection connectionParent, RelativeKey from, RelativeKey to)
          : base(connectionParent)
        {
            Initialize(from, to);
        }

        public override RelativeKey ConnectionFrom
        {
            get
            {
                return this.connectionFrom;
            }
        }

        public override List<Connection> SetConnectionFromValue(RelativeKey key)
        {
            // A changed key drops the old key's previous sim object and clears the error; an
            // unchanged key only refreshes elements.
            if (!Equals(connectionFrom, key))
            {
                {
                    if (connectionFrom != null)
                    {
                        this.connectionFrom.PreviousSimObject = null;
                    }

                    this.connectionFrom = key;

                    this.ClearErrorMessage();
                }
            }

            return UpdateConnectionElements();
        }

        public override RelativeKey ConnectionTo
        {
            get
            {
                return this.connectionTo;
            }
        }

        public override List<Connection> SetConnectionToValue(RelativeKey key)
        {
            if (!Equals(connectionTo, key))
            {
                {
                    if (connectionTo != null)
                    {
                        this.connectionTo.PreviousSimObject = null;
                    }

                    this.connectionTo = key;

                    this.ClearErrorMessage();
                }
            }

            return UpdateConnectionElements();
        }

        private List<Connection> UpdateConnectionElements()
        {
            if (this.connectionFrom == null || this.connectionTo == null)
            {
                return null;
            }

            var model = this.ConnectionParent.Owner as ModelBase;
            if (model == null)
            {
                return null;
            }

            // Variable connections are updated and their result returned only when the model
            // reports changed connection elements and the parent is not an internal connection;
            // otherwise the result is null.
            if (model.UpdateConnectionElements(this.ConnectionParent, this.connectionFrom, this.connectionTo))
            {
                if (!ConnectionParent.InternalConnection)
                {
                    return ModelCompileMethods.UpdateVariableConnections(model);
                }
            }

            return null;
        }

        private void Initialize(RelativeKey from, RelativeKey to)
        {
            // When the source template carries an iterator token expression for an end, that end's
            // path is generated from the template and owner instead of using the given key.
            SetFromRelativeKey(ConnectionParent.SourceType, from);
            SetToRelativeKey(ConnectionParent.SourceType, to);

            ClearErrorMessage();
        }

        private void SetFromRelativeKey(IConnection template, RelativeKey from)
        {
            if (template != null && !string.IsNullOrEmpty(template.State.ConnectionFromIteratorTokenExpression))
            {
                var targetRelativePath = Connection.GenerateFromRelativePath(template, (ModelBase)ConnectionParent.Owner, from);
                SetConnectionFromValue(GenerateRelativeKey(targetRelativePath));
            }
            else
            {
                SetConnectionFromValue(from);
            }
        }

        private void SetToRelativeKey(IConnection template, RelativeKey to)
        {
            if (template != null && !string.IsNullOrEmpty(template.State.ConnectionToIteratorTokenExpression))
            {
                var targetRelativePath = Connection.GenerateToRelativePath(template, (ModelBase) ConnectionParent.Owner, to);
                SetConnectionToValue(GenerateRelativeKey(targetRelativePath));
            }
            else
            {
                SetConnectionToValue(to);
            }
        }

        private RelativeKey GenerateRelativeKey(string targetRelativePath)
        {
            // A null generated path yields a null key, which leaves that end unset and blocks
            // element updates.
            return targetRelativePath != null ? new RelativeKey(((ModelBase) ConnectionParent.Owner), targetRelativePath) : null;
        }

        public override bool ConnectionErrorStatus { get => connectionErrorStatus; set => connectionErrorStatus = value; }

        public override string ConnectionErrorMessage { get => connectionErrorMessage; set => connectionErrorMessage = value; }
        /// <summary>
        /// Determines whether [contains bracket] [the specified var name in eqn].
        /// </summary>
        /// <param name="varNameInEqn">The var name in eqn.</param>
        /// <returns>
        ///   <c>true</c> if [contains bracket] [the specified var name in eqn]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool ContainsBracket(string varNameInEqn)
        {
            // Searches for '[' only from the last dot onward. So a[1].b gives false, a.b[2] gives
            // true, and x[0], with no dot, gives true.
            var dot = varNameInEqn.LastIndexOf('.');
            if (dot == -1)
            {
                dot = 0;
            }

            return varNameInEqn.IndexOf('[', dot) != -1;
        }

        /// <summary>
        /// Resets the connection Graph for connection.
        /// </summary>
        public override void ResetConnection(bool mergeDeclaration = true)
        {
            IVariableInstance from = null;
            IVariableInstance to = null;

            if (connectionFrom != null)
            {
                from = connectionFrom.SimObject as IVariableInstance;
            }

            if (connectionTo != null)
            {
                to = connectionTo.SimObject as IVariableInstance;
            }

            // Disconnect is attempted only when both ends resolve to variable instances that still
            // report connected variables.
            if (from != null &&
                to != null &&
                from.HasConnectedVariables &&
                to.HasConnectedVariables)
            {
                from.Disconnect(to, mergeDeclaration);
            }
        }

        /// <summary>
        /// Resets the connection from.
        /// </summary>
        public override void ResetConnectionFrom()
        {
            // The key itself is kept, so the net effect is clearing its previous sim object and
            // the error state.
            var value = connectionFrom;

            if (connectionFrom != null)
            {
                connectionFrom.PreviousSimObject = null;
            }

            connectionFrom = value;
            ClearErrorMessage();
        }

        /// <summary>
        /// Resets the connection to.
        /// </summary>
        public override void ResetConnectionTo()
        {
            var value = connectionTo;

            if (connectionTo != null)
            {
                connectionTo.PreviousSimObject = null;
            }

            connectionTo = value;
            ClearErrorMessage();
        }

        /// <summary>
        /// Clears the error message for the connection.
        /// </summary>
        public override void ClearErrorMessage()
        {
            if (!this.ConnectionParent.SystemGenerated)
            {
                this.connectionErrorStatus = false;
                this.connectionErrorMessage = null;
            }
        }

        /// <summary>
        /// Adds the sim objects to connection graph.
        /// </summary>
        /// <param name="fromRelativeKey">From relative key.</param>
        /// <param name="toRelativeKey">To relative key.</param>
        public override void AddSimObjectsToConnectionGraph(RelativeKey fromRelativeKey,
          RelativeKey toRelativeKey)
        {
        }

        /// <summary>
        /// Nothing is compiled here; the endpoint setters already return the updated connections.
        /// </summary>
        public override void CompileAfterUpdate(RelativeKey fromKey, RelativeKey toKey)
        {
        }
    }
}
