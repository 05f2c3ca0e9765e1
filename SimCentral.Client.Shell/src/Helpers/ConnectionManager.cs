/*
 * Connects the client to the server and turns each kind of connection failure into an error dialog
 * or an application shutdown. TriggerConnectClient connects, publishes ClientConnectedEvent, runs
 * the data-access load step and may open the role selection dialog. Any failure in that sequence
 * goes to a handler for its exception type. After a successful Connect, ClientConnect subscribes
 * to the data access's background exception queue. From then on, errors raised during later data
 * updates reach ClientDataAccessQueueChangedEventHandler. All dialogs are shown through
 * IConnectionManagerUi, and only a caption of "Exit" lets the dialog close the main window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;

using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shell.Base.View;
using SimCentral.Client.Shell.License;
using SimCentral.Client.Utilities.Contracts;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// Keeps all the connection establishment to name only <see cref="ConnectionManager"/>.
    /// </summary>
    [Export(typeof(IConnectionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionManager : IConnectionManager
    {
        private readonly IClientDataAccess clientDataAccess;
        private readonly IClientEnvironment clientEnvironment;
        private readonly Lazy<ILicenseManager> licenseManager;
        private readonly IClientDataModel clientDataModel;
        private readonly IConnectionManagerUi connectionManagerUi;
        private readonly IMessageBus messageBus;

        /// <summary>
        /// Each dependency is checked with ThrowIfNullArgument before being stored; the license
        /// manager stays lazy and is only resolved on the startup license-failure path.
        /// </summary>
        [ImportingConstructor]
        public ConnectionManager(IClientDataAccess clientDataAccess,
            IClientEnvironment clientEnvironment,
            Lazy<ILicenseManager> licenseManager,
            IClientDataModel clientDataModel,
            IConnectionManagerUi connectionManagerUi,
            IMessageBus messageBus)
        {
            clientDataAccess.ThrowIfNullArgument("clientDataAccess");
            clientEnvironment.ThrowIfNullArgument("clientEnvironment");
            licenseManager.ThrowIfNullArgument("licenseManager");
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            connectionManagerUi.ThrowIfNullArgument("connectionManagerUi");
            messageBus.ThrowIfNullArgument("messageBus");

            this.clientDataAccess = clientDataAccess;
            this.clientEnvironment = clientEnvironment;
            this.licenseManager = licenseManager;
            this.clientDataModel = clientDataModel;
            this.connectionManagerUi = connectionManagerUi;
            this.messageBus = messageBus;
        }

        /// <summary>
        /// Triggers connection to the sim service.
        /// </summary>
        public void TriggerConnectClient()
        {
            // The steps run in order and the first one that throws skips the rest. For example, a
            // failed Connect means no ClientConnectedEvent is published and no role dialog
            // appears.
            try
            {
                ClientConnect();
                // Subscribers are told the client is connected before the data access load step
                // runs.
                messageBus.Publish<ClientConnectedEvent>(new ClientConnectedEvent());
                clientDataAccess.OnApplicationLoad();
                ShowDefaultRoleSelectionWindowIfRequired();
            }
            catch (ServiceNotFoundException serviceNotFoundException)
            {
                // Catch clauses are tried top to bottom. A more specific connect exception must
                // stay above the general ConnectException clause to keep its own handling.
                ProcessServiceNotFoundException(serviceNotFoundException);
            }
            catch (UnexpectedConnectException unexpectedConnectException)
            {
                ProcessUnexpectedConnectException(unexpectedConnectException);
            }
            catch (LicenseErrorConnectException licenseErrorException)
            {
                ProcessLicenseErrorConnectException(licenseErrorException);
            }
            catch (ConnectException connectException)
            {
                ProcessConnectException(connectException);
            }
        }

        private void ProcessConnectException(ConnectException ex)
        {
            // The raw server text is passed through ServerFailureMessageParser before display; the
            // "Exit" caption lets the dialog close the main window while the client is
            // disconnected.
            var exceptionMsg = ServerFailureMessageParser.Parse(ex.UserMessage, StringComparison.Ordinal);
            connectionManagerUi.ShowServerErrorMessage(exceptionMsg, "Connection Error", "Exit");
        }

        private void ClientConnect()
        {
            if (clientEnvironment is not null && clientEnvironment.IsUseWaitWindow())
            {
                // The using block disposes the wait service even when Connect throws, so the wait
                // window does not outlive a failed attempt.
                using (new WaitTimerService())
                {
                    clientDataAccess.Connect();
                }
            }
            else
            {
                clientDataAccess.Connect();
            }
            // The subscription is only made once Connect has returned without throwing; a failed
            // connect leaves background exceptions unhandled here.
            clientDataAccess.TimerTickExceptions.ExceptionAddedToUi += this.ClientDataAccessQueueChangedEventHandler;
        }

        private void ProcessUnexpectedConnectException(UnexpectedConnectException exception)
        {
            // The inner exception is logged separately when present, between error separator
            // lines, before the generic restart message is shown.
            LogUtilities.LogSeparatorLine(LogLevel.Error);
            LogUtilities.LogError("Unexpected exception in OnLoaded:");
            LogUtilities.LogError(exception);
            if (exception.InnerException is not null)
            {
                LogUtilities.LogError(exception.InnerException);
            }
            LogUtilities.LogSeparatorLine(LogLevel.Error);

            this.connectionManagerUi.ShowServerErrorMessage("Not able to connect to the MELNOVO Process Simulation server component. Please restart the application. If the issue persists, please contact MELNOVO support.", "Connection Error", "Exit");
        }

        private void ProcessLicenseErrorConnectException(LicenseErrorConnectException ex)
        {
            // With server start at startup, the license manager reports the error and the
            // application shuts down. Otherwise an Exit dialog lets the user close the client.
            if (ClientConfigs.StartServerAtStartup)
            {
                this.licenseManager.Value.ShowLicenseConnectionErrorMessage(ex.UserMessage);
                Application.Current.Shutdown();
            }
            else
            {
                this.connectionManagerUi.ShowServerErrorMessage(ex.UserMessage + Environment.NewLine + "The client can be exited by pressing the exit button.", "Connection Error", "Exit");
            }
        }

        /// <summary>
        /// This event is raised when the exception is received from StartAsync and added to 
        /// the client's background data update exceptions.
        /// </summary>
        /// <param name="exception">An exception that has been raised.</param>
        private void ClientDataAccessQueueChangedEventHandler(TimerTickException exception)
        {
            LogUtilities.LogDebug("entering ClientDataAccessQueueChangedEventHandler Enqueue notification block");

            // Handling for ServiceCommunicationException exceptions
            if (exception is ServiceCommunicationException)
            {
                // Communication failures are logged at error level and get an Exit dialog, which
                // can close the main window if the server is no longer connected.
                LogUtilities.LogSeparatorLine(LogLevel.Error);
                LogUtilities.LogError("Communication exception in ClientDataAccessQueueChangedEventHandler:");
                LogUtilities.LogError(exception);
                LogUtilities.LogSeparatorLine(LogLevel.Error);

                connectionManagerUi.ShowServerErrorMessage("Not able to connect to the MELNOVO Process Simulation server component. Please restart the application. If the issue persists, please contact MELNOVO support.", "Connection Error", "Exit");
            }
            else if (exception is SimCentral.Client.DataServices.Exceptions.ExpectedServerCommandFaultException)
            {
                // Expected command faults only inform the user; the application keeps running.
                ShowDialogService.Instance.Value.GetConfirmation(exception.UserMessage, exception.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // Handling for ApplicationStateException exceptions
            else if (exception is SimCentral.Client.DataServices.Exceptions.ApplicationStateException)
            {
                // The shutdown happens after the user acknowledges the dialog, because the call
                // comes before Shutdown.
                ShowDialogService.Instance.Value.GetConfirmation(exception.UserMessage, exception.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                Application.Current.Shutdown();
            }
            // Handling for other expected exceptions
            else
            {
                LogUtilities.LogSeparatorLine();
                LogUtilities.LogInfo(exception.UserMessage);

                // Caption is read after Parse; when it is null or empty the title falls back to
                // "Application Error".
                var exceptionMsg = ServerFailureMessageParser.Parse(exception.UserMessage, StringComparison.Ordinal);
                var exceptionTitle = string.IsNullOrEmpty(ServerFailureMessageParser.Caption) ? "Application Error" : ServerFailureMessageParser.Caption;
                // The "Ok" caption means the dialog callback never closes the main window for
                // these errors.
                connectionManagerUi.ShowServerErrorMessage(exceptionMsg, exceptionTitle, "Ok");
            }

            LogUtilities.LogDebug("leaving ClientDataAccessQueueChangedEventHandler Enqueue notification block");
        }

        private void ProcessServiceNotFoundException(ServiceNotFoundException serviceNotFoundException)
        {
            connectionManagerUi.ShowServerErrorMessage(serviceNotFoundException.UserMessage, "Connection Error", "Exit");
        }

        private void ShowDefaultRoleSelectionWindowIfRequired()
        {
            // A missing preference or the "No Role" value both count as no role chosen.
            if (string.IsNullOrEmpty(clientDataModel.Preferences.SelectedRoleName)
                || clientDataModel.Preferences.SelectedRoleName == "No Role")
            {
                connectionManagerUi.ShowDefaultRoleSelectionWindow();
            }
        }
    }
}
