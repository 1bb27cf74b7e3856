/*
 * A keyed dialog message whose text is read-only; only Remember has a setter.
 */
namespace CariVu.Model.Dialog
{
    public interface IDialogMessage
    {
        string Key { get; }
        string Title { get; }
        string Description { get; }
        bool Acknowledged { get; }
        bool Remember { get; set; }
    }
}
