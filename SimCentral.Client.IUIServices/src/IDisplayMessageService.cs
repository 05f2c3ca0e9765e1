/*
 * Declares overloads for showing a message to the user, from a bare string or an exception up to
 * custom button captions, a default result and a closing callback. Only some overloads return a
 * MessageBoxResult. The rest, including one that takes buttons, give the caller no answer.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace SimCentral.Client.IUIServices
{
    public interface IDisplayMessageService
    {
        void DisplayMessage(string newMessage, string caption, string shortMessage, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, Action closingCallback);
       
        /// <summary>
        /// The widest form, with a default result and separate captions for the Yes, No and Cancel
        /// buttons.
        /// </summary>
        MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultMessageBoxResult, Action closingCallback, string buttonYesCaption, string buttonNoCaption, string buttonCancelCaption);
        void DisplayMessage(string newMessage, string caption);
        void DisplayMessage(string newMessage);
        void DisplayMessage(Exception ex);
        void DisplayMessage(string newMessage, string caption, string shortMessage);
        void DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton);

        MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage);

        MessageBoxResult DisplayMessage(string newMessage, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string buttonOkCaption);

        /// <summary>
        /// Takes the Dispatcher explicitly instead of relying on one held by the service.
        /// </summary>
        void DisplayServerErrorMessage(Dispatcher dispatcher, string message, string windowCaption, string btnCaption);
    }
}
