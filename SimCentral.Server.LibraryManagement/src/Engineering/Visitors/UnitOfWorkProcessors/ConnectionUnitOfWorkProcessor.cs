/*
 * Copies connection fields between a unit-of-work ItemMsg and an IConnection, in both directions.
 * LoadFrom applies the string keys present in an incoming message to the connection and returns
 * how many it applied. It wraps those assignments in owner-model propagation calls unless the
 * message is a rename, then writes the refreshed tooltip and error flag back into the same
 * message. AssembleItemMsg goes the other way: it fills an outgoing message from the connection's
 * current state, and adds the endpoint candidate lists only when libraries are not loading at
 * startup.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using System.Collections.Generic;

    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Class that contains functionality for LmConnection to process a UnitOfWork message.
    /// </summary>
    public static class ConnectionUnitOfWorkProcessor
    {
        /// <summary>
        /// Loads from.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static int LoadFrom(SimCentral.Server.LibraryManagement.Interfaces.IConnection connection, ItemMsg message)
        {
            // Counts recognised keys, not changed values: a message carrying "ConnectionType" and
            // "ConnectionTo" returns 2 even if both values equal the current ones.
            int updateCount = 0;

            // With no Strings, nothing is applied and no propagation runs, but the error flag is
            // still reported below.
            if (message.Strings != null)
            {
                // The owner must be a ModelType, because the explicit cast throws for any other
                // type.
                var model = (ModelType)connection.Owner;
                // The pre-update notification is sent before any field below is assigned. The
                // matching post-update call after the assignments uses the same condition, so a
                // message with a "Rename" key skips both.
                if (model.NeedPropagation && !IsConnectionTypeRename(connection, message))
                {
                    model.UpdateReference(PropagationReason.ItemPreUpdate, PropagationTarget.Connection, connection.ObjectId);
                }

                string connectionTypeValue;
                if (message.Strings.TryGetValue("ConnectionType", out connectionTypeValue))
                {
                    connection.ConnectionType = connectionTypeValue;
                    updateCount++;
                }

                string connectionFromValue;
                if (message.Strings.TryGetValue("ConnectionFrom", out connectionFromValue))
                {
                    // A null value clears the endpoint. A non-null value is stored as a
                    // RelativeKey resolved against the connection's owner.
                    connection.ConnectionFrom = connectionFromValue != null ?
                        new RelativeKey(connection.Owner, connectionFromValue) :
                        null;

                    updateCount++;
                }

                string connectionToValue;
                if (message.Strings.TryGetValue("ConnectionTo", out connectionToValue))
                {
                    connection.ConnectionTo = connectionToValue != null ?
                        new RelativeKey(connection.Owner, connectionToValue) :
                        null;

                    updateCount++;
                }

                string startIteratorExpressionValue;
                if (message.Strings.TryGetValue("StartIteratorExpression", out startIteratorExpressionValue))
                {
                    connection.StartIteratorExpression = startIteratorExpressionValue;
                    updateCount++;
                }

                string endIteratorExpressionValue;
                if (message.Strings.TryGetValue("EndIteratorExpression", out endIteratorExpressionValue))
                {
                    connection.EndIteratorExpression = endIteratorExpressionValue;
                    updateCount++;
                }

                // The model is compiled and validated after all fields are assigned, so the
                // following reference update sees the connection's new state.
                if (model.NeedPropagation && !IsConnectionTypeRename(connection, message))
                {
                    model.CompileAndValidateForTypePropagation();
                    model.UpdateReference(PropagationReason.ItemRemoveItem, PropagationTarget.Connection, connection.ObjectId);
                }

                // The indexer overwrites any tooltip already in the message, so the reply carries
                // the tooltip computed after the updates.
                message.Strings["ToolTip"] = connection.ToolTip;
            }

            // The error flag is always reported, so Bools is created here when the sender sent
            // none.
            if (message.Bools == null)
            {
                message.Bools = new Dictionary<string, bool>();
            }

            message.Bools["Error"] = connection.ConnectionError;

            return updateCount;
        }

        /// <summary>
        /// Determines whether the message for the connection represents a rename request.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="message">The message.</param>
        /// <returns>True if the message is a rename request; otherwise false.</returns>
        private static bool IsConnectionTypeRename(SimCentral.Server.LibraryManagement.Interfaces.IConnection connection, ItemMsg message)
        {
            // Only the presence of the "Rename" key matters; its value is ignored.
            return message.Strings != null && message.Strings.ContainsKey("Rename");
        }

        /// <summary>
        /// Assembles the item msg.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="item">The item.</param>
        public static void AssembleItemMsg(SimCentral.Server.LibraryManagement.Interfaces.IConnection connection, ItemMsg item)
        {
            // Dictionary.Add below throws on a duplicate key, so the item must not already hold
            // any of the keys this method adds.
            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            item.Strings.Add("ConnectionType", connection.ConnectionType);

            // The endpoint is sent as the joined iterator expression from the connection's State
            // rather than as the stored RelativeKey. The key is omitted entirely when the endpoint
            // is null.
            if (connection.ConnectionFrom != null)
            {
                item.Strings.Add("ConnectionFrom", connection.State.GetConnFromIteratorExpressionJoined());
            }

            if (connection.ConnectionTo != null)
            {
                item.Strings.Add("ConnectionTo", connection.State.GetConnToIteratorExpressionJoined());
            }

            item.Strings.Add("StartIteratorExpression", connection.StartIteratorExpression);
            item.Strings.Add("EndIteratorExpression", connection.EndIteratorExpression);

            item.Strings.Add("ToolTip", connection.ToolTip);

            // This is the fixed comma-separated set of connection types offered to the client.
            const string Choices = "Parameter,Variable,Port,Model";

            item.Strings.Add("ConnectionTypeChoices", Choices);

            if (item.Bools == null)
            {
                item.Bools = new Dictionary<string, bool>();
            }

            item.Bools.Add("Error", connection.ConnectionError);

            // The candidate lists are skipped while libraries load at startup. In that case the
            // message carries no "ConnectionFromList" or "ConnectionToList" keys.
            if (!LibManager.LoadingLibsStartup)
            {
                var connFromList = connection.ConnectionFromList;
                // An empty list becomes an empty string; otherwise the entries are comma-joined,
                // so ["A","B"] gives "A,B".
                var connFromSet = connFromList.Count > 0
                                      ? StringUtilities.JoinWith(connFromList, ",")
                                      : string.Empty;

                item.AddString("ConnectionFromList", connFromSet);

                // When both lists are the same, the already-joined from-set is reused instead of
                // joining the to-list again.
                if (connection.AreConnectionFromAndToListsSame)
                {
                    item.AddString("ConnectionToList", connFromSet);
                }
                else
                {
                    var connToSet = connection.ConnectionToList.Count > 0
                                        ? StringUtilities.JoinWith(connection.ConnectionToList, ",")
                                        : string.Empty;

                    item.AddString("ConnectionToList", connToSet);
                }
            }
        }
    }
}
