/*
 * Declares dialog raising, either from a ready IDialogMessage or from a key, title, description
 * and optional OK callback. MessageRaised carries IDialogMessage, and PermanentDismiss takes a key
 * string.
 */
using CariVu.Model.Dialog;
using System;

namespace CariVu.Services
{
    public interface IDialogMessageService
    {
        event EventHandler<IDialogMessage> MessageRaised;

        void RaiseMessage(IDialogMessage dialogMessage);

        void RaiseMessage(string key, string title, string description, Action<OkDialogMessage> callback = null);

        void PermanentDismiss(string key);
    }
}
