/*
 * Forwards a command set on the attached Command property to the element it is attached to: the
 * value is stored through SetCommand or a XAML binding, and the change callback copies it onto a
 * ButtonBase's or MenuItem's own Command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SimCentral.Client.IUIServices.CommandDescription
{
    /// <summary>
    /// Binds a view model's command to a ribbon tool or menu item from XAML
    /// (<c>commandDescription:CommandBinder.Command="{Binding ...}"</c>).
    /// </summary>
    public static class CommandBinder
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(CommandBinder), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Other element types keep the value only on the attached property. A null new value
        /// clears the button's or menu item's Command as well.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ButtonBase button)
            {
                button.Command = (ICommand)e.NewValue;
            }
            else if (d is MenuItem menuItem)
            {
                menuItem.Command = (ICommand)e.NewValue;
            }
        }
    }
}
