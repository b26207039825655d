/*
 * WPF command that can always execute and does nothing; CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace solraLor.XB.App.Base
{
    internal class NonCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
        }
    }
}
