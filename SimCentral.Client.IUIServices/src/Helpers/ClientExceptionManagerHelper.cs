/*
 * Turns an export failure into a user message by picking a string resource from the exception's
 * type, then shows it as an OK-only warning box through the dispatcher. The caller awaits until
 * the dispatched display call finishes.
 */
using System.Threading.Tasks;
using System.Windows;
using Ixvoto.Utilities.Resources;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.IUIServices.Helpers
{
    public class ClientExceptionManagerHelper
    {
        /// <summary>
        /// Method to display proper exception message
        /// </summary>
        /// <param name="dispatcher">dispatcher</param>
        /// <param name="displayMessageService">displayMessageService</param>
        /// <param name="ex">exception thrown</param>
        public static async Task NotifyExportException(IDispatcherInvoke dispatcher, 
            IDisplayMessageService displayMessageService,
            System.Exception ex)
        {
            string exceptionMessage = string.Empty;
            // The match is on the simple type name only. A subclass such as FileNotFoundException
            // therefore falls to the generic message, and any type with one of these names matches
            // whatever its namespace. A null ex throws NullReferenceException here.
            switch (ex.GetType().Name)
            {
                case "OutOfMemoryException":
                    exceptionMessage = StringResources.ExportSimulationOutOfMemoryExceptionMessage;
                    break;
                case "IOException":
                    exceptionMessage = StringResources.ExportSimulationIOExceptionMessage;
                    break;
                case "InsufficientMemoryException":
                    exceptionMessage = StringResources.SimulationExportFailedWithDriveWithTempOutOfMemoryMessage;
                    break;
                default:
                    exceptionMessage = StringResources.ExportSimulationGenericExceptionMessage;
                    break;
            }
            // The message box is shown inside the dispatcher callback so it runs on the
            // dispatcher's thread. ConfigureAwait(false) lets the awaiting code resume on any
            // thread.
            await dispatcher.ExecuteAsync(() => 
            {
                displayMessageService.DisplayMessage(
                        exceptionMessage,
                        StringResources.ExportFileFailureCaption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);

            }).ConfigureAwait(false);
        }
    }
}
