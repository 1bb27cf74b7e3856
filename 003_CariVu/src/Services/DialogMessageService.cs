/*
 * Passes dialog messages to subscribers unless their key has been dismissed permanently. Dismissed
 * keys live in a static set, so a dismissal applies to every instance for the rest of the process.
 * For a dismissed key, the OK-message overload still invokes its callback, so code that waits on
 * that callback carries on without the dialog appearing.
 */
using System;
using System.Collections.Generic;
using CariVu.Model.Dialog;

namespace CariVu.Services
{
    public class DialogMessageService : IDialogMessageService
    {
        static readonly HashSet<string> DismissedKeys;

        public event EventHandler<IDialogMessage> MessageRaised;

        public void RaiseMessage(IDialogMessage message)
        {
            if (DismissedKeys.Contains(message.Key)) return;
            MessageRaised?.Invoke(this, message);
        }

        public void RaiseMessage(string key, string title, string description, Action<OkDialogMessage> callback = null)
        {
            var message = new OkDialogMessage(key, title, description, callback);
            if (DismissedKeys.Contains(key))
            {
                callback?.Invoke(message);
                return;
            }

            RaiseMessage(message);
        }

        public void PermanentDismiss(string key)
        {
            if (DismissedKeys.Contains(key)) return;
            DismissedKeys.Add(key);
        }

        static DialogMessageService()
        {
            if (DismissedKeys == null)
                DismissedKeys = new HashSet<string>();
        }
    }
}
