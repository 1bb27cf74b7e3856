/*
 * Switches the current patient when the application receives patient arguments, then commits any
 * media staged for the previous patient. LoadPatient turns the arguments into a patient bridge and
 * loads the requested patient on a background thread. It then either switches at once or raises
 * PatientChanging so a subscriber can confirm the switch. Both paths go through PatientCanChange,
 * which sets CurrentPatient (raising PropertyChanged) and then commits staged media in the
 * background. Failures are reported through RaiseError and the logger instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CariVu.Annotations;
using CariVu.Logging;
using CariVu.Model;
using CariVu.Properties;
using CariVu.Services.Exceptions;
using Castle.Core.Internal;

namespace CariVu.Services
{
    public class PatientService : IPatientService, INotifyPropertyChanged, IDisposable
    {
        private readonly IApplicationLogger _logger;
        private readonly IMediaStorageService _mediaStorageService;
        private readonly IPatientBridgeProvider _patientBridgeProvider;
        private readonly IPatientProvider _patientProvider;
        private readonly IPreferencesService _preferences;
        /// <summary>
        /// Prevents a second commit from starting while one is running.
        /// </summary>
        private bool _committingMedia;
        private PatientDetails _currentPatient;
        /// <summary>
        /// Set while a LoadPatient call is being processed so that overlapping calls are ignored;
        /// each outcome inside its try block clears it.
        /// </summary>
        private bool _processingChange;

        public PatientService(IPreferencesService preferencesService, IPatientBridgeProvider patientBridgeProvider, IApplicationLogger logger, IPatientProvider patientProvider, IMediaStorageService mediaStorageService)
        {
            _patientBridgeProvider = patientBridgeProvider;
            _preferences = preferencesService;
            _logger = logger;
            _patientProvider = patientProvider;
            _mediaStorageService = mediaStorageService;
            // Starts with an empty patient so CurrentPatient is not null when the first load reads
            // its ExternalId.
            CurrentPatient = new PatientDetails();
        }

        public event EventHandler<PatientChangingEventArgs> PatientChanging;

        public event EventHandler<string> RaiseError;

        public event EventHandler<string> ComparisonImageChangeEvent;

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its errors; problems surface
        /// only through RaiseError and the log.
        /// </summary>
        public async void LoadPatient(IList<string> args)
        {
            if (_processingChange)
            {
                return;
            }

            _processingChange = true;

            var patientBridge = _patientBridgeProvider.GetPatientBridge(args);

            try
            {
                if (String.IsNullOrEmpty(patientBridge.PatientId))
                {
                    throw new ArgumentNullException("PatientId");
                }

                var lastPatientId = CurrentPatient.ExternalId;

                // The same patient again: only the comparison image and preferred modality are
                // updated, with no reload. An empty ImageId leaves the earlier comparison image in
                // place.
                if (patientBridge.PatientId.Equals(lastPatientId))
                {
                    if (!patientBridge.ImageId.IsNullOrEmpty())
                    {
                        CurrentPatient.ComparisonImageId = patientBridge.ImageId;
                        ComparisonImageChangeEvent?.Invoke(this, CurrentPatient.ComparisonImageId);
                    }

                    _preferences.ModulePreferences.PreferredModality = patientBridge.PreferredModality;

                    _processingChange = false;
                }
                else
                {
                    var patient = await GetPatientAsync(patientBridge.PatientId);
                    patient.ComparisonImageId = patientBridge.ImageId;

                    // Switches directly when there was no previous patient or the previous patient
                    // has no cached media. Otherwise the switch waits for a PatientChanging
                    // subscriber to invoke the callback; with no subscriber, the patient stays
                    // unchanged.
                    if (CurrentPatient.ExternalId.IsNullOrEmpty() || !_mediaStorageService.HasCachedMedia(lastPatientId))
                    {
                        _preferences.ModulePreferences.PreferredModality = patientBridge.PreferredModality;
                        PatientCanChange(patient);

                        _processingChange = false;
                    }
                    else
                    {
                        // The preferred modality is set only when a subscriber confirms the change.
                        PatientChanging?.Invoke(this, new PatientChangingEventArgs(confirmed =>
                        {
                            _preferences.ModulePreferences.PreferredModality = patientBridge.PreferredModality;
                            PatientCanChange(confirmed);
                        }, patientBridge, patient));

                        // The guard is cleared as soon as the event returns, so a new LoadPatient
                        // call can run while a confirmation is still pending.
                        _processingChange = false;
                    }
                }
            }
            catch (ArgumentNullException e)
            {
                _processingChange = false;
                RaiseError?.Invoke(this, Resources.PatientChanging_Error_MissingPatientId);
                _logger.Warn(LogUtil.WithException("Patient ID could not be parsed by patient bridge.", e));
            }
            catch (PatientNotFoundException e)
            {
                _processingChange = false;
                RaiseError?.Invoke(this, string.Format(Resources.PatientChanging_Error_BadPatientId, e.PatientId));
                _logger.Warn(LogUtil.WithException(e.Message, e));
            }
            catch (Exception e)
            {
                _processingChange = false;
                RaiseError?.Invoke(this, Resources.PatientChanging_Error_Unknown);
                _logger.Error(LogUtil.WithException($"Unhandled exception while trying to switch patients to {patientBridge?.PatientId}", e));
            }
        }

        public PatientDetails CurrentPatient
        {
            get
            {
                return _currentPatient;
            }

            private set
            {
                _currentPatient = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

		Task<PatientDetails> GetPatientAsync(string patientId)
        {
            // Runs the provider's patient load on the thread pool so the caller of LoadPatient is
            // not blocked while it awaits.
            return Task.Run(() => GetPatient(patientId));
        }

        private PatientDetails GetPatient(string patientId)
        {
            return _patientProvider.OpenPatientWithImages(patientId);
        }

        private async Task CommitStagedMedia(Action<Task> mediaCommittedCallback = null)
        {
            // The scheduler is captured before the work moves to the thread pool, so the optional
            // callback runs back on the calling context, such as the UI thread.
            var context = TaskScheduler.FromCurrentSynchronizationContext();
            await Task.Run((() =>
			{
				_mediaStorageService.CommitStagedMedia();
			}))
                .ContinueWith((task) =>
                {
                    mediaCommittedCallback?.Invoke(task);
                }, context);
        }

        /// <summary>
        /// The new patient is set before the guard check. A switch therefore still happens while a
        /// commit is in progress; only the second commit is skipped.
        /// </summary>
        private async void PatientCanChange(PatientDetails patient)
        {
            CurrentPatient = patient;
            if (_committingMedia)
            {
                return;
            }
            _committingMedia = true;
            await CommitStagedMedia();
            _committingMedia = false;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        ~PatientService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose closes the patient through the provider; the finalizer path
        /// returns at once. A second Dispose finds the field null and does nothing.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposing || _currentPatient == null)
            {
                return;
            }

            _patientProvider.ClosePatient(_currentPatient);
            _currentPatient = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
