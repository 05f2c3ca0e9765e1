using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using Ixvoto.Math.Graph;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;

#nullable enable

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    using Ixvoto.Math.Graph;
    using Ixvoto.Utilities;

    using SimCentral.Server.SimulationBuilding.Engineering.Parser;
    using SimCentral.Server.SimulationBuilding.Engineering.Variables;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

    /// <summary>
    /// Connection.
    /// </summary>
    [Obsolete("Connection is deprecated in perf, there is no replacement")]
    public class Connection : SimObject
    {
        /// <summary>
        /// Connection type choices.
        /// </summary>
        public const string ConnectionTypeChoices = "Parameter,Variable";

        /// <summary>
        /// Template source for this connection.
        /// </summary>
        private readonly IConnection? type;

        /// <summary>
        /// Connection type - "Parameter", "Variable" or "Model".
        /// </summary>
        private string connectionType;

        private ConnectionState state;

        private bool internalConnection;

        /// <summary>
        /// Null for connections that are not internal.
        /// </summary>
        private Connection? parentOfInternalConnection; // can be root connection or variable or parameter connection

        private readonly HashSet<Connection> instances = [];

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="template">
        /// The template.
        /// </param>
        public Connection(ModelBase? owner, IConnection template)
          : base(owner, template.Name, template, ItemTypes.Cloneable)
        {
            this.type = template;

            var connectionType = template.ConnectionType;
            // An empty type from the template falls back to "Parameter", the same as in every
            // other constructor and setter.
            this.connectionType = string.IsNullOrEmpty(connectionType) ? "Parameter" : connectionType;

            // System-generated connections are re-rooted at the nearest ancestor model holding a
            // compatible parameter or variable of the same name. If none is found, the connection
            // keeps a self-referencing key and is flagged as an error.
            if (template.SystemGenerated)
            {
                var toRelativePath = template.ConnectionTo!.RelativePath;
                var parent = this.FindParent(template, out var fullRelativePath);
                if (parent != null)
                {
                    if (template.IsVariableConnection)
                    {
                        // Replaces the short path with the name of the parent's variable found
                        // under that key.
                        toRelativePath = parent.VariableDictionary[toRelativePath].Name;
                    }

                    // Update the state with actual ConnectionFrom and ConnectionTo relative keys.
                    var toRelativeKey = new RelativeKey(parent, new[] { toRelativePath });
                    var fromRelativeKey = new RelativeKey(parent, new[] { fullRelativePath });

                    if (template.IsParameterConnection)
                    {
                        // The indexers throw if the owner or the parent has no parameter under
                        // toRelativePath. FindParent already found it on both, so this lookup is
                        // expected to succeed.
                        var childParameter = owner!.ParameterDictionary[toRelativePath];
                        var parentParameter = parent.ParameterDictionary[toRelativePath];
                        this.state = new ConnectionStateParameter(this, toRelativeKey, fromRelativeKey, parentParameter, childParameter);
                    }
                    else // variable or model
                    {
                        this.state = ConnectionState.Factory(this, this.connectionType, toRelativeKey, fromRelativeKey);
                    }
                }
                else
                {
                    // No compatible parent was found, so both ends point at the same key under the
                    // owner and the error flag is set.
                    RelativeKey relativeKey = new RelativeKey(this.Owner!, new[] { fullRelativePath });
                    this.state = ConnectionState.Factory(this, this.connectionType, relativeKey, relativeKey);
                    this.SetError(true);
                }
            }
            else
            {
                // Missing From or To ends stay null; the state factory receives them as they are.
                var connectionFrom = template.ConnectionFrom == null ? null : new RelativeKey(owner!, new[] { template.ConnectionFrom.RelativePath });
                var connectionTo = template.ConnectionTo == null ? null : new RelativeKey(owner!, new[] { template.ConnectionTo.RelativePath });
                this.state = ConnectionState.Factory(this, this.connectionType, connectionFrom, connectionTo);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="newName">
        /// The new name.
        /// </param>
        /// <param name="source">
        /// The source.
        /// </param>
        public Connection(ISimObject? owner, string newName, Connection source)
          : base(owner, newName, source, ItemTypes.Cloneable)
        {
            var connectionType = source.ConnectionType;
            this.connectionType = string.IsNullOrEmpty(connectionType) ? "Parameter" : connectionType;

            // Paths are re-resolved against the new owner, so a copy binds to objects under its
            // own parent rather than the source's.
            var connectionFrom = source.ConnectionFrom == null ? null : new RelativeKey(owner, new[] { source.ConnectionFrom.RelativePath });
            var connectionTo = source.ConnectionTo == null ? null : new RelativeKey(owner, new[] { source.ConnectionTo.RelativePath });
            this.internalConnection = source.internalConnection;
            this.state = ConnectionState.Factory(this, this.connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner of this connection.
        /// </param>
        /// <param name="name">
        /// Name of the connection.
        /// </param>
        /// <param name="connectionType">
        /// The type of connection.
        /// </param>
        /// <param name="connectionFrom">
        /// The connection from.
        /// </param>
        /// <param name="connectionTo">
        /// The connection to.
        /// </param>
        /// <param name="internalConnection"></param>
        public Connection(ISimObject? owner, string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo, bool internalConnection = false)
           : base(owner, name, ItemTypes.Cloneable)
        {
            if (string.IsNullOrEmpty(connectionType))
            {
                connectionType = "Parameter";
            }

            this.connectionType = connectionType;

            this.internalConnection = internalConnection;

            this.state = ConnectionState.Factory(this, connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public override string? Description
        {
            get => this.type?.Description;

            set
            {
            }
        }

        /// <summary>
        /// Gets the source type.
        /// </summary>
        public IConnection? SourceType => this.type;

        /// <summary>
        /// Gets or sets ConnectionType.
        /// </summary>
        public string ConnectionType
        {
            get => this.connectionType;

            set
            {
                if (this.connectionType != value)
                {
                    this.connectionType = value;
                    if (string.IsNullOrEmpty(this.connectionType))
                    {
                        this.connectionType = "Parameter";
                    }

                    // The new state is built from the resolved type and keeps the current
                    // From and To keys.
                    this.state = ConnectionState.Factory(this, this.connectionType);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsParameterConnection.
        /// </summary>
        public bool IsParameterConnection => "Parameter".Equals(this.connectionType, StringComparison.Ordinal);

        public bool MarkToBeDeleted { get; set; }

        /// <summary>
        /// Gets a value indicating whether IsVariableConnection.
        /// </summary>
        public bool IsVariableConnection => "Variable".Equals(this.connectionType, StringComparison.Ordinal);

        /// <summary>
        /// Gets a value indicating whether Is equipment connection.
        /// </summary>
        public bool IsModelConnection => "Model".Equals(this.connectionType, StringComparison.Ordinal);

        /// <summary>
        /// Gets connection from RelativeKey.
        /// </summary>
        public RelativeKey ConnectionFrom
        {
            get => this.state.ConnectionFrom;

            set => this.SetConnectionFrom(value);
        }

        /// <summary>
        /// Sets ConnectionFrom by RelativePath or full RelativeKey.
        /// </summary>
        /// <param name="value">The new connectionFrom Key.</param>
        /// <returns>The <see cref="Connection"/>.</returns>
        public List<Connection> SetConnectionFrom(RelativeKey value)
        {
            // Reset the state if we have set ConnectionFrom,
            // And the upstream model is either null or not fully instantiated
            return this.state.SetConnectionFromValue(value);
        }

        /// <summary>
        /// Gets connection to RelativeKey.
        /// </summary>
        public RelativeKey ConnectionTo
        {
            get => this.state.ConnectionTo;

            set => this.SetConnectionTo(value);
        }

        /// <summary>
        /// Gets a value indicating whether this connection cannot be added to the graph.
        /// </summary>
        public bool CannotBeAddedToGraph
        {
            get
            {
                // True when either end is unset or cannot be resolved to a SimObject.
                return this.ConnectionFrom?.SimObject is null || this.ConnectionTo?.SimObject is null;
            }
        }

        /// <summary>
        /// Sets ConnectionTo by RelativePath or full RelativeKey.
        /// </summary>
        /// <param name="value">The new connectionTo Key.</param>
        /// <returns>The <see cref="Connection"/>.</returns>
        public List<Connection> SetConnectionTo(RelativeKey value)
        {
            return this.state.SetConnectionToValue(value);
        }

        /// <summary>
        /// Gets a value indicating whether this connection tracks a parameter that has been deleted, or that it's
        /// reference model has been deleted.
        /// </summary>
        public bool ConnectionError => this.state.ConnectionErrorStatus;

        public bool SystemGenerated => this.SourceType is { } && this.SourceType.SystemGenerated;

        public void ClearErrorMessage()
        {
            // The message is cleared only for user-defined connections owned by a model.
            if (this.Owner is ModelBase && !this.SystemGenerated)
            {
                this.state.ClearErrorMessage();
            }
        }

        public void SetTooltip(string message)
        {
            this.state.ConnectionErrorMessage = message;
        }

        public void SetError(bool status)
        {
            this.state.ConnectionErrorStatus = status;
        }

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        public string? ToolTip
        {
            get
            {
                if (!string.IsNullOrEmpty(this.state.ConnectionErrorMessage))
                {
                    return this.state.ConnectionErrorMessage;
                }

                return null;
            }
        }

        public bool InternalConnection
        {
            get => this.internalConnection;

            set => this.internalConnection = value;
        }

        public HashSet<Connection> Instances => this.instances;

        public Connection? ParentOfInternalConnection
        {
            get => this.parentOfInternalConnection;

            set => this.parentOfInternalConnection = value;
        }

        /// <summary>
        /// Find the equipment which contains ToRelativePath so as to indicate a connection error
        /// in situations where an equipment is copy-pasted from another process.
        /// </summary>
        public ModelBase? FindParent(IConnection template, out string toRelativePath)
        {
            // Throws if the template has no ConnectionTo. On success, toRelativePath becomes the
            // owner-qualified path as seen from the parent found.
            var toRelativePathShortForm = template.ConnectionTo!.RelativePath;
            toRelativePath = toRelativePathShortForm;

            ISimObject? foundParameterOrVariable = null;
            // Throws InvalidCastException if the owner is not a ModelBase.
            ModelBase currModel = (ModelBase)this.Owner!;
            if (template.IsParameterConnection)
            {
                _ = currModel.TryGetParameter(toRelativePathShortForm, out var foundParameter);
                foundParameterOrVariable = foundParameter;
            }
            else if (template.IsVariableConnection)
            {
                _ = currModel.TryGetVariable(toRelativePathShortForm, out var foundVariable);
                foundParameterOrVariable = foundVariable;
            }

            // The target must exist on the owner itself before ancestors are searched; model
            // connections always return null here.
            if (foundParameterOrVariable == null)
            {
                return null;
            }

            var parent = currModel.Owner as ModelBase;
            bool foundValidParent = false;
            string fullPathSuffix = String.Empty;
            // Walks up the owner chain until a compatible same-named item is found, collecting the
            // names of each skipped level.
            while (parent != null)
            {
                if (template.IsParameterConnection)
                {
                    if (parent.TryGetParameter(toRelativePathShortForm, out var foundParentParameter)
                        && CompatibleParameter(foundParentParameter, (Parameter)foundParameterOrVariable))
                    {
                        foundValidParent = true;
                        break;
                    }
                }
                else
                {
                    if (template.IsVariableConnection
                       && parent.TryGetVariable(toRelativePathShortForm, out IVariableInstance? foundParentVariable)
                       && CompatibleVariable(foundParentVariable, (IVariableInstance)foundParameterOrVariable))
                    {
                        foundValidParent = true;
                        break;
                    }
                }

                // Prepends the skipped level. Example: skipping "B" then "A" gives "A.B.", and
                // with owner "M" and path "P" the result is "A.B.M.P".
                fullPathSuffix = parent.Name + "." + fullPathSuffix;
                parent = parent.Owner as ModelBase;
            }

            if (foundValidParent)
            {
                var fullSegment = this.Owner!.Name + "." + toRelativePathShortForm;
                toRelativePath = String.Empty.Equals(fullPathSuffix, StringComparison.Ordinal) ? fullSegment : fullPathSuffix + fullSegment;
            }

            if (!foundValidParent)
            {
                return null;
            }

            return parent;
        }

        /// <summary>
        /// This must be called after an object is assigned the new name.
        /// </summary>
        public override void ProcessRename(ISimObject? originator)
        {
            // Runs after the new name is set, so the base class updates names before the graph
            // keys are recomputed.
            base.ProcessRename(originator);

            if (originator is ISimulation)
            {
                // don't do anything for a simulation.
                return;
            }

            bool isPConnection = this.state is ConnectionStateParameter;
            if (isPConnection)
            {
                // Only parameter connections carry vertices in the main flowsheet's
                // RelativeKeyGraph.
                RelativeKeyGraph graph = this.state.ConnectionParent.MainFlowsheet().RelativeKeyGraph;

                // hashcode is calculated on ORIGINAL.
                int fromHashcode = this.ConnectionFrom.OriginalFullName.ToUpper(CultureInfo.InvariantCulture).GetHashCode();
                int toHashcode = this.ConnectionTo.OriginalFullName.ToUpper(CultureInfo.InvariantCulture).GetHashCode();
                IVertex<RelativeKey> foundVertex = graph.Find(this.ConnectionTo);
                if (foundVertex != null)
                {
                    // The vertex is taken out and added back because its hash code changes;
                    // updating it in place would leave it stored under the old hash. Its edges are
                    // kept.
                    graph.RemoveVertexWithoutRemovingEdges(this.ConnectionTo);
                    foundVertex.Value.hashcode = toHashcode;
                    graph.AddVertexIfNotFound(foundVertex);
                }

                foundVertex = graph.Find(this.ConnectionFrom);
                if (foundVertex != null)
                {
                    graph.RemoveVertexWithoutRemovingEdges(this.ConnectionFrom);
                    foundVertex.Value.hashcode = fromHashcode;
                    graph.AddVertexIfNotFound(foundVertex);
                }

                // change the hascode on the input parameters also to match the new name
                this.ConnectionFrom.hashcode = fromHashcode;
                this.ConnectionTo.hashcode = toHashcode;
            }
        }

        /// <summary>
        /// Copies the specific instance of ISimObject into the supplied parent, re-using the existing name.
        /// </summary>
        public override ISimObject CopyItem(ISimObject? parent, string newName)
        {
            return new Connection(parent, newName, this);
        }

        /// <summary>
        /// checks the connection versus a proposed new connection.  if the connection type has been changed or the
        /// relative key paths are different, they are different. returns true if different, false if same.
        /// </summary>
        public bool CheckConnectionRevision(IConnection sourceConnection)
        {
            // these two connection types just involve removing/adding connections.
            bool checkResult = (this.ConnectionType != sourceConnection.ConnectionType)
                                || this.state.CheckConnectionRevision(sourceConnection);

            return checkResult;
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            this.VisitConnection(visitor as ISimObjectVisitor);
        }

        public void VisitConnection(ISimObjectVisitor? visitor)
        {
            // Throws NullReferenceException if the visitor is not an ISimObjectVisitor.
            visitor.VisitConnection(this);
        }

        public void SetErrorMessage()
        {
            this.state.ClearErrorMessage();
        }

        /// <summary>
        /// Basically if the model is converted from static to instance or vice-versa, the ConnectionState should be reset to not contain any values
        /// or contain the values for the respective model.
        /// </summary>
        public void ResetConnection(ModelBase? model)
        {
            // The advanced static check is skipped only when the model is being deleted as part of
            // a model conversion; a null model keeps it enabled.
            bool isAdvanceStaticCheck = model?.IsDeletedAsPartOfModelConversion != true;
            // A connection that has instances resets each of them recursively and leaves its own
            // state as it is.
            if (this.instances.Count > 0)
            {
                foreach (var connection in this.instances)
                {
                    connection.ResetConnection(model);
                }
            }
            else
            {
                this.state.ResetConnection(isAdvanceStaticCheck);
            }
        }

        /// <summary>
        /// Basically if the model is converted from static to instance or vice-versa, then RelativeKeys will refer to different SimObject
        /// and the new SimObject must be added to the RelativeKeyGraph.
        /// </summary>
        public void AddSimObjectsToConnectionGraph(RelativeKey fromParameterRelativeKey, RelativeKey toParameterRelativeKey)
        {
            this.state.AddSimObjectsToConnectionGraph(fromParameterRelativeKey, toParameterRelativeKey);
        }

        /// <summary>
        /// The Path the connection is from.
        /// </summary>
        public ISimObject? FromSimObject()
        {
            return this.ConnectionFrom?.SimObject;
        }

        /// <summary>
        /// The Path that the connection goes to.
        /// </summary>
        public ISimObject? ToSimObject()
        {
            return this.ConnectionTo?.SimObject;
        }

        /// <summary>
        /// Reset the connectionFrom relative key back to the original value.  Put the SimObject as well.
        /// </summary>
        public void ResetConnectionFrom()
        {
            this.state.ResetConnectionFrom();
        }

        /// <summary>
        /// Reset the connectionTo relative key back to the original value.  Put the SimObject as well.
        /// </summary>
        public void ResetConnectionTo()
        {
            this.state.ResetConnectionTo();
        }

        /// <summary>
        /// Updates the parameter connections skewed relative key to point to the correct object.
        /// Most likely used when a model or composite model has been changed.
        /// Also, we do not set the values of the parameters if previous parent was the multivariable block.
        /// </summary>
        /// <param name="fromParameter"></param>
        /// <param name="toParameter"></param>
        /// <param name="toModel"></param>
        /// <param name="fromModel"></param>
        /// <returns></returns>
        public bool UpdateParameterConnection(ref Parameter? fromParameter, ref Parameter? toParameter, ModelBase? toModel, ModelBase? fromModel)
        {
            // A side whose model has no parameters is reset to its original key, and that
            // parameter's values are emptied; false means the connection was not updated. The To
            // side is checked before the From side.
            if (toModel is not null && toModel.ParameterDictionary.Count == 0)
            {
                this.state.ResetConnectionTo();
                toParameter = (Parameter)this.ConnectionTo.SimObject!;
                if (toParameter != null)
                {
                    toParameter.InstanceValue = string.Empty;
                    toParameter.DefaultValue = string.Empty;
                }

                return false;
            }

            if (fromModel is not null && fromModel.ParameterDictionary.Count == 0)
            {
                this.state.ResetConnectionFrom();
                fromParameter = (Parameter)this.ConnectionFrom.SimObject!;
                if (fromParameter != null)
                {
                    fromParameter.InstanceValue = string.Empty;
                    fromParameter.DefaultValue = string.Empty;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// This method determines if the parameter connection is valid.
        /// </summary>
        /// <remarks>
        /// A bad parameter connection is one where one of the models (TO or FROM) point to the same model but the parameters have different types:
        ///
        ///     Connection.ConnectionFrom.PreviousSimObject.Owner == model && Connection.ConnectionTo.PreviousSimObject.Owner == model
        ///     && Connection.ConnectionFrom.PreviousSimObject.ParameterDataType != Connection.ConnectionTo.PreviousSimObject.ParameterDataType
        ///
        /// </remarks>
        /// <param name="model"></param>
        /// <returns></returns>
        internal bool IsValidParameterConnection(ModelBase? model)
        {
            // Only a parameter connection with both ends resolved is judged. It is invalid when
            // both previous ends have the same data type and at least one of them is owned by the
            // given model.
            var isValid = !this.IsParameterConnection ||
                   this.ConnectionFrom.SimObject == null ||
                   this.ConnectionTo.SimObject == null ||
                   ((Parameter)this.ConnectionFrom.PreviousSimObject!).ParameterDataType != ((Parameter)this.ConnectionTo.PreviousSimObject!).ParameterDataType ||
                   (!Equals(this.ConnectionFrom.PreviousSimObject!.Owner, model) && !Equals(this.ConnectionTo.PreviousSimObject!.Owner, model));
            return isValid;
        }

        /// <summary>
        /// Change connection type.
        /// </summary>
        /// <param name="sourceConnection">
        /// The source Connection.
        /// </param>
        internal void ChangeConnectionType(IConnection sourceConnection)
        {
            RelativeKey? connectionFrom = null;
            RelativeKey? connectionTo = null;

            // The paths are re-resolved against this connection's owner, and the state is rebuilt
            // for the new type.
            if (sourceConnection.ConnectionFrom is not null)
            {
                string fromRelativePath = sourceConnection.ConnectionFrom.RelativePath;
                connectionFrom = new RelativeKey(this.Owner!, new[] { fromRelativePath });
            }

            if (sourceConnection.ConnectionTo is not null)
            {
                string toRelativePath = sourceConnection.ConnectionTo.RelativePath;
                connectionTo = new RelativeKey(this.Owner!, new[] { toRelativePath });
            }

            this.connectionType = string.IsNullOrEmpty(sourceConnection.ConnectionType) ? "Parameter" : sourceConnection.ConnectionType;

            this.state = ConnectionState.Factory(this, this.connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// The relative key to connection from on template object.  for example if Feedback System[0] correctly matches to
        /// Output.TerminalOut, and the template calls Output.TerminalOut, the new connection will specify
        /// Feedback System[0].TerminalOut. This method can handle template indexes into arrays of submodels.
        /// preferredRelativeKey is the ConnectionFrom or ConnectionTo from the parent connection ultimately connecting both
        /// parameters together.  For example, Feedback System[0].Stack.StackParameters.PressureAtTop.
        /// indexingConnection is the intermediate connection that contains the subscript, Stack.StackParameters.PressureAtTop, for example.
        /// </summary>
        public static string GenerateFromRelativePath(IConnection template, ModelBase owner, RelativeKey? relativeKey = null)
        {
            return GenerateRelativePath(template, owner, Direction.From, relativeKey);
        }

        /// <summary>
        /// The relative key to connection from on template object.  for example if Feedback System[0] correctly matches to
        /// Output.TerminalOut, and the template calls Output.TerminalOut, the new connection will specify
        /// Feedback System[0].TerminalOut. This method can handle template indexes into arrays of submodels.
        /// preferredRelativeKey is the ConnectionFrom or ConnectionTo from the parent connection ultimately connecting both
        /// parameters together.  For example, Feedback System[0].Stack.StackParameters.PressureAtTop.
        /// indexingConnection is the intermediate connection that contains the subscript, Stack.StackParameters.PressureAtTop, for example.
        /// </summary>
        public static string GenerateToRelativePath(IConnection template, ModelBase owner, RelativeKey? relativeKey = null)
        {
            return GenerateRelativePath(template, owner, Direction.To, relativeKey);
        }

        /// <summary>
        /// Inserts the index before the last segment, e.g. ("Feedback System.TerminalOut", 0) gives
        /// "Feedback System[0].TerminalOut". A path with no '.' makes Substring throw.
        /// </summary>
        public static string GenerateRelativePathIndexingIntoArrayOfSubmodels(string templateRelativePath, int index)
        {
            int indexOfLastDot = templateRelativePath.LastIndexOf('.');
            string front = templateRelativePath.Substring(0, indexOfLastDot);
            string back = templateRelativePath.Substring(indexOfLastDot);
            return string.Join(string.Empty, front, "[", index.ToString(CultureInfo.InvariantCulture), "]", back);
        }

        private static string GenerateRelativePath(IConnection template, ModelBase owner, Direction direction, RelativeKey? relativeKey = null)
        {
            IConnectionState state = template.State;
            // The given key overrides the template's own end for the chosen direction.
            relativeKey = relativeKey ?? (direction == Direction.From ? template.ConnectionFrom : template.ConnectionTo);
            string? path;
            // Without an iterator expression the path is used as is; with one, the lambda is
            // evaluated against the owner to get the submodel index.
            if ((direction == Direction.From && state.ConnectionFromIteratorTokenExpression == null)
                || (direction != Direction.From && state.ConnectionToIteratorTokenExpression == null))
            {
                path = relativeKey?.RelativePath;
            }
            else
            {
                int value = ParameterDictionary.ComputeValueFromLambdaExpression(
                    direction == Direction.From ? state.ConnectionFromIteratorTokenLambdaExpression! : state.ConnectionToIteratorTokenLambdaExpression!,
                    owner);
                path = GenerateRelativePathIndexingIntoArrayOfSubmodels(relativeKey!.RelativePath, value);
            }

            return path;
        }

        internal static bool CompatibleParameter(IParameterInstance sourceParameter, IParameterInstance parameter)
        {
            // Only scalars can match. Same data type is required, and for Variable-typed
            // parameters the ParameterType must match as well.
            if (parameter.IsScalar && sourceParameter.IsScalar)
            {
                if (parameter.ParameterDataType != sourceParameter.ParameterDataType)
                {
                    return false;
                }

                return sourceParameter.ParameterDataType != ParameterDataType.Variable || parameter.ParameterType == sourceParameter.ParameterType;
            }

            return false;
        }

        internal static bool CompatibleVariable(IVariableInstance sourceVariable, IVariableInstance variable)
        {
            // Scalar-ness and VarType must match exactly (ordinal). Arrays must also pass the
            // dimension check.
            if (sourceVariable.IsScalar != variable.IsScalar || !sourceVariable.VarType.Equals(variable.VarType, StringComparison.Ordinal))
            {
                return false;
            }

            return sourceVariable.IsScalar || ModelCompileMethods.IsValidDimension(sourceVariable, variable);
        }

        /// <summary>
        /// Specifies direction of the connection after solving
        /// </summary>
        private enum Direction
        {
            From,

            To,
        }
    }
}
