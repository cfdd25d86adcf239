/*
 * Wraps a delegate as an ICommand: both constructors store it as an Action<object>, Execute passes
 * the parameter through, and CanExecuteChanged forwards to CommandManager.RequerySuggested even
 * though CanExecute returns true regardless.
 */
using System;
using System.Windows.Input;

namespace Fieldbus.Common.Common
{
    /// <summary>
    /// Command that runs an action with or without the command parameter; always executable.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public RelayCommand(Action execute)
        {
            // The parameterless action is wrapped to fit the single delegate shape; the command
            // parameter is dropped.
            _execute = param => execute();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
