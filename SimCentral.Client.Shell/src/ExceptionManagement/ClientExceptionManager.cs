namespace SimCentral.Client.Shell.ExceptionManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Threading;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.ViewModel.Utilities;

    /// <summary>
    /// SimCentral.Client.Shell.ExceptionManagement.ClientExceptionManager class
    /// </summary>
    public class ClientExceptionManager : IClientExceptionManager
    {
        /// <summary>
        /// Dispatcher handed to the server error message so it can be shown on the UI thread.
        /// </summary>
        private readonly Dispatcher uiDispatcher;

        /// <summary>
        /// Lazy so the message service is only resolved when an error is actually displayed.
        /// </summary>
        private readonly Lazy<IDisplayMessageService> displayMessageService;

        private readonly Action shutdownContext;

        private readonly IReadOnlyList<IExceptionContextLogger> exceptionContextLoggers;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientExceptionManager"/> class.
        /// </summary>
        /// <param name="uiDispatcher">The uiDispatcher instance.</param>
        /// <param name="displayMessageService">The displayMessageService instance.</param>
        /// <param name="shutdownContext">The shutdownContext instance.</param>
        /// <param name="exceptionHandlerDumper">The application object loggers.</param>
        public ClientExceptionManager(Dispatcher uiDispatcher, Lazy<IDisplayMessageService> displayMessageService, Action shutdownContext, IEnumerable<IExceptionContextLogger> exceptionHandlerDumper)
        {
            this.uiDispatcher = uiDispatcher;
            this.displayMessageService = displayMessageService;
            this.shutdownContext = shutdownContext;
            // Loggers are copied into a list once so each error walks the same fixed set.
            exceptionContextLoggers = exceptionHandlerDumper.ToList();
        }

        /// <summary>
        /// Registers Application domain unhandled exception triggered method.
        /// </summary>
        public void RegisterAppDomainHandler()
        {
            // Reads the AppDomain's private backing field by name through reflection;
            // GetEventHandler throws if the runtime has no such field.
            object existinghandler = GetEventHandler(AppDomain.CurrentDomain, "_unhandledException");
            if (existinghandler != null)
            {
                // All earlier subscribers are removed so this class's handler is the only one left
                // on the event.
                foreach (UnhandledExceptionEventHandler handler in ((UnhandledExceptionEventHandler)existinghandler).GetInvocationList())
                {
                    AppDomain.CurrentDomain.UnhandledException -= handler;
                }
            }

            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledExceptionHandler;
        }

        /// <summary>
        /// Registers the dispatcher events.
        /// </summary>
        public void RegisterDispatcherEvents()
        {
            // Same reflection approach for the dispatcher's private event field; throws if no
            // field of that name exists.
            object dispatcherEventHandler = GetEventHandler(Application.Current.Dispatcher, "UnhandledException");
            if (dispatcherEventHandler != null)
            {
                foreach (DispatcherUnhandledExceptionEventHandler unhandledExceptionEventHandler in ((DispatcherUnhandledExceptionEventHandler)dispatcherEventHandler).GetInvocationList())
                {
                    Application.Current.Dispatcher.UnhandledException -= unhandledExceptionEventHandler;
                }
            }

            // Subscribes after clearing prior handlers, so each call leaves exactly one handler of
            // each kind.
            Application.Current.Dispatcher.UnhandledException += DispatcherUnhandledException;
            Application.Current.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            LogUtilities.LogInfo("Dispatcher Shut Down in progress");
            ApplicationUtilities.PrepareApplicationExit();
        }

        /// <summary>
        /// A handler that is called when an unhandled exception is raised in a application domain.
        /// </summary>
        /// <param name="sender">Appdomain instance that is raising unhandled exception.</param>
        /// <param name="useEventArgs">Exception event arguments.</param>
        private void AppDomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs useEventArgs)
        {
            LogExceptionWithContext((Exception)useEventArgs.ExceptionObject);
        }

        /// <summary>
        /// This is a static hack to access the event handler defined by a class generically.
        /// Reads the event handler for a given  class instance and event name
        /// </summary>
        /// <param name="classInstance">classInstancde</param>
        /// <param name="eventName">Name of the event</param>
        /// <returns>return if event handler</returns>
        internal static object GetEventHandler(object classInstance, string eventName)
        {
            // Only private instance fields declared on the exact runtime type are searched, not
            // base classes.
            FieldInfo handlerField = classInstance.GetType().GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
            if (handlerField == null)
            {
                throw new InvalidOperationException();
            }

            return handlerField.GetValue(classInstance);
        }

        /// <summary>
        /// A handler that is called when an unhandled exception is raised by a dispatcher.
        /// </summary>
        /// <param name="sender">Dispatcher instance that is raising unhandled exception.</param>
        /// <param name="e">Exception event arguments.</param>
        private void DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The callback writes back to Handled so the shared overload can be driven without
            // real event args.
            DispatcherUnhandledException(e.Exception, handled => e.Handled = handled);
        }

        /// <summary>
        /// This method is used by unit test to check the unhandled exception flow
        /// Cannot use shutdown connectionmanager etc since this message box is supposed to stop execution
        /// </summary>
        /// <param name="e">Exception</param>
        /// <param name="isHandle">Method to invoke to check if is handle</param>
        internal void DispatcherUnhandledException(Exception e, Action<bool> isHandle)
        {
            // Only the exact faulted-channel type matches; derived exception types go to the
            // general branch.
            if (e.GetType() == typeof(CommunicationObjectFaultedException))
            {
                // In this branch Handled is never set, so the dispatcher still treats the
                // exception as unhandled after the message.
                var serverConnectionErrorMessage = "Not able to connect to the MELNOVO Process Simulation server component. Please restart the application. If the issue persists, please contact MELNOVO support.";

                LogUtilities.LogError(e, serverConnectionErrorMessage);
                displayMessageService.Value.DisplayServerErrorMessage(uiDispatcher, serverConnectionErrorMessage, "Connection Error", "Exit");
            }
            else
            {
                LogExceptionWithContext(e);

                // Marks it as handled so that the application will not crash
                isHandle(true);

                // Log out user if Server Started. No configuration available in this case
                if (ClientConfigs.StartServerAtStartup)
                {
                    // Without a startup server the user is not prompted and work just continues.
                    ShutdownForUnhandledException();
                }
            }
        }

        /// <summary>
        /// Logs with context.
        /// </summary>
        /// <param name="e">Exception</param>
        internal void LogExceptionWithContext(Exception e)
        {
            // A failing logger is caught and noted, so one bad context dump never stops the others
            // or the final error log.
            foreach (var logger in exceptionContextLoggers)
            {
                try
                {
                    logger.LogContext(e);
                }
                catch
                {
                    // Braces are doubled so "{0}" stays literal for LogError's own formatting with
                    // the logger type.
                    LogUtilities.LogError($"Logger {{0}} could not give a log dump", logger.GetType());
                }
            }

            LogUtilities.LogError(e, "An unexpected application error occurred due to an uncaught exception.  If the issue persist, please contact the ZaldeLin support and include the following exception information.");
        }

        /// <summary>
        /// Executes a shutdown.
        /// </summary>
        internal void ShutdownForUnhandledException()
        {
            // Only an explicit No leads on; Yes, Cancel or closing the box keeps the application
            // running.
            if (displayMessageService.Value.DisplayMessage("An unexpected application error occurred.\n\n Do you want to continue?\n Yes - To continue with your work\n No - To close the application", "Unexpected Application Error", MessageBoxButton.YesNoCancel, MessageBoxImage.Hand) == MessageBoxResult.No)
            {
                // A second confirmation is required, and only Yes there runs the shutdown action.
                if (displayMessageService.Value.DisplayMessage("WARNING: The application will close. Any changes will not be saved!\n Do you really want to close it?", "Close the application!", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    shutdownContext();
                }
            }
        }
    }
}
