/*
 * Event data for a patient change. It wraps the given callback in a parameterless action already
 * bound to this patient, so a handler that approves the change does not need to pass the patient
 * back.
 */
using System;
using CariVu.Model;

namespace CariVu.Services
{
    public class PatientChangingEventArgs : EventArgs
    {
        private readonly Action<PatientDetails> _patientCanChangeCallbackWithContext;

        public PatientChangingEventArgs(Action<PatientDetails> callback, PatientBridge bridge, PatientDetails patient)
        {
            Patient = patient;
            _patientCanChangeCallbackWithContext = callback;
            PatientCanChangeCallback = () =>
            {
                _patientCanChangeCallbackWithContext(patient);
            };
        }

        public Action PatientCanChangeCallback { get; }

        public PatientDetails Patient { get; }
    }
}
