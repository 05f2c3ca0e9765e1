namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.Shared;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Utilities;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using LibraryManagement.Engineering.Models;
    using LibraryManagement.Engineering.Connections;

    /// <summary>
    /// Describes a model and its basic features. A model can be a user-defined model, user-defined diagram, or
    /// a standard library model template.
    /// </summary>
    public abstract partial class ModelBase : GraphicalContainer, IModelBase
    {
        private static void ConnectionReportConnections(string prefix, StringBuilder sb, SortedDictionary<string, Connection> sortedConnections)
        {
            // write a dynamic header that matches the line format in the loops below. Should look like:
            //      Connection          Type            From                 To
            //      R_1                 Connection      P2                   P2"
            sb.AppendLine("     {0,-18} {1,-15} {2,-20} {3}".FormatWith("Connection", "Type", "From", "To"));

            // Iteration follows the sorted dictionary's key order, so rows come out ordered by
            // full connection name.
            foreach (var kvp in sortedConnections)
            {
                // Dictionary keys carry the container prefix; it is cut off so the column shows
                // the name relative to the reported model.
                string name = kvp.Key.StringRight(prefix);
                var connection = kvp.Value;
                // Endpoints are trimmed against the connection owner's flattened name plus a dot,
                // not against the report prefix, so each end reads relative to the model that owns
                // the connection.
                string ownerPrefix = connection.Owner.FlattenName() + ".";

                // Just remove the prefix from the two strings
                string from = connection.ConnectionFrom.ToString().StringRight(ownerPrefix);

                string to = connection.ConnectionTo.ToString().StringRight(ownerPrefix);
                // Widths 18, 15 and 20 must match the header format above, or the columns stop
                // lining up; longer values push later columns right rather than being truncated.
                sb.AppendLine("     {0,-18} {1,-15} {2,-20} {3}".FormatWith(name, connection.ConnectionType, from, to));
            }
        }

        /// <summary>
        /// Returns the port connections report of this model container.
        /// </summary>
        /// <returns>Whole model port connections report string.</returns>
        public string ModelConnectionsReport()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Port connections report of model: {0}".FormatWith(this.FlattenName()));

            foreach (ModelBase modelInstance in PortInstanceDictionary)
            {
                sb.AppendLine("Port Instance:{0}   ConnectionCount:{1}".FormatWith(modelInstance.FlattenName(),
                    modelInstance.ConnectionCount));
            }

            sb.AppendLine("Internal port connections report of model: {0}".FormatWith(this.FlattenName()));

            // Dump the port connections
            foreach (PortConnector modelConnector in ModelConnectorDictionary)
            {
                sb.AppendLine("Model Connector:{0}   FromPort:{1}   ToPort:{2}".FormatWith(modelConnector.FlattenName(), modelConnector.FromPort,
                    modelConnector.ToPort));
            }

            foreach (ModelBase modelInstance in ModelInstanceDictionary)
            {
                // The report of each nested model is appended, so nested port instances and
                // connectors appear after this container's own.
                sb.Append(modelInstance.ModelConnectionsReport());
            }

            return sb.ToString();
        }

        #region Icon support
        /// <summary>
        /// Static, so one map is shared by all model instances.
        /// </summary>
        private static readonly Dictionary<NameKey, string> IconsMap = new Dictionary<NameKey, string>();
        #endregion

        /// <summary>
        /// The ways a connection line can be routed.
        /// </summary>
        public enum RouteType
        {
            /// <summary>
            /// Explicit values keep the numeric meaning fixed if members are reordered or the value
            /// is stored as a number.
            /// </summary>
            Automatic = 0,
            Straight = 1,
            Manual = 2,
        }
    }
}
