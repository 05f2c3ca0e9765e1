/*
 * Maintains a single "Specification Analysis" log from specification mismatch text and tells
 * clients about it. LogSpecificationMismatches removes the log when there is no text; otherwise it
 * rewrites the log and records whether a client may be notified. NotifyClientForSpecAnalysis then
 * sends the message built by GetNotificationMessage and clears that flag, so one write leads to at
 * most one unforced notification. Lookups here ignore case, whereas LogManager matches names
 * ordinally.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Logs
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Simulations;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Messaging;

    public static class SpecificationAnalysis
    {
        #region Fields
        public const string LogName = "Specification Analysis";

        /// <summary>
        /// One shared serializer builds the JSON for every notification.
        /// </summary>
        private static readonly JsonUtil JsonUtil = new JsonUtil(null);
        #endregion Fields

        #region Methods
        public static void LogSpecificationMismatches(
            this ISimulation sim,
            string specificationMismatchContent,
            bool notifyClient)
        {
            var logManager = sim.GetLogManager();
            // Null or empty content means no mismatches, so any old log is dropped and the notify
            // flag is left as it was.
            if (string.IsNullOrEmpty(specificationMismatchContent))
            {
                if (logManager.HasSpecificationLog())
                {
                    logManager.RemoveLog(LogName);
                }
            }
            else
            {
                // SetLog first replaces any earlier text, so the caption is line one, which
                // GetNotificationMessage relies on; each append then starts on a new line.
                logManager.SetLog(LogName, "Simulation Specification Errors");
                logManager.AppendToLog(LogName,
                    "The simulation is not properly specified because it is missing the " +
                    "following variable whose specification was changed from the default.\n" +
                    "The library model may have changed in a new version of SimCentral.\n" +
                    "Please find an alternative specification or return to the previous library model.\n");
                logManager.AppendToLog(LogName, specificationMismatchContent);
                sim.GetNotifyClientInfo().CanNotifyClient = notifyClient;
            }
        }

        public static bool HasSpecificationLog(
            this ISimulation simulation)
        {
            return simulation.GetLogManager().HasSpecificationLog();
        }

        public static bool HasSpecificationLog(this ILogManager logManager)
        {
            return logManager.Logs.Any(a => string.Equals(a.Name, LogName, StringComparison.OrdinalIgnoreCase));
        }

        public static void NotifyClientForSpecAnalysis(
            this ISimulation simulation, bool forceNotification = false)
        {
            var notificationMessage = simulation.GetNotificationMessage();
            // Forcing skips the flag, but nothing is sent while no log exists.
            bool canNotifyClient = forceNotification ||
                simulation.GetNotifyClientInfo().CanNotifyClient;
            if (string.IsNullOrEmpty(notificationMessage) || !canNotifyClient)
            {
                return;
            }

            ItemMsg message = new ItemMsg()
            {
                Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "NotificationMessage", notificationMessage }
                }
            };

            simulation.NotifyClients(message);
            // Cleared after sending, so repeated calls stay silent until the next mismatch write
            // with notifyClient true.
            simulation.GetNotifyClientInfo().CanNotifyClient = false;
        }

        //// NotificationMessage is a Json string consisting of logs message split into caption and description. There is also only one action, Ok.
        //// Ok action will route to the Engineer, and open the Spec Analysis log window.
        //// If the message is too long, it is trimmed to ten lines.
        public static string GetNotificationMessage(this ISimulation simulation)
        {
            var specificationMismatchLog =
                simulation.GetLogManager().Logs.FirstOrDefault(a => string.Equals(a.Name, LogName, StringComparison.OrdinalIgnoreCase));

            if (specificationMismatchLog == null)
            {
                return string.Empty;
            }

            string logDetails = specificationMismatchLog.LogDetails;
            int index = 0;
            int messageStart = -1;
            // Counting stops at the tenth newline. With twelve lines, the loop ends just past that
            // newline, leaving lines two to ten as the message.
            int remainingLines = 10;

            // the first line is the caption; the details start after it.
            for (; index < logDetails.Length && remainingLines > 0; index++)
            {
                if (logDetails[index] == '\n')
                {
                    if (messageStart == -1)
                    {
                        // The first newline ends the caption; later ones only count down.
                        messageStart = index + 1;
                    }

                    remainingLines--;
                }
            }

            // Text without a newline becomes both the caption and the message, since neither
            // branch below trims it. TrimEnd drops the carriage return that a Windows
            // Environment.NewLine leaves before the split point.
            string logCaption = messageStart == -1
                ? logDetails
                : logDetails.Substring(0, messageStart - 1).TrimEnd();

            if (remainingLines == 0)
            {
                // Truncated text keeps its trailing newline and gets "..." appended; text with
                // exactly ten newlines also ends up here.
                logDetails = logDetails.Substring(messageStart, index - messageStart) + "...";
            }
            else if (messageStart != -1)
            {
                logDetails = logDetails.Substring(messageStart);
            }

            return JsonUtil.GetJsonString(new NotificationMessage
            {
                Caption = logCaption,
                Message = logDetails,
                OkAction = NotificationMessageAction.FocusOnLog(LogName)
            }, null);
        }
        #endregion Methods
    }
}
