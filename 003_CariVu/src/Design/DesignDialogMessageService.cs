/*
 * Implements the dialog message service with no effect: both RaiseMessage overloads and
 * PermanentDismiss return at once, MessageRaised is never raised, and the optional callback is
 * never invoked.
 */
using System;

using CariVu.Model.Dialog;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignDialogMessageService : IDialogMessageService
    {
        public event EventHandler<IDialogMessage> MessageRaised;

        public void RaiseMessage(IDialogMessage dialogMessage)
        {
        }

        public void RaiseMessage(
            string key,
            string title,
            string description,
            Action<OkDialogMessage> callback = null)
        {
        }

        public void PermanentDismiss(string key)
        {
        }
    }
}
