/*
 * Connects the running patient session to media storage, licence checks and shutdown. On first
 * load it reads the command line to set the preferred modality, loads the patient and recovers
 * failed media. While media is committed, each video candidate is kept or dropped according to the
 * licence and the SaveVideoOnExit preference, and Done shows the progress. A shutdown request sent
 * through the messenger waits for any commit in progress, commits the staged media and then runs
 * the request's action. The _committingMedia and _allMediaCommitted flags carry this state between
 * the async steps.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CariVu.Logging;
using CariVu.Model;
using CariVu.Model.Dialog;
using CariVu.Model.Media;
using CariVu.Properties;
using CariVu.Services;
using CariVu.Services.Exceptions;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

namespace CariVu.ViewModel
{
    public class PatientListenerViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IDialogMessageService _dialogService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly IApplicationLogger _logger;
        private readonly IMediaStorageService _mediaStorageService;
        private readonly IPatientBridgeProvider _patientBridgeProvider;
        private readonly IPatientProvider _patientProvider;
        private readonly IPatientService _patientService;
        private readonly IPreferencesService _preferences;

        private Action _acceptPatient;
        /// <summary>
        /// Set in the finally block of the first shutdown request, so later requests skip the
        /// commit.
        /// </summary>
        private bool _allMediaCommitted;
        private Action _cancelChange;
        /// <summary>
        /// True while CommitStagedMedia is running; WaitUntilAnyCurrentCommitsAreFinished polls it.
        /// </summary>
        private bool _committingMedia;
        private PatientDetails _currentPatient;
        private double _done;

        private PatientChangingErrorType _patientChangingError;
        private string _patientChangingErrorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientListenerViewModel" /> class.
        /// </summary>
        /// <param name="patientProvider">The patient service.</param>
        /// <param name="patientBridgeProvider">The patient bridge service.</param>
        /// <param name="mediaStorageService">The media storage service.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="preferencesService">The preferences.</param>
        /// <param name="patientService">The patient service.</param>
        /// <param name="licenseProvider">The license provider.</param>
        /// <param name="applicationSessionService">The application session service.</param>
        public PatientListenerViewModel(IPatientProvider patientProvider,
            IPatientBridgeProvider patientBridgeProvider,
            IMediaStorageService mediaStorageService,
            IApplicationLogger logger,
            IDialogMessageService dialogService,
            IPreferencesService preferencesService,
            IPatientService patientService,
            ILicenseProvider licenseProvider,
            IApplicationSessionService applicationSessionService)
        {
            _logger = logger;
            _patientProvider = patientProvider;
            _patientBridgeProvider = patientBridgeProvider;
            _mediaStorageService = mediaStorageService;
            // Every committed item passes through HandleVideoMedia, and each must be told to
            // Continue before the commit goes on.
            _mediaStorageService.MediaCommitting += MediaStorageServiceOnMediaCommitting;
            _mediaStorageService.CommitError += MediaStorageServiceOnCommitError;
            _dialogService = dialogService;
            _preferences = preferencesService;
            _licenseProvider = licenseProvider;

            _patientService = patientService;
            _patientService.PatientChanging += PatientServiceOnPatientChanging;
            // Errors raised by the patient service are shown as a Warning through
            // PatientChangingError.
            _patientService.RaiseError += NotifyUserOfError;

            _applicationSessionService = applicationSessionService;

            LoadedCommand = new RelayCommand(OnFirstLoad);

            // By default, declining a patient change asks the session service to cancel it.
            CancelPatientChangeCallback = () => { _applicationSessionService.CancelChangePatient(); };

            // The token limits delivery to shutdown requests, and ShutdownRequested checks the
            // token again.
            MessengerInstance.Register<NotificationMessageAction>(this, ShutdownNotificationTokens.RequestShutdown, ShutdownRequested);

            SessionChange = Resources.ChangePatientDialog_SessionChange;
            SessionChangeTitle = Resources.PatientChangingError_ui_Title;
        }

        /// <summary>
        /// Gets or sets the done.
        /// </summary>
        /// <value>The done.</value>
        public double Done
        {
            get { return _done; }
            set { Set(ref _done, value); }
        }
        /// <summary>
        /// Gets the loaded command.
        /// </summary>
        /// <value>The loaded command.</value>
        public ICommand LoadedCommand { get; }
        /// <summary>
        /// Gets or sets the current patient.
        /// </summary>
        /// <value>The current patient.</value>
        public PatientDetails CurrentPatient
        {
            get { return _currentPatient; }
            set { Set(ref _currentPatient, value); }
        }
        /// <summary>
        /// Gets or sets the patient can change callback.
        /// </summary>
        /// <value>The patient can change callback.</value>
        public Action PatientCanChangeCallback
        {
            get { return _acceptPatient; }
            private set { Set(ref _acceptPatient, value); }
        }
        /// <summary>
        /// Gets or sets the cancel patient change callback.
        /// </summary>
        /// <value>The cancel patient change callback.</value>
        public Action CancelPatientChangeCallback
        {
            get { return _cancelChange; }
            set { Set(ref _cancelChange, value); }
        }

        /// <summary>
        /// Gets or sets the patient changing error.
        /// </summary>
        /// <value>The patient changing error.</value>
        public PatientChangingErrorType PatientChangingError
        {
            get { return _patientChangingError; }
            set
            {
                // Each time the error is set, the session change dialog texts are reloaded from
                // resources as well.
                Set(ref _patientChangingError, value);
                SessionChange = Resources.ChangePatientDialog_SessionChange;
                SessionChangeTitle = Resources.PatientChangingError_ui_Title;
            }
        }

        /// <summary>
        /// Gets or sets the patient changing error message.
        /// </summary>
        /// <value>The patient changing error message.</value>
        public string PatientChangingErrorMessage
        {
            get { return _patientChangingErrorMessage; }
            set
            {
                Set(ref _patientChangingErrorMessage, value);
                SessionChange = Resources.ChangePatientDialog_SessionChange;
                SessionChangeTitle = Resources.PatientChangingError_ui_Title;
            }
        }

        private string _sessionChange;

        /// <summary>
        /// Gets or sets the patient changing error message.
        /// </summary>
        /// <value>The patient changing error message.</value>
        public string SessionChange
        {
            get { return _sessionChange; }
            set { Set(ref _sessionChange, value); }
        }

        private string _sessionChangeTitle;

        /// <summary>
        /// Gets or sets the patient changing error message.
        /// </summary>
        /// <value>The patient changing error message.</value>
        public string SessionChangeTitle
        {
            get { return _sessionChangeTitle; }
            set { Set(ref _sessionChangeTitle, value); }
        }

        private void NotifyUserOfError(object sender, string e)
        {
            PatientChangingError = PatientChangingErrorType.Warning;
            PatientChangingErrorMessage = e;
        }

        private void PatientServiceOnPatientChanging(object sender, PatientChangingEventArgs e)
        {
            // While shutting down, no new patient or accept callback is published to the view.
            if (ShutdownService.IsShuttingDown)
            {
                return;
            }
            CurrentPatient = e.Patient;
            PatientCanChangeCallback = e.PatientCanChangeCallback;
        }

        private void MediaStorageServiceOnCommitError(object sender, CacheCommitEventArgs args)
        {
            // On a commit error the commit simply carries on to the next item.
            args.Continue();
        }

        private void MediaStorageServiceOnMediaCommitting(object sender, CacheCommitEventArgs e)
        {
            HandleVideoMedia(e);
            // PercentComplete is published after the video decision has been handed off, so with a
            // prompt the dialog may still be open when the progress changes.
            Done = e.PercentComplete;
        }

        /// <summary>
        /// Every path ends in exactly one cache.Continue, at once or after the dialog answer, and
        /// only a refusal also calls DoNotCommit. Items that are not video, and any video the
        /// licence allows, always commit.
        /// </summary>
        private void HandleVideoMedia(CacheCommitEventArgs cache)
        {
            if (cache.Candidate.MediaType != SydaviaMediaType.Video)
            {
                cache.Continue();
                return;
            }

            string overlayMessage;
            // The provider's overlayMessage becomes the dialog text when the user is asked.
            if (_licenseProvider.CanSaveVideo(out overlayMessage))
            {
                cache.Continue();
                return;
            }

            // val keeps the preference as it was read, so the dialog handlers can tell whether
            // Remember changed it.
            var modulePreferences = _preferences.ModulePreferences;
            var val = modulePreferences.SaveVideoOnExit;
            switch (val)
            {
                case YesNoPromptEnum.Prompt:

                    YesNoDialogMessage dlg = new YesNoDialogMessage("PatientListner_compatibility",
                        Resources.PatienListenerViewModel_OverlayDialog_SydaviaCompat,
                        overlayMessage,
                        d => // Yes
                        {
                            if (d.Remember)
                            {
                                modulePreferences.SaveVideoOnExit = YesNoPromptEnum.Yes;
                            }
                            // Saving happens only on a real change. For example, with val Prompt
                            // and Remember ticked, the value becomes Yes, which differs from
                            // Prompt, so it is saved. Without Remember it stays Prompt and nothing
                            // is saved.
                            if (modulePreferences.SaveVideoOnExit != val)
                            {
                                _preferences.CommitChanges();
                            }
                            cache.Continue();
                        },
                        d => // No
                        {
                            if (d.Remember)
                            {
                                modulePreferences.SaveVideoOnExit = YesNoPromptEnum.No;
                            }
                            if (modulePreferences.SaveVideoOnExit != val)
                            {
                                _preferences.CommitChanges();
                            }

                            // DoNotCommit comes before Continue so the video is left out of the
                            // commit that Continue resumes.
                            cache.DoNotCommit();
                            cache.Continue();
                        });
                    _dialogService.RaiseMessage(dlg);
                    break;

                case YesNoPromptEnum.No:
                    cache.DoNotCommit();
                    cache.Continue();
                    break;

                case YesNoPromptEnum.Yes:
                    cache.Continue();
                    break;

                default:
                    // Any value outside Prompt, No and Yes throws, and the item is then never
                    // continued.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This handler is async void, so exceptions other than DataWarehouseException escape to
        /// the synchronization context. The requester's action runs only after the commit has been
        /// awaited.
        /// </summary>
        private async void ShutdownRequested(NotificationMessageAction msg)
        {
            if (msg.Notification != ShutdownNotificationTokens.RequestShutdown)
            {
                return;
            }

            if (_allMediaCommitted)
            {
                // A later request returns here without calling msg.Execute.
                return;
            }
            try
            {
                await WaitUntilAnyCurrentCommitsAreFinished();
                // The callback runs on the UI context and rethrows a DataWarehouseException from
                // the faulted commit, which makes the awaited continuation fault so the catch
                // below handles it.
                await CommitStagedMedia(task =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        ProcessTaskExceptions(task.Exception);
                    }
                });
            }
            catch (DataWarehouseException)
            {
                OkDialogMessage dlg = new OkDialogMessage("PatientListener_dw_error",
                    Resources.PatientListenerViewModel_DataWarehouse_Error_Title,
                    Resources.PatientListenerViewModel_DataWarehouse_Error_Msg, o =>
                    {
                        // Confirming the error dialog asks for shutdown again, and that request
                        // skips the commit because the finally block has already set
                        // _allMediaCommitted.
                        ShutdownService.RequestShutdown();
                    });
                _dialogService.RaiseMessage(dlg);
            }
            finally
            {
                // This runs on success and on failure, so the requester's action is always
                // executed and the commit is tried only once.
                _allMediaCommitted = true;
                msg.Execute();
            }
        }

        private void ProcessTaskExceptions(AggregateException taskException)
        {
            if (taskException == null)
            {
                return;
            }
            // Only data warehouse failures are rethrown, the first one when there are several;
            // other inner exceptions are dropped.
            var dwExceptions = taskException.InnerExceptions.OfType<DataWarehouseException>().ToList();
            if (dwExceptions.Any())
            {
                throw dwExceptions.First();
            }
        }

        private async Task WaitUntilAnyCurrentCommitsAreFinished()
        {
            // Polls every 250 ms. Only CommitStagedMedia sets the flag, so this waits only for
            // commits started here.
            while (_committingMedia)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(250));
            }
        }

        private void OnFirstLoad()
        {
            // GetCommandLineArgs puts the executable path first. The bridge gets the array and the
            // patient service gets a list copy.
            var stringArgs = Environment.GetCommandLineArgs();
            var stringList = stringArgs.ToList();

            PatientBridge pb = _patientBridgeProvider.GetPatientBridge(stringArgs);
            // The bridge's preferred modality is written into module preferences before the
            // patient loads.
            _preferences.ModulePreferences.PreferredModality = pb.PreferredModality;

            _patientService.LoadPatient(stringList);

            // Failed media is recovered after the patient is loaded.
            _mediaStorageService.RecoverFailedMedia();
        }

        /// <summary>
        /// This must be called on a thread that has a synchronization context, such as the UI
        /// thread, or FromCurrentSynchronizationContext throws. The commit runs on the thread pool.
        /// The continuation runs the callback on the captured context whether the commit succeeded
        /// or faulted, and passes it the antecedent task to inspect. The awaited task therefore
        /// faults only if the callback throws.
        /// </summary>
        private async Task CommitStagedMedia(Action<Task> mediaCommittedCallback = null)
        {
            var syncContext = TaskScheduler.FromCurrentSynchronizationContext();
            _committingMedia = true;
            try
            {
                await
                    Task.Run(() => { _mediaStorageService.CommitStagedMedia(); })
                        .ContinueWith(task => { mediaCommittedCallback?.Invoke(task); }, syncContext);
            }
            finally
            {
                // The flag is cleared even when the callback throws, so
                // WaitUntilAnyCurrentCommitsAreFinished cannot spin for ever after a failure.
                _committingMedia = false;
            }
        }

        /// <summary>
        /// Invoked when this object is no longer used.
        /// </summary>
        public override void Cleanup()
        {
            _mediaStorageService.MediaCommitting -= MediaStorageServiceOnMediaCommitting;
            if (_currentPatient != null)
            {
                // The open patient is closed through the provider when this view model is
                // released.
                _patientProvider.ClosePatient(_currentPatient);
            }
            base.Cleanup();
        }
    }
}
