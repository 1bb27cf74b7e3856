/*
 * Holds the message, title and error type shown for a patient-change error, with the title taken
 * from a fixed resource string.
 */
using CariVu.Properties;

namespace CariVu.ViewModel
{
    internal class PatientChangingErrorViewModel : CariVuViewModelBase
    {
        private string _errorMessage;
        private string _titleText;

        public PatientChangingErrorViewModel()
        {
            TitleText = Resources.PatientChangingError_ui_Title;
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                Set(ref _errorMessage, value);
                // The title is reset to the resource text on every message change, overwriting any
                // TitleText assigned before.
                TitleText = Resources.PatientChangingError_ui_Title;
            }
        }

        public string TitleText
        {
            get { return _titleText; }
            set { Set(ref _titleText, value); }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a binding does not refresh when it
        /// is reassigned.
        /// </summary>
        public PatientChangingErrorType ErrorType { get; set; }
    }
}
