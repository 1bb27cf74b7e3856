/*
 * Backs a modal confirmation dialog for changing patient; its Yes and Cancel buttons call
 * callbacks supplied by the caller, and CurrentPatient holds the patient shown in it.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using CariVu.Model;

namespace CariVu.ViewModel
{
    public class PatientChangingViewModel : CariVuViewModelBase, IOverlayModalDialogViewModel
    {
        private Action _cancelCallback;
        private PatientDetails _currentPatient;
        private Action _yesCallback;
        private ICommand _yesCommand;

        public PatientChangingViewModel()
        {
            // The lambdas read YesAction and CancelAction each time a command runs. The callbacks
            // can therefore be assigned or replaced after construction, but each must be set
            // before its button is used.
            YesCommand = new RelayCommand(() => YesAction());
            CancelCommand = new RelayCommand(() => CancelAction());
        }

        public PatientDetails CurrentPatient
        {
            get { return _currentPatient; }
            set { Set(ref _currentPatient, value); }
        }

        public ICommand YesCommand
        {
            get { return _yesCommand; }
            private set { Set(ref _yesCommand, value); }
        }

        public ICommand CancelCommand { get; }

        public Action YesAction
        {
            get { return _yesCallback; }
            set { Set(ref _yesCallback, value); }
        }

        public Action CancelAction
        {
            get { return _cancelCallback; }
            set { Set(ref _cancelCallback, value); }
        }
    }
}
