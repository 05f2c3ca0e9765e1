using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Base.View
{
    /// <summary>
    /// The client's message service (<see cref="IDisplayMessageService"/>): a message box owned by
    /// the main window, when there is one; the closing callback runs once the box is closed. The
    /// box has the standard buttons, so custom button captions are not shown and a short message
    /// leads the text.
    /// </summary>
    [Export(typeof(IDisplayMessageService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class DisplayMessageService : IDisplayMessageService
    {
        public void DisplayMessage(string newMessage, string caption, string shortMessage, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, Action closingCallback)
        {
            Show(WithShortMessage(newMessage, shortMessage), caption, messageBoxButton, messageBoxImage, MessageBoxResult.None);
            closingCallback?.Invoke();
        }

        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultMessageBoxResult, Action closingCallback, string buttonYesCaption, string buttonNoCaption, string buttonCancelCaption)
        {
            var result = Show(newMessage, caption, messageBoxButton, messageBoxImage, defaultMessageBoxResult);
            closingCallback?.Invoke();
            return result;
        }

        public void DisplayMessage(string newMessage, string caption)
        {
            Show(newMessage, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }

        public void DisplayMessage(string newMessage)
        {
            DisplayMessage(newMessage, string.Empty);
        }

        public void DisplayMessage(Exception ex)
        {
            Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
        }

        public void DisplayMessage(string newMessage, string caption, string shortMessage)
        {
            DisplayMessage(WithShortMessage(newMessage, shortMessage), caption);
        }

        public void DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton)
        {
            Show(newMessage, caption, messageBoxButton, MessageBoxImage.None, MessageBoxResult.None);
        }

        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            return Show(newMessage, caption, messageBoxButton, messageBoxImage, MessageBoxResult.None);
        }

        public MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string buttonOkCaption)
        {
            return Show(newMessage, caption, messageBoxButton, messageBoxImage, MessageBoxResult.None);
        }

        public void DisplayServerErrorMessage(Dispatcher dispatcher, string message, string windowCaption, string btnCaption)
        {
            dispatcher.Invoke(() => Show(message, windowCaption, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK));
        }

        private static string WithShortMessage(string message, string shortMessage)
        {
            return string.IsNullOrEmpty(shortMessage) ? message : shortMessage + Environment.NewLine + Environment.NewLine + message;
        }

        private static MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var owner = Application.Current?.MainWindow;
            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon, defaultResult)
                : MessageBox.Show(owner, text, caption, buttons, icon, defaultResult);
        }
    }
}
