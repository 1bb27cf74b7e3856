/*
 * Holds a current patient for design-time bindings. LoadPatient replaces it with a new patient
 * whose id is the first argument, and the setter raises PropertyChanged so views refresh. The
 * other declared events exist only to satisfy the interface and are not raised here. Dispose has
 * nothing to release.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CariVu.Annotations;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignPatientService : IPatientService
    {
        public event EventHandler<PatientChangingEventArgs> PatientChanging;
        public event EventHandler<string> RaiseError;
        public event EventHandler<string> ComparisonImageChangeEvent;

        public void LoadPatient ( IList<string> args )
        {
            // The argument list must contain at least one element, because the first entry is read
            // by index.
            CurrentPatient = new PatientDetails(args[0]);
        }

        #region public properties

        /// <summary>
        /// Starts as an empty patient rather than null, so bindings made before LoadPatient still
        /// resolve.
        /// </summary>
        private PatientDetails _currentPatient = new PatientDetails();

        public PatientDetails CurrentPatient
        {
            get { return _currentPatient; }
            private set
            {
                _currentPatient = value;
                // CallerMemberName supplies "CurrentPatient" as the property name.
                OnPropertyChanged ();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<PropertyChangedEventArgs> PatientChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged ( [CallerMemberName] string propertyName = null )
        {
            PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( propertyName ) );
        }

        #endregion

        #region IDisposable

        public void Dispose ()
        {
        }

        #endregion
    }
}
