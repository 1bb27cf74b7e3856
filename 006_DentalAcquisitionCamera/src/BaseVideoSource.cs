/*
 * Wraps an Accord DirectShow capture device as a camera source: Initialize opens the device,
 * subscribes to its frame, error and snapshot events and starts it, and TearDown reverses that.
 * Each incoming frame is kept as a raw snapshot copy, run through the subclass pre-processing and
 * the pre-processor list with the context from CurrentContextCallback, converted to a frozen
 * BitmapSource and raised asynchronously as NewFrame. Stills from the device snapshot pin or from
 * TriggerSnapshot reprocess the last kept frame and raise NewStill. Resolution and control flags
 * persist through DevicePreferences, and a power status other than On keeps the preview paused.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Media.Imaging;
using Accord.Video;
using Accord.Video.DirectShow;

namespace Dental.Acquisition.Camera
{
    public abstract class BaseVideoSource : IVideoSource
    {
        private const int DefaultFrameRate = 25;
        /// <summary>
        /// Guards _softwareSnapshotFrame, which the capture thread replaces while TriggerSnapshot
        /// may read it from another thread.
        /// </summary>
        private readonly object _softwareSnapshotTriggerLock = new object();
        private VideoCaptureDevice _captureDevice;
        private bool _isPreviewPaused;
        private CameraPowerStatus _powerStatus;
        /// <summary>
        /// Set for every device frame, including frames dropped while paused or null, so it tracks
        /// device activity rather than what was displayed.
        /// </summary>
        protected DateTime LastFrameReceived;
        /// <summary>
        /// Owned copy of the newest raw frame; the previous copy is disposed each time it is
        /// replaced.
        /// </summary>
        private Bitmap _softwareSnapshotFrame;

        public abstract IDevicePreferences DevicePreferences { get; }

        public abstract string LicenseComponentName { get; }

        public abstract string DeviceName { get; }

        public abstract string DeviceAddress { get; }

        public abstract void Initialize();

        public abstract BitmapSource DisplayImage { get; }

        public abstract string DisplayName { get; }

        public abstract bool FirstPartyDevice { get; }

        public abstract DeviceTypes DeviceType { get; }
        protected abstract void PreProcessFrame(ref Bitmap srcFrame);

        protected abstract IFramePreProcessor[] GetPreprocessors();

        /// <summary>
        /// True between Initialize(string, ...) and TearDown; the public control methods return
        /// early while it is false.
        /// </summary>
        protected bool CaptureDeviceInitialized => _captureDevice != null;

        protected CameraPowerStatus PowerStatus
        {
            get => _powerStatus;
            // Leaving On forces the preview to pause; returning to On does not resume it, which
            // takes PreviewContinue.
            private set
            {
                _powerStatus = value;
                if (!_powerStatus.Equals(CameraPowerStatus.On))
                {
                    _isPreviewPaused = true;
                }
            }
        }

        public event EventHandler<NewFrameEventArgs> NewFrame;

        public event EventHandler<NewFrameEventArgs> NewStill;

        public event EventHandler<ButtonActionEventArgs> ActionEvent;

        public event EventHandler<CameraPowerEventArgs> PowerEvent;

        public event EventHandler<CameraErrorEventArgs> ErrorEvent;

        public event EventHandler<CameraStatusEventArgs> StatusEvent;

        public virtual void PreviewContinue()
        {
            if (!CaptureDeviceInitialized)
            {
                return;
            }

            IsPreviewPaused = false;
            OnStatusEvent(this, new CameraStatusEventArgs(CameraPlayPauseStatus.Play));
        }

        public virtual void PreviewPause()
        {
            if (!CaptureDeviceInitialized)
            {
                return;
            }

            IsPreviewPaused = true;
            OnStatusEvent(this, new CameraStatusEventArgs(CameraPlayPauseStatus.Pause));
        }

        public bool IsPreviewPaused
        {
            get => _isPreviewPaused;

            // ORed with the power state: while PowerStatus is anything but On the result is true
            // whatever value is passed, e.g. power Off with value false still stores true.
            protected set => _isPreviewPaused = !PowerStatus.Equals(CameraPowerStatus.On) | value;
        }

        public virtual void TearDown()
        {
            if (!CaptureDeviceInitialized)
            {
                return;
            }

            // Handlers are detached before stopping, so no frame or error callback runs against a
            // device that is shutting down.
            _captureDevice.NewFrame -= CaptureDeviceNewFrame;
            _captureDevice.VideoSourceError -= VideoSourceError;
            _captureDevice.SnapshotFrame -= SnapShot;
            _captureDevice.SignalToStop();
            // Blocks until the capture thread exits; clearing the field then makes
            // CaptureDeviceInitialized false, so later calls do nothing.
            _captureDevice.WaitForStop();
            _captureDevice = null;
        }

        public void DisplayConfiguration()
        {
            // IntPtr.Zero shows the property page without an owner window; the crossbar page
            // follows only on devices that report a crossbar.
            _captureDevice?.DisplayPropertyPage(IntPtr.Zero);
            if (_captureDevice != null && _captureDevice.CheckIfCrossbarAvailable())
            {
                _captureDevice.DisplayCrossbarPropertyPage(IntPtr.Zero);
            }
        }

        public bool AcquireControlsEnabled
        {
            // Each flag is stored per device under its property name and reads as true until one
            // is saved.
            get => DevicePreferences.GetBoolValue(nameof(AcquireControlsEnabled), true);

            set => DevicePreferences.SetBoolValue(nameof(AcquireControlsEnabled), value);
        }

        public bool NavigationControlsEnabled
        {
            get => DevicePreferences.GetBoolValue(nameof(NavigationControlsEnabled), true);

            set => DevicePreferences.SetBoolValue(nameof(NavigationControlsEnabled), value);
        }

        public bool SingleClickAcquire
        {
            get => DevicePreferences.GetBoolValue(nameof(SingleClickAcquire), true);

            set => DevicePreferences.SetBoolValue(nameof(SingleClickAcquire), value);
        }

        public virtual bool SnapshotCamera => false;

        public DeviceCaptureMode CaptureMode { get; set; }

        /// <summary>
        /// Returns an empty list, never null, before Initialize or after TearDown.
        /// </summary>
        public List<VideoCapabilities> Capabilities => _captureDevice?.VideoCapabilities.ToList() ?? new List<VideoCapabilities>();

        public virtual VideoCapabilities Resolution
        {
            get
            {
                // Saved values default to 30 fps and 0x0, so on first use no capability matches
                // and the widest one is chosen below.
                var frameRate = DevicePreferences.GetIntValue("video.framerate", 30);
                var frameWidth = DevicePreferences.GetIntValue("video.framesizewidth", 0);
                var frameHeight = DevicePreferences.GetIntValue("video.framesizeheight", 0);
                if (_captureDevice == null)
                {
                    return null;
                }

                // Picks, in order: the device's current setting; else the capability equal to the
                // saved width, height and frame rate; else one with the largest width. The choice
                // is also written to the device, so the next read returns it directly. Example:
                // saved 1280x720 at 30 with that mode available gives that mode; saved 1280x720 at
                // 15 with only 30 fps modes falls to the widest.
                return _captureDevice.VideoResolution
                       ?? (_captureDevice.VideoResolution = Capabilities.FirstOrDefault(cap => (cap.FrameSize.Width == frameWidth)
                                                                                               && (cap.FrameSize.Height == frameHeight)
                                                                                               && (cap.AverageFrameRate == frameRate))
                                                            ?? (_captureDevice.VideoResolution = _captureDevice.VideoCapabilities.OrderBy(s => s.FrameSize.Width).LastOrDefault()));
            }

            set
            {
                if (_captureDevice == null)
                {

                    return;
                }
                // The format is changed only while the device is stopped, then capture restarts,
                // and video and snapshot share the chosen format.
                _captureDevice.SignalToStop();
                _captureDevice.WaitForStop();
                _captureDevice.VideoResolution = _captureDevice.SnapshotResolution = value;
                _captureDevice.Start();
                // Persists what the device reports after the restart, with 30 and 0 as fallbacks
                // when it reports none; these values drive the getter's lookup next time.
                DevicePreferences.SetIntValue("video.framerate", _captureDevice.VideoResolution?.AverageFrameRate ?? 30);
                DevicePreferences.SetIntValue("video.framesizewidth", _captureDevice.VideoResolution?.FrameSize.Width ?? 0);
                DevicePreferences.SetIntValue("video.framesizeheight", _captureDevice.VideoResolution?.FrameSize.Height ?? 0);
            }
        }

        /// <summary>
        /// Must be set before frames arrive: ProcessFrame invokes it for every frame and still
        /// without a null check.
        /// </summary>
        public Func<AcquisitionContext> CurrentContextCallback { get; set; }

        public int FrameRate
        {
            get
            {
                try
                {
                    // Falls back to 25 when no resolution is available or reading it throws.
                    return Resolution?.AverageFrameRate ?? DefaultFrameRate;
                }
                catch
                {
                    return DefaultFrameRate;
                }
            }
        }

        /// <summary>
        /// Runs on the capture thread for each frame the device delivers.
        /// </summary>
        protected void CaptureDeviceNewFrame(object sender, Accord.Video.NewFrameEventArgs eventArgs)
        {
            LastFrameReceived = DateTime.Now;
            if (IsPreviewPaused)
            {
                return;
            }

            if(eventArgs.Frame == null)
            {
                return;
            }

            // The raw copy is taken before processing because pre-processors receive the frame by
            // ref and may alter or replace it.
            UpdateSoftwareSnapshotFrame(eventArgs.Frame);
            var processedFrame = ProcessFrame(eventArgs.Frame);
            OnNewFrameAcquired(processedFrame);
            // Runs after the NewFrame handlers have been started asynchronously, so it may run
            // alongside them.
            ProcessFastAcquire(processedFrame);
        }

        /// <summary>
        /// Hook for subclasses; the base does nothing.
        /// </summary>
        protected virtual void ProcessFastAcquire(NewFrameEventArgs e)
        {

        }

        /// <summary>
        /// Opens the device at deviceAddress in the given pixel format, 24-bit RGB by default.
        /// </summary>
        protected void Initialize(string deviceAddress, bool enableSnapshotSupport = false, PixelFormat pixelFormat = PixelFormat.Format24bppRgb)
        {
            _captureDevice = new VideoCaptureDevice(deviceAddress, pixelFormat);
            _captureDevice.NewFrame += CaptureDeviceNewFrame;
            _captureDevice.VideoSourceError += VideoSourceError;
            _captureDevice.SnapshotFrame += SnapShot;
            // Reading Resolution here selects and applies the saved or widest format when the new
            // device has none set.
            _captureDevice.VideoResolution = Resolution;

            if (enableSnapshotSupport)
            {
                var desiredSnapshotWidth = Resolution?.FrameSize.Width ??0;
                var desiredSnapshotHeight = Resolution?.FrameSize.Height ?? 0;
                // Prefers a snapshot format with the same frame size as video, taking the last
                // such entry, else the widest; snapshots are enabled only when some format is
                // found.
                _captureDevice.SnapshotResolution = _captureDevice.SnapshotCapabilities.LastOrDefault(s => (s.FrameSize.Width == desiredSnapshotWidth) && (s.FrameSize.Height == desiredSnapshotHeight));
                if (_captureDevice.SnapshotResolution != null)
                {
                    _captureDevice.ProvideSnapshots = true;
                }
                else
                {
                    _captureDevice.SnapshotResolution = _captureDevice.SnapshotCapabilities.OrderBy(s => s.FrameSize.Width).LastOrDefault();
                    if (_captureDevice.SnapshotResolution != null)
                    {
                        _captureDevice.ProvideSnapshots = true;
                    }
                }
            }

            // Started only after resolution and snapshot settings are in place; the local time of
            // use and the device name are then saved.
            _captureDevice.Start();
            DevicePreferences.SetStringValue("lastused", DateTime.Now.ToString("yyyyMMdd:HHmmss"));
            DevicePreferences.SetStringValue("devicename", DeviceName);
        }

        /// <summary>
        /// The device's snapshot image itself is not used; a non-null snapshot only triggers
        /// reprocessing of the last raw frame.
        /// </summary>
        private void SnapShot(object sender, Accord.Video.NewFrameEventArgs eventargs)
        {
            if (eventargs.Frame == null)
            {
                return;
            }

            TriggerSnapshot();
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
        /// exceptions from pre-processors, which .NET Framework otherwise does not deliver to
        /// managed catch blocks.
        /// </summary>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]
        private NewFrameEventArgs ProcessFrame(Bitmap originalFrame)
        {
            var frameParameters = new Dictionary<string, object>();
            // Subclass pre-processing runs first and may swap the bitmap; one context is then
            // taken for the whole frame.
            PreProcessFrame(ref originalFrame);
            var context = CurrentContextCallback.Invoke();
            foreach (var processor in GetPreprocessors())
            {
                try
                {
                    // A throwing processor is logged and skipped and the rest still run. Its
                    // result is stored under its Name, and a repeated Name makes Add throw into
                    // the same catch after that processor has already changed the frame.
                    processor.Process(ref originalFrame, context);
                    frameParameters.Add(processor.Name, processor.Result);
                }
                catch (Exception exception)
                {
                    SystemEventLogger.Log($"Preprocessor failed.\r\n{exception}", ApplicationEventId.ProcessorError, EventLogEntryType.Error);
                }
            }

            var source = originalFrame.ToBitmapSourceUsingBitmapSave(ImageFormat.Bmp);
            // Frozen so the handlers, which run on pool threads, can read it.
            source.Freeze();
            var frameEventArgs = new NewFrameEventArgs(source, frameParameters, context);
            // Lets subclasses attach post-processors to the args before they are raised.
            AddFramePostProcessStep(frameEventArgs);
            return frameEventArgs;
        }

        protected virtual void AddFramePostProcessStep(NewFrameEventArgs postProcessArgs)
        {
        }

        protected void OnNewStill(NewFrameEventArgs args)
        {
            BeginInvokeEach(NewStill, args);
        }

        private void OnNewFrameAcquired(NewFrameEventArgs args)
        {
            BeginInvokeEach(NewFrame, args);
        }

        /// <summary>
        /// Raised asynchronously with BeginInvoke, so handlers run on pool threads and the capture
        /// loop is not blocked. BeginInvoke takes a single target, so each handler is started on
        /// its own.
        /// </summary>
        private void BeginInvokeEach(EventHandler<NewFrameEventArgs> handlers, NewFrameEventArgs args)
        {
            if (handlers == null)
            {
                return;
            }

            foreach (EventHandler<NewFrameEventArgs> handler in handlers.GetInvocationList())
            {
                handler.BeginInvoke(this, args, null, null);
            }
        }

        private void VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            Console.WriteLine(eventArgs.Description);
            // Device errors are echoed to the console and raised as ErrorEvent, with the
            // description wrapped in a new Exception.
            OnError(this, new CameraErrorEventArgs(new Exception(eventArgs.Description)));
        }

        protected virtual void OnStatusEvent(object sender, CameraStatusEventArgs e)
        {
            StatusEvent?.Invoke(this, e);
        }

        protected virtual void OnActionEvent(object sender, ButtonActionEventArgs e)
        {
            ActionEvent?.Invoke(this, e);
        }

        protected virtual void OnPowerEvent(object sender, CameraPowerEventArgs e)
        {
            // The status is stored before handlers run, so they already see the preview paused
            // once power leaves On.
            PowerStatus = e.Status;
            PowerEvent?.Invoke(this, e);
        }

        protected virtual void OnError(object sender, CameraErrorEventArgs e)
        {
            ErrorEvent?.Invoke(this, e);
        }

        protected BitmapSource CreateDisplayImageFromResourceBitmap(Bitmap srcBitmap)
        {
            // The pixels are copied and the result frozen so it can be shared across threads.
            var returnImage = srcBitmap.ToBitmapSourceUsingPixelCopy();
            returnImage.Freeze();
            return returnImage;
        }

        private void UpdateSoftwareSnapshotFrame(Bitmap originalFrame)
        {
            // Shares the lock with TriggerSnapshot, so a still is never built from a frame that is
            // being replaced or disposed.
            lock (_softwareSnapshotTriggerLock)
            {
                _softwareSnapshotFrame?.Dispose();
                _softwareSnapshotFrame = (Bitmap) originalFrame.Clone();
            }
        }

        /// <summary>
        /// Does nothing until the first frame has arrived. Processing runs inside the lock, so the
        /// capture thread waits in UpdateSoftwareSnapshotFrame until the still is built.
        /// </summary>
        public virtual void TriggerSnapshot()
        {
            lock (_softwareSnapshotTriggerLock)
            {
                if (_softwareSnapshotFrame != null)
                {
                    // Pre-processors may change the frame in place, so they get a copy and the
                    // held frame stays as the device delivered it.
                    using (var frame = (Bitmap) _softwareSnapshotFrame.Clone())
                    {
                        OnNewStill(ProcessFrame(frame));
                    }
                }
            }
        }
    }
}
