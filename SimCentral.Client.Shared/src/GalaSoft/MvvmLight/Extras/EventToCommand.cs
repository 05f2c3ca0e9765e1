using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace GalaSoft.MvvmLight.Extras
{
    /// <summary>
    /// Runs a command when its trigger's event fires, with the event's arguments as the command's
    /// parameter when asked to pass them.
    /// </summary>
    public class EventToCommand : TriggerAction<DependencyObject>
    {
        public ICommand Command { get; set; }

        public bool PassEventArgsToCommand { get; set; }

        protected override void Invoke(object parameter)
        {
            var argument = PassEventArgsToCommand ? parameter : null;
            if (Command != null && Command.CanExecute(argument))
            {
                Command.Execute(argument);
            }
        }
    }
}
