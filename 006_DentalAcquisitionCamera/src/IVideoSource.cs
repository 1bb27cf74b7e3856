/*
 * Contract for one capture device. It carries display, capability and resolution settings and
 * raises events for preview frames, stills, button actions, power, errors and status. Preview can
 * be paused and continued, and a snapshot can be triggered. Initialize and TearDown bracket its
 * life, and VideoSourceAuthority calls TearDown when the device disappears.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Accord.Video.DirectShow;

namespace Dental.Acquisition.Camera
{
    public interface IVideoSource
    {
        bool IsPreviewPaused { get; }
        string LicenseComponentName { get; }
        string DeviceName { get; }

        string DeviceAddress { get; }
        DeviceTypes DeviceType { get; }

        BitmapSource DisplayImage { get; }

        string DisplayName { get; }

        bool AcquireControlsEnabled { get; set; }
        bool NavigationControlsEnabled { get; set; }
        bool SingleClickAcquire { get; set; }
        bool SnapshotCamera { get; }
        /// <summary>
        /// VideoSourceAuthority lists sources with this set ahead of those without it.
        /// </summary>
        bool FirstPartyDevice { get; }
        DeviceCaptureMode CaptureMode { get; set; }

        List<VideoCapabilities> Capabilities { get; }

        VideoCapabilities Resolution { get; set; }

        /// <summary>
        /// Callback the source can invoke to fetch the current acquisition context.
        /// </summary>
        Func<AcquisitionContext> CurrentContextCallback { get; set; }

        int FrameRate { get; }

        event EventHandler<NewFrameEventArgs> NewFrame;
        event EventHandler<NewFrameEventArgs> NewStill;

        event EventHandler<ButtonActionEventArgs> ActionEvent;

        event EventHandler<CameraPowerEventArgs> PowerEvent;

        event EventHandler<CameraErrorEventArgs> ErrorEvent;

        event EventHandler<CameraStatusEventArgs> StatusEvent;

        void PreviewContinue();
        void PreviewPause();

        void Initialize();
        void TearDown();
        void DisplayConfiguration();
        void TriggerSnapshot();
    }
}
