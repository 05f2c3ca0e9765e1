/*
 * Shows server error dialogs and the default role selection dialog on the main window's dispatcher
 * thread. ShowServerErrorMessage marshals a CustomMessageBox onto that dispatcher. It attaches a
 * callback that can close the main window after an "Exit" dialog while the client is disconnected.
 * ShowDefaultRoleSelectionWindow queues the role dialog asynchronously as a modal child of the
 * same window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shell.Base.View;
using SimCentral.Client.Shell.Roles.View;

namespace SimCentral.Client.Shell.Helpers
{
    [Export(typeof(IConnectionManagerUi))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionManagerUi : IConnectionManagerUi
    {
        private readonly IClientDataAccess clientDataAccess;
        private readonly Lazy<CursorHelper> cursorHelper;
        private readonly Dispatcher mainDispatcher;
        private readonly Lazy<DefaultRoleView> defaultRoleView;
        private readonly Window mainWindow;

        [ImportingConstructor]
        public ConnectionManagerUi(IClientDataAccess clientDataAccess,
            Lazy<CursorHelper> cursorHelper,
            Dispatcher mainDispatcher,
            Lazy<DefaultRoleView> defaultRoleView,
            [Import("RibbonWindow")] Window ribbonWindow)
        {
            clientDataAccess.ThrowIfNullArgument("clientDataAccess");
            cursorHelper.ThrowIfNullArgument("cursorHelper");
            mainDispatcher.ThrowIfNullArgument("mainDispatcher");
            defaultRoleView.ThrowIfNullArgument("defaultRoleView");
            ribbonWindow.ThrowIfNullArgument("ribbonWindow");

            this.clientDataAccess = clientDataAccess;
            this.cursorHelper = cursorHelper;
            this.mainDispatcher = mainDispatcher;
            this.defaultRoleView = defaultRoleView;
            this.mainWindow = ribbonWindow;
        }

        public void ShowServerErrorMessage(string message, string windowCaption, string btnCaption)
        {
            // The callback captures the button caption, so the close decision is fixed when the
            // dialog is created.
            Action<MessageBoxResult> callback = SetCallback(btnCaption, clientDataAccess, mainWindow);
            cursorHelper.Value.SetMouseCursor(mainDispatcher, null);

            Action action = () =>
            {
                CustomMessageBox.Show(mainWindow, message, windowCaption,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error, MessageBoxResult.OK, callback, btnCaption, clientDataAccess);
            };
            // Since there could be an condition where this IConnectionManagerUi (including the MainWindow) is not the owner
            // of this main thread form which necessitates marshalling this to the owner thread.
            mainDispatcher.Invoke(action);
        }

        private static Action<MessageBoxResult> SetCallback(string btnCaption,
            IClientDataAccess dataAccess, Window mainWindow)
        {
            return result =>
            {
                TimerTickException ex;
                dataAccess.TimerTickExceptions.TryGetException(out ex);

                // Closing only happens when the client is disconnected, a main window exists and
                // the button caption is exactly "Exit". For example, the "Ok" dialogs for general
                // background errors never close the window.
                if (dataAccess.IsConnectedToServer || mainWindow is null || btnCaption != "Exit")
                    return;

                // Only an OK result closes the window, and the close call is bracketed by debug
                // log lines.
                if (result == MessageBoxResult.OK)
                {
                    LogUtilities.LogDebug("entering mainWindow.Close()");
                    mainWindow.Close();
                    LogUtilities.LogDebug("leaving mainWindow.Close()");
                }
            };
        }

        public void ShowDefaultRoleSelectionWindow()
        {
            // InvokeAsync queues the dialog and returns at once, so the connect sequence does not
            // block on the modal role window.
            mainDispatcher.InvokeAsync((Action)(() =>
            {
                // The Lazy always yields the same view instance, so repeated calls reuse one
                // window object.
                var wnd = (Window)defaultRoleView.Value;
                wnd.ShowActivated = true;
                // Setting the owner keeps the modal role dialog tied to, and shown over, the main
                // window.
                wnd.Owner = this.mainWindow;
                wnd.ShowDialog();
            }));
        }
    }
}
