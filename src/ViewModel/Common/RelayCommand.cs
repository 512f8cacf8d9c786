using System;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Same as BaseCommand: runs the action given with the command parameter and can always
    /// execute.
    /// </summary>
    public class RelayCommand : BaseCommand
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }
    }
}
