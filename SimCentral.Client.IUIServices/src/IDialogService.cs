/*
 * Abstracts a confirmation prompt that returns the user's MessageBoxResult.
 */
using System.Windows;

namespace SimCentral.Client.IUIServices
{
    public interface IDialogService
    {
        MessageBoxResult GetConfirmation(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon);
    }
}
