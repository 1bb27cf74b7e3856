/*
 * Builds the title bar text from a patient's details.
 */
using CariVu.Model;

namespace CariVu.Services
{
    public interface ITitleBarGenerator
    {
        string TitleBar(PatientDetails patientDetails);
    }
}
