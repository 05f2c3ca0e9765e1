using System;
using System.Windows;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Base.View
{
    /// <summary>
    /// The shell's dialog service (<see cref="IDialogService"/>): asks the user for a confirmation
    /// in a message box owned by the main window, when there is one.
    /// </summary>
    public sealed class ShowDialogService : IDialogService
    {
        public static readonly Lazy<IDialogService> Instance = new Lazy<IDialogService>(() => new ShowDialogService());

        private ShowDialogService()
        {
        }

        public MessageBoxResult GetConfirmation(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
        {
            var owner = Application.Current?.MainWindow;
            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon)
                : MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
