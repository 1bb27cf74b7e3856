/*
 * Drives a transillumination camera through the shared video-source pipeline, adding hardware
 * button handling, reactions to power-mode changes and device-specific frame steps. Initialize
 * attaches the button handlers, installs the button and holster and starts base capture; Terminate
 * undoes those steps in reverse. Each raw frame is mirrored by PreProcessFrame and then meets a
 * guidance preprocessor and a fast-acquire preprocessor that is created once, and
 * ProcessFastAcquire reads that preprocessor's Result to raise a still. An annotation step that
 * wraps the orientation post-processor is queued ahead of the base post-processing, and button
 * actions are filtered by the enabled-controls and single-click flags before they reach the base
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;
using Accord.Video.DirectShow;
using Dental.Acquisition.Camera.CariVu.Properties;
using Microsoft.Win32;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Dental.Acquisition.Camera.CariVu
{
    public class CariVuVideoSource : BaseVideoSource
    {
        private readonly CariVuButtonInterop _buttonInterop = new CariVuButtonInterop();
        /// <summary>
        /// Created once by GetPreprocessors and then reused, so ProcessFastAcquire reads the Result
        /// of the same instance the pipeline ran; it stays null until GetPreprocessors has been
        /// called.
        /// </summary>
        private IFramePreProcessor _fastAcquireProcessor;

        public CariVuVideoSource(string deviceName, string deviceAddress, IDevicePreferences devicePreferences)
        {
            LicenseComponentName = devicePreferences.CariVuDeviceLicense;
            DeviceName = deviceName;
            DeviceAddress = deviceAddress;
            DevicePreferences = devicePreferences;
            SystemEvents.PowerModeChanged += PowerModeChanged;
        }

        public override string LicenseComponentName { get; }

        public override string DeviceName { get; }

        public override string DeviceAddress { get; }

        public override IDevicePreferences DevicePreferences { get; }

        public override VideoCapabilities Resolution
        {
            // No resolution is exposed, and assignments are ignored.
            get { return null; }
            set { }
        }

        /// <summary>
        /// A device name containing "CariVu" gets the CarivuDevice resource image; any other name
        /// gets DiagnoCamDevice.
        /// </summary>
        public override BitmapSource DisplayImage =>
            CreateDisplayImageFromResourceBitmap(DeviceName.Contains("CariVu") ? Resources.CarivuDevice : Resources.DiagnoCamDevice);

        public override string DisplayName => DeviceName;

        public override bool FirstPartyDevice => true;

        public override DeviceTypes DeviceType => DeviceTypes.Transillumination;

        private void PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // On Resume, Initialize runs again and Suspend calls TearDown; StatusChange is
            // ignored, and any other mode throws ArgumentOutOfRangeException.
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    Initialize();
                    break;
                case PowerModes.Suspend:
                    TearDown();
                    break;
                case PowerModes.StatusChange:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void PreProcessFrame(ref Bitmap srcFrame)
        {
            // Rotate180FlipX is the same as a vertical flip, so every frame is mirrored top to
            // bottom in place.
            srcFrame.RotateFlip(RotateFlipType.Rotate180FlipX);
        }

        public override void PreviewContinue()
        {
            // Both preview calls do nothing until capture is initialized, and then no status event
            // is raised either.
            if (!CaptureDeviceInitialized)
            {
                return;
            }

            // Passing false resumes the driver preview, and the black-mask flag stays off. The
            // driver's return code is not looked at, so the Play event is raised whatever it
            // returns.
            DiagnoIf.DIF_camPreviewPause(false, false);
            IsPreviewPaused = false;
            OnStatusEvent(this, new CameraStatusEventArgs(CameraPlayPauseStatus.Play));
        }

        public override void PreviewPause()
        {
            if (!CaptureDeviceInitialized)
            {
                return;
            }

            DiagnoIf.DIF_camPreviewPause(true, false);
            IsPreviewPaused = true;
            OnStatusEvent(this, new CameraStatusEventArgs(CameraPlayPauseStatus.Pause));
        }

        public override void Initialize()
        {
            // The paused flag is cleared even when the device is already initialized, so a
            // repeated call still marks the preview as running, but it raises no events.
            IsPreviewPaused = false;

            if (CaptureDeviceInitialized)
            {
                return;
            }

            // The handlers are attached before the button hardware is installed, so events raised
            // during and after installation reach them.
            _buttonInterop.PowerEvent += OnPowerEvent;
            _buttonInterop.Action += OnActionEvent;
            _buttonInterop.Error += OnError;

            _buttonInterop.InstallButtonAndHolster();

            // Opens capture at DeviceAddress with 24-bit-per-pixel RGB frames.
            base.Initialize(DeviceAddress, false, PixelFormat.Format24bppRgb);

            // Power On and Play are announced only on the first, initializing path, after capture
            // has started.
            OnPowerEvent(this, new CameraPowerEventArgs(CameraPowerStatus.On));
            OnStatusEvent(this, new CameraStatusEventArgs(CameraPlayPauseStatus.Play));
        }

        protected override IFramePreProcessor[] GetPreprocessors()
        {
            // A new guidance preprocessor is built on each call, but the fast-acquire instance is
            // kept; guidance comes first in the returned array.
            var list = new List<IFramePreProcessor>
            {
                new AcquisitionGuidancePreProcessor(),
                _fastAcquireProcessor ?? (_fastAcquireProcessor = new FastAcquirePreProcessor())
            };
            return list.ToArray();
        }

        protected override void ProcessFastAcquire(NewFrameEventArgs e)
        {
            // A non-null Result means the context asked for fast acquire and the auto-exposure
            // step produced a bitmap, so the frame is also raised as a still. The base
            // fast-acquire handling runs in both cases.
            if (_fastAcquireProcessor.Result != null)
            {
                base.OnNewStill(e);
            }
            base.ProcessFastAcquire(e);
        }

        protected override void AddFramePostProcessStep(NewFrameEventArgs postProcessArgs)
        {
            // The step is added before the base step runs, so the annotation step, with
            // orientation nested inside it, sits ahead of anything the base appends.
            postProcessArgs.PostProcessors.Add(new AnatomyAnnotationPostProcessor(new OrientationFramePreProcessor()));
            base.AddFramePostProcessStep(postProcessArgs);
        }

        public override void TearDown()
        {
        }

        /// <summary>
        /// Undoes Initialize: it detaches the three button handlers, uninstalls the button and
        /// holster, and then runs the base teardown. It does nothing if capture was never
        /// initialized.
        /// </summary>
        public void Terminate()
        {
            if (!CaptureDeviceInitialized)
            {
                return;
            }
            _buttonInterop.PowerEvent -= OnPowerEvent;
            _buttonInterop.Action -= OnActionEvent;
            _buttonInterop.Error -= OnError;
            _buttonInterop.UninstallButtonAndHolster();

            base.TearDown();
        }

        /// <summary>
        /// Drops the actions that the current flags forbid and rewrites one: with navigation off,
        /// Next and Prev are dropped, and with acquire controls off, Acquire and
        /// PreviewPauseContinue are dropped.
        /// </summary>
        protected override void OnActionEvent(object sender, ButtonActionEventArgs e)
        {
            if (!NavigationControlsEnabled)
            {
                if (e.Action == CameraAction.Next || e.Action == CameraAction.Prev)
                    return;
            }

            if (!AcquireControlsEnabled)
            {
                if (e.Action == CameraAction.Acquire || e.Action == CameraAction.PreviewPauseContinue)
                    return;
            }

            // In single-click mode a direct Acquire is ignored, and the pause/continue button
            // acquires instead.
            if (SingleClickAcquire && (e.Action == CameraAction.Acquire))
            {
                return;
            }

            // Example: single-click is on, the preview is running and pause/continue is pressed,
            // so the base receives Acquire. When the preview is paused, the same press is
            // forwarded unchanged.
            if (SingleClickAcquire && !IsPreviewPaused && e.Action == CameraAction.PreviewPauseContinue)
            {
                base.OnActionEvent(sender, new ButtonActionEventArgs(CameraAction.Acquire));
                return;
            }

            base.OnActionEvent(sender, e);
        }
    }
}
