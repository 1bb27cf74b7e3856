/*
 * Callback signatures for testing and running a drop, given its DropCommandParameter.
 */
namespace CariVu.Behaviors.DragDrop
{
    public delegate bool DropCommandCanExecuteDelegate(object sender, DropCommandParameter parameter);

    public delegate void DropCommandExecutedDelegate(object sender, DropCommandParameter parameter);
}
