using System;

namespace CariVu.Services.Exceptions
{
    /// <summary>
    /// The practice software knows no patient with this id.
    /// </summary>
    public class PatientNotFoundException : Exception
    {
        public PatientNotFoundException(string patientId) : base($"Patient {patientId} was not found.")
        {
            PatientId = patientId;
        }

        public string PatientId { get; }
    }
}
