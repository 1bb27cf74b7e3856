/*
 * Returns a fixed title bar text whatever patient is passed, including null.
 */
using CariVu.Model;
using CariVu.Services;

namespace CariVu.Design
{
    public class DesignTitleBarGenerator : ITitleBarGenerator
    {
        public string TitleBar ( PatientDetails patientDetails )
        {
            return "Design title bar";
        }
    }
}
