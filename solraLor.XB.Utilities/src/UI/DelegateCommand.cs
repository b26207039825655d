/*
 * Adapts two delegates to WPF's ICommand so view models can bind actions. CanExecute treats a
 * missing predicate as always executable, and CanExecuteChanged subscribers are attached to
 * CommandManager.RequerySuggested, so WPF re-queries command state itself.
 */
using System;
using System.Windows.Input;

namespace solraLor.XB.Utilities.UI
{
    public class DelegateCommand : ICommand
    {
        public Action<object> ExecuteCommand { get; set; }
        public Func<object, bool> CanExecuteCommand { get; set; }

        /// <summary>
        /// Delegates are left unset here and must be assigned through the properties.
        /// </summary>
        public DelegateCommand()
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            ExecuteCommand = execute;
            CanExecuteCommand = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteCommand == null || CanExecuteCommand(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // CanExecute is not checked here, and ExecuteCommand must be assigned before Execute
            // is called.
            ExecuteCommand(parameter);
        }
    }
}
