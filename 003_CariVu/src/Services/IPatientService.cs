/*
 * Holds the current patient and loads a patient from an argument list; it is both observable and
 * disposable. PatientChanging carries PatientChangingEventArgs, while RaiseError and
 * ComparisonImageChangeEvent carry plain strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CariVu.Model;
using CariVu.BangLib;

namespace CariVu.Services
{
    public interface IPatientService : INotifyPropertyChanged, IDisposable
    {
        PatientDetails CurrentPatient { get; }

        event EventHandler<PatientChangingEventArgs> PatientChanging;

        event EventHandler<string> RaiseError;

        event EventHandler<string> ComparisonImageChangeEvent;

        void LoadPatient(IList<string> args);
    }
}
