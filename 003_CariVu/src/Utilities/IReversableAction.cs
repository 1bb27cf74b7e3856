/*
 * Pairs an operation with its reversal so that callers can run it or undo it.
 */
namespace CariVu.Utilities
{
    interface IReversableAction
    {
        void Reverse();

        void Invoke();
    }
}
