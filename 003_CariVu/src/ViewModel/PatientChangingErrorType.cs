/*
 * Grades a patient-change problem as none, a warning, or fatal.
 */
namespace CariVu.ViewModel
{
    public enum PatientChangingErrorType
    {
        None,
        Warning,
        Fatal
    }
}
