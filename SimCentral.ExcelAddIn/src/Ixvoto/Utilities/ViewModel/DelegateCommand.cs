/*
 * Adapts delegates to WPF's ICommand. Execute and CanExecute cast the untyped binding parameter to
 * T before calling the stored delegates. Change notifications go through CommandManager rather
 * than a per-command event. The non-generic subclass fixes T to object.
 */
using System;
using System.Windows.Input;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.ViewModel
{
    public class DelegateCommand<T> : ICommand
    {
        private Action<T> execute;

        internal readonly Predicate<T> canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        /// <summary>
        /// Wraps a parameterless action and condition so that both ignore the command parameter.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute) :
            this(new Action<T>(
                _ =>
                {
                    execute.Invoke();
                    return;
                } ),
                new Predicate<T>(
                    _ => { return canExecute.Invoke(); }))
        {
        }

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute)
        {
            AssertUtilities.IsNotNull(execute);

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Handlers attach to the global RequerySuggested event, so RaiseCanExecuteChanged makes
        /// every command re-evaluate, not only this one.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run. The cast throws if the parameter
            // is not a T, including null when T is a value type.
            return canExecute == null || canExecute((T) parameter);
        }

        /// <summary>
        /// After this call, Execute fails with a NullReferenceException, which is logged and
        /// rethrown.
        /// </summary>
        public virtual void CleanReferences()
        {
            execute = null;
        }

        public void Execute(object parameter)
        {
            // Failures are logged and then rethrown with their original stack trace.
            try
            {
                execute((T) parameter);
            }
            catch (Exception exception)
            {
                LogUtilities.LogError(exception, "An unexpected error occurred in a command due to an uncaught exception.  This is a bug.  Please report the defect and include the following exception information.");
                throw;
            }
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action<object> execute) : base(execute)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute) : base(execute, canExecute)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }
    }
}
