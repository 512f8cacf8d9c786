using System;
using System.Windows.Input;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Command of the view models: runs the action given with the command parameter. It can
    /// always execute.
    /// </summary>
    public class BaseCommand : ICommand
    {
        private readonly Action<object> execute;

        public BaseCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        // CanExecute never changes, so there is nothing to raise.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute?.Invoke(parameter);
        }
    }
}
