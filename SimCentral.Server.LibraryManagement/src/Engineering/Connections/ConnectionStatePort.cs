/*
 * Validates a connection between two ports and builds the port names offered as its From and To
 * choices. SetErrorMessage runs the base generic check, then the multiport chain (start/end
 * iterator expressions, then each side through the helper, ending with the array submodel
 * identifier check). Only if neither reports an error does it check port type, direction, iterator
 * use on array owners and reuse of the same port across the root model's connections. Every result
 * lands in the shared ConnectionErrorStatus and ConnectionErrorMessage, and the multiport methods
 * return that status so their chain stops at the first error. SetConnectionExistsError skips the
 * base duplicate check when both ends are multiple ports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    /// <summary>
    /// Connection State For Port </summary>
    public class ConnectionStatePort : ConnectionState
    {
        /// <summary>
        /// more than one Connection error message
        /// </summary>
        public const string MoreThanOneConnection = "more than one Connection.";

        /// <summary>
        /// Connection already exists.
        /// </summary>
        public const string DuplicateConnection = "Connection already exists.";

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatePort" /> class with connection from and to relative keys
        /// </summary>
        /// <param name="connectionParent">Connection parent</param>
        /// <param name="from">Connection from</param>
        /// <param name="to">Connection to</param>
        public ConnectionStatePort(IConnection connectionParent, RelativeKey from, RelativeKey to)
          : base(connectionParent, from, to)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatePort"/> class.
        /// </summary>
        /// <param name="connectionParent">Connection parent object reference</param>
        /// <param name="sourceConnectionState">Source ConnectionState object</param>
        /// <param name="from">RelativeKey object instance for source</param>
        /// <param name="to">RelativeKey object for non source</param>
        public ConnectionStatePort(IConnection connectionParent, IConnectionState sourceConnectionState, RelativeKey from, RelativeKey to)
          : base(connectionParent, sourceConnectionState, from, to)
        {
        }

        /// <summary>
        /// Gets port names list for connection From.
        /// </summary>
        public override IList<string> ConnectionFromList => GeneratePortNames((LmModelBase)this.ConnectionParent.Owner, LmModelDirectionType.Outbound);

        /// <summary>
        /// Gets connection To.
        /// </summary>
        public override IList<string> ConnectionToList => GeneratePortNames((LmModelBase)this.ConnectionParent.Owner, LmModelDirectionType.Inbound);

        /// <summary>
        /// Gets a value indicating whether the connection from and to lists are the same or not.
        /// </summary>
        public override bool AreConnectionFromAndToListsSame => false;

        /// <summary>
        /// Validate multiport
        /// </summary>
        /// <returns>true if the multiport validation found an error</returns>
        private bool ValidateMultiport()
        {
            // The as casts give null for a missing end or a non-port object; returning false then
            // means no multiport error was found, so SetErrorMessage goes on to its own checks.
            var fromPort = this.ConnectionFrom?.SimObject as PortType;
            var toPort = this.ConnectionTo?.SimObject as PortType;
            if (fromPort == null || toPort == null)
            {
                return false;
            }

            // Status is cleared before the chain because each step returns the accumulated
            // ConnectionErrorStatus; a stale true would stop the chain at once.
            this.ConnectionErrorStatus = false;
            this.ConnectionErrorMessage = null;

            // The helper runs once per side with the ports swapped: first fromPort with the To
            // iterator data, then toPort with the From iterator data. In each call the iterator
            // belongs to the second port argument and is checked against that end's owning
            // submodel. The || stops at the first step that returns true.
            return this.ValidateMultiPortStartEndIteratorExpressions(fromPort, toPort) ||
                this.ValidateMultiPortHelper(this.ConnectionFrom, this.ConnectionTo, fromPort, toPort, this.IsConnectionToIteratorDefined, this.ConnectionToIteratorTokenExpression, "\"To\"") ||
                this.ValidateMultiPortHelper(this.ConnectionFrom, this.ConnectionTo, toPort, fromPort, this.IsConnectionFromIteratorDefined, this.ConnectionFromIteratorTokenExpression, "\"From\"");
        }

        /// <summary>
        /// Validate multi port connection
        /// </summary>
        /// <param name="fromPort">Connection from port Type</param>
        /// <param name="toPort">Connection to port Type</param>
        /// <returns>true if the multiport validation found an error</returns>
        private bool ValidateMultiPortStartEndIteratorExpressions(PortType fromPort, PortType toPort)
        {
            // Start and End iterator expressions are rejected only when both ports are declared
            // Multiple; with a single multiport they may still be needed.
            if ((fromPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple) &&
                (toPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple))
            {
                if (!string.IsNullOrEmpty(this.StartIteratorExpression))
                {
                    this.ConnectionErrorMessage = "\"Start\" iterator expression is not required when connection has multiports on both sides";
                    this.ConnectionErrorStatus = true;
                }
                else if (!string.IsNullOrEmpty(this.EndIteratorExpression))
                {
                    this.ConnectionErrorMessage = "\"End\" iterator expression is not required when connection has multiporton both sides";
                    this.ConnectionErrorStatus = true;
                }
            }

            // If neither branch ran, this returns the false set at the start of ValidateMultiport.
            return this.ConnectionErrorStatus;
        }

        /// <summary>
        /// To help validate the multi port connection
        /// </summary>
        /// <param name="fromPortRelativeKey">Is connection from relative key</param>
        /// <param name="toPortRelativeKey">Is connection to relative key</param>
        /// <param name="multiPort">Is multi port</param>
        /// <param name="otherPortToValidate">Is other port to validate</param>
        /// <param name="isIteratorDefinedOnOtherPort">Is iterator defined on other port </param>
        /// <param name="iteratorTokenOnOtherPort">Is iterator token on the other port</param>
        /// <param name="otherPortTitle">Is other port title</param>
        /// <returns>true if the multi-port validation found an error</returns>
        private bool ValidateMultiPortHelper(RelativeKey fromPortRelativeKey, RelativeKey toPortRelativeKey, PortType multiPort, PortType otherPortToValidate, bool isIteratorDefinedOnOtherPort, string iteratorTokenOnOtherPort, string otherPortTitle)
        {
            // Applies when either port is Multiple. A pair of single ports passes straight through
            // and returns the current status.
            if ((multiPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple) ||
                (otherPortToValidate.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple))
            {
                // The owner checked is the owning submodel of the To end by default; the title
                // comparison below switches it to the From end when the From side is being
                // validated.
                var ownerSubModel = (ModelType)((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionTo.RelativePath);
                if (string.Equals(otherPortTitle, "\"From\"", System.StringComparison.Ordinal))
                {
                    ownerSubModel = (ModelType)((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionFrom.RelativePath);
                }

                // checks for error one from multiport to multiport.
                if (fromPortRelativeKey.RelativePaths.Length == 1 &&
                    toPortRelativeKey.RelativePaths.Length == 1)
                {
                    // A RelativePaths length of 1 on both keys means neither end goes through a
                    // submodel, like the unprefixed own-port entries GeneratePortNames produces,
                    // so a multiport connection cannot be formed there.
                    this.ConnectionErrorMessage = "\"From\" and \"To\" ports are invalid as multi port connection is not supported within the model";
                    this.ConnectionErrorStatus = true;
                }
                else if (isIteratorDefinedOnOtherPort && string.IsNullOrEmpty(ownerSubModel.Dimension))
                {
                    // An iterator on this side needs an owner with a Dimension, i.e. an array
                    // submodel.
                    this.ConnectionErrorMessage = otherPortTitle + " port is invalid as its owner is not an array submodel";
                    this.ConnectionErrorStatus = true;
                }
                else if (!isIteratorDefinedOnOtherPort && !string.IsNullOrEmpty(ownerSubModel.Dimension))
                {
                    // The reverse case: an array owner reached with no iterator has no way to
                    // select an element.
                    this.ConnectionErrorMessage = otherPortTitle + " port is invalid as its owner is an array submodel. Missing submodel identifier.";
                    this.ConnectionErrorStatus = true;
                }
                else if (isIteratorDefinedOnOtherPort)
                {
                    // Only an iterator on an array owner reaches the identifier check, whose
                    // result is returned directly.
                    return this.ValidateMultiPortArraySubmodelIdentifer(multiPort, iteratorTokenOnOtherPort, otherPortTitle);
                }
            }

            return this.ConnectionErrorStatus;
        }

        /// <summary>
        /// ValidateMultiPortArraySubmodelIdentifer
        /// </summary>
        /// <param name="multiPort">is Multiport object</param>
        /// <param name="iteratorTokenOnOtherPort">iteratorTokenOnOtherPort token</param>
        /// <param name="otherPortTitle">otherPortTitle</param>
        /// <returns>return multiPortValidation</returns>
        private bool ValidateMultiPortArraySubmodelIdentifer(PortType multiPort, string iteratorTokenOnOtherPort, string otherPortTitle)
        {
            // With both Start and End expressions present, the token is not inspected and false is
            // returned.
            if (!string.IsNullOrEmpty(this.StartIteratorExpression) && !string.IsNullOrEmpty(this.EndIteratorExpression))
            {
                return false;
            }

            // The iterator token is looked up as a parameter of the connection's owning model;
            // when not found, parameter is not used in any branch below.
            var parameterFound = ((LmModelBase)this.ConnectionParent.Owner).TryGetParameter(iteratorTokenOnOtherPort, out IParameter parameter);
            // A side flagged as a valid constant iterator skips the existence and integer-type
            // checks. The dimension check below still runs if the token also names a parameter.
            if ((otherPortTitle.Equals("\"From\"", System.StringComparison.Ordinal) && this.IsConnFromIteratorValidConst) ||
                (otherPortTitle.Equals("\"To\"", System.StringComparison.Ordinal) && this.IsConnToIteratorValidConst))
            {
                // don't need to check forward.
            }
            else if (!parameterFound)
            {
                this.ConnectionErrorMessage = otherPortTitle + " port owner index is invalid as it is not a valid parameter";
                this.ConnectionErrorStatus = true;
            }
            else if (parameter.ParameterDataType != LmParameterDataType.Integer)
            {
                this.ConnectionErrorMessage = otherPortTitle + " port owner index is invalid as it is not a valid integer parameter";
                this.ConnectionErrorStatus = true;
            }

            // This check runs even after an error above and can replace its message. For a
            // Multiple port, the index parameter must be dimensioned over the port's name plus
            // ".StreamList", compared case-insensitively: port "Feed" accepts a Dimension of
            // "feed.streamlist".
            if (parameterFound && (multiPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple))
            {
                if (string.IsNullOrEmpty(parameter.Dimension) ||
                    !parameter.Dimension.Equals(multiPort.OriginalSubmodelLastName + ".StreamList", StringComparison.OrdinalIgnoreCase))
                {
                    this.ConnectionErrorMessage = otherPortTitle + " port owner index is invalid as it is not a valid array parameter dimensioned over " + multiPort.OriginalSubmodelLastName + ".StreamList";
                    this.ConnectionErrorStatus = true;
                }
            }

            return this.ConnectionErrorStatus;
        }

        /// <summary>
        /// This method sets a boolean called Connection Exists Error based on the from and to connections
        /// </summary>
        public override void SetConnectionExistsError()
        {
            // Following If Statement was added to ignore checking for existence of connection in case of Multi-Port to Multi-Port connection.
            if ((this.ConnectionFrom != null) && (this.ConnectionTo != null))
            {
                PortType queryPortTypeFrom = (PortType)this.ConnectionFrom.SimObject;
                PortType queryPortTypeTo = (PortType)this.ConnectionTo.SimObject;
                // Two multiple ports may be joined by several connections, so the duplicate check
                // is skipped for that pair only.
                if ((queryPortTypeFrom != null) && (queryPortTypeTo != null) && (queryPortTypeFrom.IsMultiple && queryPortTypeTo.IsMultiple))
                {
                    return;
                }
            }

            // Every other pair, including one with a missing end, uses the base duplicate check.
            base.SetConnectionExistsError();
        }

        /// <summary>
        /// Set the Error Status and Message
        /// </summary>
        public override void SetErrorMessage()
        {
            // The generic check and the multiport chain both run before anything here reads the
            // ports; a true from either means an error is already recorded.
            if (this.SetErrorMessage<PortType>() || this.ValidateMultiport())
            {
                return;
            }

            // Ports and their immediate owning models are resolved from the connection's owning
            // model by relative path; the owners feed the array submodel checks below.
            var fromPort = (PortType)((LmModelBase)this.ConnectionParent.Owner).FindSimObject(this.ConnectionFrom.RelativePath);
            var toPort = (PortType)((LmModelBase)this.ConnectionParent.Owner).FindSimObject(this.ConnectionTo.RelativePath);
            var fromOwningModel = ((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionFrom.RelativePath);
            var toOwningModel = ((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionTo.RelativePath);
            this.ConnectionFromType = fromPort;
            this.ConnectionToType = toPort;

            // If either port is Multiple, the direction, array and reuse checks below are skipped,
            // since the multiport chain has already judged that pair.
            bool isSourceMultiplePortDeclaration = fromPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple;
            bool isTargetMultiplePortDeclaration = toPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple;

            // Cleared again because this path sets an error only when a check fails.
            this.ConnectionErrorStatus = false;
            this.ConnectionErrorMessage = null;
            // Ports of different model types cannot be joined regardless of direction.
            if (fromPort.ModelType != toPort.ModelType)
            {
                this.ConnectionErrorMessage = "\"From\" and \"To\" ports should have the same type.";
                this.ConnectionErrorStatus = true;
            }
            else if (!(isSourceMultiplePortDeclaration || isTargetMultiplePortDeclaration))
            {
                // one port cannot connect to another port of the same direction
                if ((this.ConnectionFrom.RelativePaths.Length == 1 && fromPort.Direction == LmModelDirectionType.Inbound) ||
                    (this.ConnectionFrom.RelativePaths.Length > 1 && fromPort.Direction == LmModelDirectionType.Outbound))
                {
                    // A From port is invalid when it is an Inbound port of this model (one path
                    // segment) or an Outbound port of a submodel (more than one segment). This
                    // matches ConnectionFromList, which offers own Outbound ports and submodel
                    // ports of other directions. The direction is formatted with the invariant
                    // culture.
                    this.ConnectionErrorMessage = string.Format(CultureInfo.InvariantCulture, "\"From\" port is invalid as it is an {0} port", fromPort.Direction);
                    this.ConnectionErrorStatus = true;
                }
                else if ((this.ConnectionTo.RelativePaths.Length == 1 && toPort.Direction == LmModelDirectionType.Outbound) ||
                    (this.ConnectionTo.RelativePaths.Length > 1 && toPort.Direction == LmModelDirectionType.Inbound))
                {
                    // The mirror rule for To: an Outbound port of this model or an Inbound port of
                    // a submodel is rejected, matching ConnectionToList.
                    this.ConnectionErrorMessage = string.Format(CultureInfo.InvariantCulture, "\"To\" port is invalid as it is an {0} port", toPort.Direction);
                    this.ConnectionErrorStatus = true;
                }
                else if (!IsArraySubModelValid((ModelType)fromOwningModel, fromPort, this.IsConnectionFromIteratorDefined))
                {
                    // The iterator on each side must match whether its owning submodel is an
                    // array; see IsArraySubModelValid.
                    this.ConnectionErrorMessage = "From port: Dimensioned submodel or iterator expression Invalid. Use iterator expression with dimensioned submodel.";
                    this.ConnectionErrorStatus = true;
                }
                else if (!IsArraySubModelValid((ModelType)toOwningModel, toPort, this.IsConnectionToIteratorDefined))
                {
                    this.ConnectionErrorMessage = "To port: Dimensioned submodel or iterator expression Invalid. Use iterator expression with dimensioned submodel.";
                    this.ConnectionErrorStatus = true;
                }
                else if (this.ConnectingMoreThanOnceToSamePort(false))
                {
                    // Reuse of the same From port is checked across the root model's connections.
                    // RequiresRuntimeCheck is also set inside the scan on any match.
                    this.ConnectionErrorMessage = "Same \"From\" port used in more than one Connection.";
                    this.ConnectionErrorStatus = true;
                    this.RequiresRuntimeCheck = true;
                }
                else if (this.ConnectingMoreThanOnceToSamePort(true))
                {
                    // Same check for the To port, run only if the From side passed.
                    this.ConnectionErrorMessage = "Same \"To\" port used in more than one Connection.";
                    this.ConnectionErrorStatus = true;
                    this.RequiresRuntimeCheck = true;
                }
            }
        }

        /// <summary>
        /// Valid when an iterator is defined exactly when the owner has a Dimension. An owner with
        /// Dimension "N" and no iterator fails; an owner without Dimension but with an iterator
        /// also fails; otherwise true.
        /// </summary>
        private static bool IsArraySubModelValid(ModelType fromOrToModel, PortType fromOrToPort, bool isConnectionFromOrToIteratorDefined)
        {
            bool isValid = true;

            // Confirm that iterator expressions are only used for arrays
            if (isConnectionFromOrToIteratorDefined && string.IsNullOrEmpty(fromOrToModel.Dimension))
            {
                isValid = false;
            }
            else if (!string.IsNullOrEmpty(fromOrToModel.Dimension) && !isConnectionFromOrToIteratorDefined)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Builds one level of names. Ports of this model with the requested direction are listed
        /// first, bare; then, per non-port submodel in sequence order, its ports of any other
        /// direction, prefixed with the submodel name. For Outbound: own port "Out1" gives "Out1",
        /// and submodel "Pump" with inbound "In" gives "Pump.In".
        /// </summary>
        private static IList<string> GeneratePortNames(LmModelBase model, LmModelDirectionType direction)
        {
            List<string> portNames = new List<string>();
            var portTemplates = model.PortTemplateDictionary.Where(b => b.Direction == direction).OrderBy(b => b.SequenceId);
            foreach (var portTemplate in portTemplates)
            {
                portNames.Add(portTemplate.OriginalSubmodelLastName);
            }

            // Ports are excluded so they are not treated as submodels holding ports of their own.
            var submodels = model.AllSubmodelsDictionary.Where(b => !(b is PortType)).OrderBy(b => b.SequenceId);
            foreach (var submodel in submodels)
            {
                // The opposite direction is used because a submodel's inbound port receives what
                // this model sends out, and the reverse.
                portTemplates = submodel.PortTemplateDictionary.Where(b => b.Direction != direction).OrderBy(b => b.SequenceId);
                foreach (var portTemplate in portTemplates)
                {
                    portNames.Add(submodel.OriginalSubmodelLastName + "." + portTemplate.OriginalSubmodelLastName);
                }
            }

            return portNames;
        }

        /// <summary>
        /// inBound true checks the To end, false the From end. Both branches scan every port
        /// connection in the root model's ConnectionDictionary, not only this model's.
        /// </summary>
        private bool ConnectingMoreThanOnceToSamePort(bool inBound)
        {
            // An empty ConditionName marks an unconditioned connection; two conditioned
            // connections may share a port without error.
            bool isBaseCondition = string.IsNullOrEmpty(this.ConnectionParent.ConditionName);
            // A missing end compares as an empty string, so it matches only other connections
            // whose same end is also missing.
            string checkRelativePath = inBound ? (this.ConnectionTo != null ? this.ConnectionTo.RelativePath : string.Empty) : (this.ConnectionFrom != null ? this.ConnectionFrom.RelativePath : string.Empty);

            if (inBound)
            {
                foreach (var connection in this.ConnectionParent.RootModel().ConnectionDictionary)
                {
                    if (connection.IsPortConnection)
                    {
                        // Port connections hold a ConnectionStatePort, which gives access to the
                        // other connection's iterator token fields.
                        ConnectionStatePort connectionState = (ConnectionStatePort)connection.State;

                        // A match needs another connection (reference comparison, so this one is
                        // excluded) with the same To path and the same To iterator token.
                        if (this.ConnectionParent != connection &&
                            object.Equals(checkRelativePath, connectionState.ConnectionTo != null ? connectionState.ConnectionTo.RelativePath : string.Empty) &&
                            connectionState.connectionToIteratorTokenExpression == this.connectionToIteratorTokenExpression)
                        {
                            // Any match marks the connection for a runtime check, even when no
                            // error is reported.
                            this.RequiresRuntimeCheck = true;
                            // When this connection uses a start iterator, overlaps cannot be
                            // judged here, so the first match returns false.
                            if (this.IsIteratorUsed())
                            {
                                return false;
                            }

                            // An error is reported only if the other connection has no start
                            // iterator and at least one of the two is unconditioned; otherwise the
                            // scan continues.
                            if (!connectionState.IsIteratorUsed() && (isBaseCondition || string.IsNullOrEmpty(connection.ConditionName)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var connection in this.ConnectionParent.RootModel().ConnectionDictionary)
                {
                    if (connection.IsPortConnection)
                    {
                        ConnectionStatePort connectionState = (ConnectionStatePort)connection.State;

                        // The From branch mirrors the To branch: same From path and same From
                        // iterator token.
                        if (this.ConnectionParent != connection &&
                            object.Equals(checkRelativePath, connectionState.ConnectionFrom != null ? connectionState.ConnectionFrom.RelativePath : string.Empty) &&
                            connectionState.connectionFromIteratorTokenExpression == this.connectionFromIteratorTokenExpression)
                        {
                            this.RequiresRuntimeCheck = true;
                            if (this.IsIteratorUsed())
                            {
                                return false;
                            }

                            if (!connectionState.IsIteratorUsed() && (isBaseCondition || string.IsNullOrEmpty(connection.ConditionName)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached when no matching connection gives an error.
            return false;
        }

        private bool IsIteratorUsed()
        {
            // Only the Start expression counts; an End expression alone does not make the iterator
            // used.
            return !string.IsNullOrEmpty(this.StartIteratorExpression);
        }
    }
}
