using System;
using System.Windows.Input;

namespace CariVu.Behaviors.DragDrop
{
    /// <summary>
    /// What was dropped where: the source and target elements and the parameters bound on them.
    /// </summary>
    public class DropCommandParameter
    {
        public object DropSource { get; set; }
        public object DropSourceParameter { get; set; }
        public object DropTarget { get; set; }
        public object DropTargetParameter { get; set; }
    }

    /// <summary>
    /// A command run with a DropCommandParameter; without a can-execute delegate every drop may
    /// proceed.
    /// </summary>
    public class DropCommand : ICommand
    {
        private readonly DropCommandExecutedDelegate _executed;
        private readonly DropCommandCanExecuteDelegate _canExecute;

        public DropCommand(DropCommandExecutedDelegate executed, DropCommandCanExecuteDelegate canExecute = null)
        {
            _executed = executed;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke(this, parameter as DropCommandParameter) ?? true;
        }

        public void Execute(object parameter)
        {
            _executed(this, parameter as DropCommandParameter);
        }
    }
}
