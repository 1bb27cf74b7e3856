/*
 * Declares two provider contracts in one file: one returns the practice name, and the other opens
 * a patient by id, with or without images, and closes a patient.
 */
using CariVu.Model;
using CariVu.BangLib;

namespace CariVu.Services
{
    public interface IPracticeProvider
    {
        string GetPracticeName();
    }
}

namespace CariVu.Services
{
    public interface IPatientProvider
    {
        PatientDetails OpenPatientWithImages(string patientId);

        PatientDetails OpenPatient(string patientId);

        void ClosePatient(PatientDetails patient);
    }
}
