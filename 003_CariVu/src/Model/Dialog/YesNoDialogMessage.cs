/*
 * Two-button prompt: YesCommand and NoCommand each run their own callback, if it is not null, and
 * then set Acknowledged to true.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.Model.Dialog
{
    internal class YesNoDialogMessage : DialogMessage
    {
        private readonly Action<YesNoDialogMessage> _noCallback;
        private readonly Action<YesNoDialogMessage> _yesCallback;

        private ICommand _noCommand;
        private ICommand _yesCommand;

        public YesNoDialogMessage(string key, string title, string description,
            Action<YesNoDialogMessage> yesCallback, Action<YesNoDialogMessage> noCallback)
            : base(key, title, description)
        {
            _yesCallback = yesCallback;
            _noCallback = noCallback;
        }

        public ICommand YesCommand
        {
            // Both commands leave the message in the same Acknowledged state, so the chosen answer
            // is visible only through which callback ran.
            get => _yesCommand ?? (_yesCommand = new RelayCommand(() =>
            {
                _yesCallback?.Invoke(this);
                Acknowledged = true;
            }));
        }

        public ICommand NoCommand
        {
            // Built lazily and cached like YesCommand; a null noCallback still acknowledges the
            // message.
            get => _noCommand ?? (_noCommand = new RelayCommand(() =>
            {
                _noCallback?.Invoke(this);
                Acknowledged = true;
            }));
        }
    }
}
