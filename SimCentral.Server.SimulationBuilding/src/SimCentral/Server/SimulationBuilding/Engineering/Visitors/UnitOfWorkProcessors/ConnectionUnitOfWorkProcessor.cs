/*
 * Applies client edits from an ItemMsg to a Connection, then writes the connection's tooltip and
 * error flag back into that same message so it carries current state in return. The returned count
 * reports how many of the three string properties were found and applied.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
   public static class ConnectionUnitOfWorkProcessor
   {
      /// <summary>
      /// Update any known properties derived from the item messages and return the number of properties updated
      /// </summary>
      public static int LoadFrom(Connection connection, ItemMsg message)
      {
         // Counts only the applied keys; the tooltip and error written back below never add to it,
         // so a message with no known keys returns 0.
         int propertyCount = 0;
         if (message.Strings != null)
         {
            string connectionType;
            if (message.Strings.TryGetValue("ConnectionType", out connectionType))
            {
               connection.ConnectionType = connectionType;
               ++propertyCount;
            }

            string connectionFrom;
            if (message.Strings.TryGetValue("ConnectionFrom", out connectionFrom))
            {
               // Endpoints are stored as RelativeKey built from connection.Owner, so the incoming
               // text is read relative to the owning object.
               connection.ConnectionFrom = new RelativeKey(connection.Owner, connectionFrom);
               ++propertyCount;
            }

            string connectionTo;
            if (message.Strings.TryGetValue("ConnectionTo", out connectionTo))
            {
               connection.ConnectionTo = new RelativeKey(connection.Owner, connectionTo);
               ++propertyCount;
            }

            // Written back only when Strings exists; a message without a Strings dictionary gets
            // no tooltip.
            message.Strings["ToolTip"] = connection.ToolTip;
         }

         // Bools is created when missing so the error flag is written into every message.
         if (message.Bools == null)
         {
            message.Bools = new Dictionary<string, bool>();
         }

         message.Bools["Error"] = connection.ConnectionError;

         return propertyCount;
      }
   }
}
