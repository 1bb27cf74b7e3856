/*
 * Manages camera video sources: an observable collection with one active source, preview pause and
 * resume, playback, mirroring, and configuration display. Frames, stills, status, power changes
 * and license enforcement reach callers through events, each with its own args type. FastAcquire
 * and ActiveVideoSource are the only settable properties.
 */
using CariVu.Model;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight;
using Dental.Acquisition;
using System;
using System.Collections.ObjectModel;

namespace CariVu.Services
{
    public interface IVideoSourceService
    {
        CameraPowerStatus CameraPowerStatus { get; }

        bool IsPreviewPaused{ get; }

        ObservableCollection<IVideoSource> VideoSources { get; }

        IVideoSource ActiveVideoSource { get; set; }

        bool FastAcquire { get; set; }

        event EventHandler<DeviceLicenseEnforcementEventArgs> EnforceLicense;

        event EventHandler<NewFrameEventArgs> NewFrame;

        event EventHandler<NewFrameEventArgs> NewStill;
        
        event EventHandler<CameraStatusEventArgs> StatusEvent;

        event EventHandler<CameraPowerEventArgs> PowerEvent;

        void Initialize();

        void TearDown();

        void DisplayConfiguration();

        void PreviewContinue();

        void PreviewPause();

        void Play();

        void Pause();

        /// <summary>
        /// Takes a flag that switches the ignoring of button clicks on or off.
        /// </summary>
        void DiscardButtonClicks(bool ignore);

        /// <summary>
        /// The two flags are separate, so either axis can be mirrored on its own.
        /// </summary>
        void MirrorVideo(bool flipX, bool flipY);

        bool SupportsFeature(ApplicationFeature feature);
    }
}
