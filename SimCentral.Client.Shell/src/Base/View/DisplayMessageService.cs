/*
 * Routes the client's messages to CustomMessageBox, with the application's main window as owner,
 * or a null owner when there is no Application or no main window. The short overloads fill in OK,
 * no icon or MessageBoxResult.None and go through the private Show helper, while the overloads
 * taking a short message, callback or button captions call CustomMessageBox directly. Server
 * errors bypass the message box and are handed to the connection UI, resolved from the service
 * provider only when an error arrives.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shell.Helpers;

namespace SimCentral.Client.Shell.Base.View
{
    /// <summary>
    /// The client's message service (<see cref="IDisplayMessageService"/>): the client's message box
    /// (<see cref="CustomMessageBox"/>) owned by the main window, when there is one; the closing
    /// callback runs as the box closes. A server error goes to the connection's error window
    /// (<see cref="IConnectionManagerUi"/>, looked up when the error comes: it is composed once the
    /// main window and the client's data services are), whose "Exit" button closes the client.
    /// </summary>
    [Export(typeof(IDisplayMessageService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class DisplayMessageService : IDisplayMessageService
    {
        /// <summary>
        /// Held only so the connection UI can be resolved per server error, not at construction.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        [ImportingConstructor]
        public DisplayMessageService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The owner is read on every call, so a main window set after composition is still used.
        /// </summary>
        public void DisplayMessage(string newMessage, string caption, string shortMessage, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, Action closingCallback)
        {
            CustomMessageBox.Show(Application.Current?.MainWindow, newMessage, caption, shortMessage, messageBoxButton, messageBoxImage, closingCallback);
        }

        /// <summary>
        /// Button captions and the default result are passed through unchanged, and the box's
        /// result is returned to the caller.
        /// </summary>
        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultMessageBoxResult, Action closingCallback, string buttonYesCaption, string buttonNoCaption, string buttonCancelCaption)
        {
            return CustomMessageBox.Show(Application.Current?.MainWindow, newMessage, caption, messageBoxButton, messageBoxImage, defaultMessageBoxResult, closingCallback, buttonYesCaption, buttonNoCaption, buttonCancelCaption);
        }

        public void DisplayMessage(string newMessage, string caption)
        {
            Show(newMessage, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        /// <summary>
        /// An empty caption, routed through the two-argument overload, so the box gets OK, no icon
        /// and no default result.
        /// </summary>
        public void DisplayMessage(string newMessage)
        {
            DisplayMessage(newMessage, string.Empty);
        }

        /// <summary>
        /// ex must not be null, because ex.Message is read before anything is shown.
        /// </summary>
        public void DisplayMessage(Exception ex)
        {
            Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
        }

        /// <summary>
        /// Same as the callback overload, fixed to OK, no icon and a null closing callback.
        /// </summary>
        public void DisplayMessage(string newMessage, string caption, string shortMessage)
        {
            CustomMessageBox.Show(Application.Current?.MainWindow, newMessage, caption, shortMessage, MessageBoxButton.OK, MessageBoxImage.None, null);
        }

        public void DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton)
        {
            Show(newMessage, caption, messageBoxButton, MessageBoxImage.None, MessageBoxResult.None);
        }

        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            return Show(newMessage, caption, messageBoxButton, messageBoxImage, MessageBoxResult.None);
        }

        /// <summary>
        /// Only the OK caption is customised, and no default result is passed.
        /// </summary>
        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string buttonOkCaption)
        {
            return CustomMessageBox.Show(Application.Current?.MainWindow, newMessage, caption, messageBoxButton, messageBoxImage, buttonOkCaption);
        }

        public void DisplayServerErrorMessage(Dispatcher dispatcher, string message, string windowCaption, string btnCaption)
        {
            // The connection's window shows itself on the main window's dispatcher.
            serviceProvider.GetService<IConnectionManagerUi>().ShowServerErrorMessage(message, windowCaption, btnCaption);
        }

        /// <summary>
        /// Funnels the overloads without a callback. For example, DisplayMessage("Saved") arrives
        /// here with caption "", OK, None icon and MessageBoxResult.None.
        /// </summary>
        private static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return CustomMessageBox.Show(Application.Current?.MainWindow, text, caption, buttons, icon, defaultResult);
        }
    }
}
