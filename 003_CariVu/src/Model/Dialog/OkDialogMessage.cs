/*
 * Single-button prompt whose OkCommand runs the optional callback with this message and then marks
 * the message acknowledged.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.Model.Dialog
{
    public class OkDialogMessage : DialogMessage
    {
        private readonly Action<OkDialogMessage> _callback;

        private ICommand _okCommand;

        public OkDialogMessage(string key, string title, string description,
            Action<OkDialogMessage> callback = null) :
            base(key, title, description)
        {
            _callback = callback;
        }

        public ICommand OkCommand
        {
            // The command is created on first read and then reused. The callback runs before
            // Acknowledged is set, so it sees the earlier value; each later execution repeats both
            // steps.
            get => _okCommand ?? (_okCommand = new RelayCommand(() =>
            {
                _callback?.Invoke(this);
                Acknowledged = true;
            }));
        }
    }
}
