/*
 * Shows notification messages from the message bus as message boxes, but only for the simulation
 * that is currently active. The handler subscribes when it is constructed and unsubscribes in
 * Dispose. The first matching formatter may reword each message, and an OK action of type
 * "FocusOnLog" opens the log pane on the named log.
 */
namespace SimCentral.Client.Shell.OnStartupServices
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Helpers;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Messaging;
    using DataServices.Helpers;
    using IUIServices;
    using DataServices.Interfaces;
    using IUIServices.UILayout;
    using NotificationMessage = Ixvoto.Utilities.Messaging.NotificationMessage;

    /// <summary>
    /// Manage <see cref="NotificationMessage"/> only when the notification is send against a vali and active simulation
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public sealed class NotificationMessageHandler : IDisposable
    {
        private readonly IMessageBus messageBus;
        /// <summary>
        /// These lazy services are resolved on the first notification that is handled, not at
        /// composition.
        /// </summary>
        private readonly Lazy<IDisplayMessageService> displayMessageService;
        private readonly Lazy<ISharedPaneManagerServices> paneManagerServices;
        private readonly Lazy<IClientDataModel> clientDataModel;
        private readonly IServiceProvider serviceProvider;
        /// <summary>
        /// The imported formatters are copied to a list once, and lookups follow that list's order.
        /// </summary>
        private readonly IReadOnlyList<INotificationMessageFormatter> formaters;

        [ImportingConstructor]
        public NotificationMessageHandler(IMessageBus messageBus,
            Lazy<IDisplayMessageService> displayMessageService,
            Lazy<ISharedPaneManagerServices> paneManagerServices,
            Lazy<IClientDataModel> clientDataModel,
            IServiceProvider serviceProvider,
            [ImportMany] IEnumerable<INotificationMessageFormatter> formaters)
        {
            this.messageBus = messageBus;
            this.displayMessageService = displayMessageService;
            this.paneManagerServices = paneManagerServices;
            this.clientDataModel = clientDataModel;
            this.serviceProvider = serviceProvider;
            this.formaters = formaters.ToList();
            messageBus.Subscribe<NotificationMessage>(ProcessNotificationMessage);
        }

        internal void ProcessNotificationMessage(NotificationMessage notificationMessage)
        {
            // Messages without a simulation context, or for a simulation that is not the active
            // one, are dropped silently. The comparison is by reference.
            if (!(notificationMessage.Context is ISimulation simulation) || clientDataModel.Value.ActiveSimulation != simulation)
            {
                return;
            }

            var withOkAction = notificationMessage.OkAction != null;
            // The first formatter whose CanFormat accepts the message wins; without one, the
            // message's own caption and text are used.
            var formatter = formaters.FirstOrDefault(d => d.CanFormat(notificationMessage));
            var (caption, messageText) = formatter == null ? (notificationMessage.Caption, notificationMessage.Message) : formatter.FormatMessage(notificationMessage);

            // Cancel appears only when an OK action exists. That action runs only when the user
            // chooses OK and its type is "FocusOnLog"; other action types are ignored.
            if (displayMessageService.Value.DisplayMessage(messageText, caption, withOkAction ? MessageBoxButton.OKCancel : MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK
                && withOkAction
                && notificationMessage.OkAction.Type == "FocusOnLog")
            {
                var logViewModel = (Client.ViewModel.Logs.LogViewModel)paneManagerServices.Value.ShowPane("LogView");
                // The first action parameter is the log name, and if no log has that name,
                // SelectedLog is set to null. The cast assumes the "LogView" pane returns a
                // LogViewModel.
                logViewModel.LogEditorState.SelectedLog = simulation.GetSimulationLogCollection().LogCollection.FirstOrDefault(d => d.Name == notificationMessage.OkAction.Parameters[0]);
            }
        }

        public void Dispose()
        {
            messageBus.Unsubscribe<NotificationMessage>(ProcessNotificationMessage);
        }
    }
}
