/*
 * Keeps one log on a simulation's log manager, under LogName, that holds the latest external data
 * manager error, and can notify clients about it. LogExternalDataManagerError writes the log, or
 * removes it when the error text is empty. It then may call
 * NotifyClientForExternalDataManagerError, which wraps the text from GetExternalDataMessage into
 * an item message. GetExternalDataMessage reads the log back by name, so the log must be set
 * before any notification is built.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Logs
{
    public static class ExternalDataManagerLog
    {
        public const string LogName = "External Data Manager";

        public static void LogExternalDataManagerError(this ISimulation sim, string errorContent, bool notifyClient)
        {
            var logManager = sim.GetLogManager();
            // A null or empty error removes any existing log instead of storing an empty entry,
            // and never notifies clients.
            if (string.IsNullOrEmpty(errorContent))
            {
                if (logManager.HasExternalDataManagerLog())
                {
                    logManager.RemoveLog(LogName);
                }
                return;
            }

            // The log is overwritten so it holds only the latest error, not an accumulated
            // history.
            logManager.SetLog(LogName, errorContent);

            // If TagCollections is 0, exporting data to external it no longer monitoring tags, so don't notify clients
            if (((ISimulationInternal)sim).ExternalDataManager.TagCollections.Count > 0 && notifyClient)
            {
                // This runs after SetLog, so GetExternalDataMessage finds the entry it reads.
                sim.NotifyClientForExternalDataManagerError();
            }

        }

        public static bool HasExternalDataManagerLog(this ISimulation simulation)
        {
            return HasExternalDataManagerLog(simulation.GetLogManager());
        }

        public static bool HasExternalDataManagerLog(this ILogManager logManager)
        {
            return logManager.Logs.Any(a => a.Name == LogName);
        }

        public static void NotifyClientForExternalDataManagerError(this ISimulation simulation)
        {
            simulation.NotifyClients(new ItemMsg
            {
                Strings = new Dictionary<string, string> { { "NotificationMessage", simulation.GetExternalDataMessage() } }
            });
        }

        /// <summary>
        /// One serializer instance is shared by every call to GetExternalDataMessage.
        /// </summary>
        private static readonly JsonUtil JsonUtil = new JsonUtil();

        public static string GetExternalDataMessage(this ISimulation simulation)
        {
            // First throws when no log named LogName exists, so callers need the log to be
            // present.
            string message = simulation.GetLogManager().Logs.First(a => a.Name == LogName).LogDetails;

            return JsonUtil.GetJsonString(new NotificationMessage
            {
                Caption = "Failure to import data",
                Message = message,
                OkAction = NotificationMessageAction.FocusOnLog(LogName)
            });
        }
    }
}
