/*
 * Pairs an action with its reverse and remembers which one ran last, so calling Invoke or Reverse
 * twice in a row runs the delegate only once. Before either has run, both calls are allowed.
 */
using System;

namespace CariVu.Utilities
{
    internal class SymmetricalReversableAction : IReversableAction
    {
        private readonly Action _action;
        private readonly Action _reversedAction;
        private Action _tempAction;

        public SymmetricalReversableAction(Action action, Action reverse)
        {
            _action = action;
            _reversedAction = reverse;
        }

        public void Reverse()
        {
            if (_reversedAction.Equals(_tempAction))
            {
                return;
            }

            _reversedAction();
            _tempAction = _reversedAction;
        }

        public void Invoke()
        {
            if (_action.Equals(_tempAction))
            {
                return;
            }

            _action();
            _tempAction = _action;
        }
    }
}
