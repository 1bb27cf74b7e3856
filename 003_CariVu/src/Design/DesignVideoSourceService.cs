/*
 * Design-time video source service that wraps a set of sources and manages a single active one.
 * The ActiveVideoSource setter carries the main logic: it detaches and tears down the old source
 * and subscribes to the new one. It then raises EnforceLicense with a callback that initializes
 * the active source, so a subscriber decides whether the source starts through that path. Preview
 * and play commands are passed straight to the active source. The source's frame and still events
 * are re-raised to this service's subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Accord.Video.DirectShow;
using CariVu.Services;
using Dental.Acquisition.Camera;

namespace CariVu.Design
{
    public class DesignVideoSourceService : IVideoSourceService
    {
        private IVideoSource _activeVideoSource;
        private readonly ObservableCollection<IVideoSource> _sources = new ObservableCollection<IVideoSource> ();

        public DesignVideoSourceService ( IEnumerable<IVideoSource> videoSources )
        {
            // These get-only properties are set once here. IsPreviewPaused stays true and power
            // stays on for the life of the service.
            IsPreviewPaused = true;
            CameraPowerStatus = CameraPowerStatus.On;

            foreach ( var videoSource in videoSources )
            {
                _sources.Add ( videoSource );
            }

            // With no sources this assigns null to null, which returns early in the setter without
            // any work.
            ActiveVideoSource = _sources.FirstOrDefault ();
        }

        public event EventHandler<DeviceLicenseEnforcementEventArgs> EnforceLicense;
        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<NewFrameEventArgs> NewStill;
        public event EventHandler<CameraStatusEventArgs> StatusEvent;
        public event EventHandler<CameraPowerEventArgs> PowerEvent;
        public CameraPowerStatus CameraPowerStatus { get; }
        public void Initialize ()
        {
            // When a source is already active, assigning it again takes the setter's same-value
            // path and raises EnforceLicense. The direct Initialize call below then runs as well,
            // so a source can be initialized twice. DesignVideoSource ignores the second call
            // through its _inited flag.
            ActiveVideoSource = ActiveVideoSource ?? _sources.FirstOrDefault ();
            ActiveVideoSource?.Initialize ();
        }

        public void TearDown ()
        {
            // These commands need an active source; with none they throw NullReferenceException.
            ActiveVideoSource.TearDown ();
        }

        public void DisplayConfiguration ()
        {
            ActiveVideoSource.DisplayConfiguration ();
        }

        public void PreviewContinue ()
        {
            ActiveVideoSource.PreviewContinue ();
        }

        public void PreviewPause ()
        {
            ActiveVideoSource.PreviewPause ();
        }

        public void Play ()
        {
            // Play and Pause behave exactly like PreviewContinue and PreviewPause.
            ActiveVideoSource.PreviewContinue ();
        }

        public void Pause ()
        {
            ActiveVideoSource.PreviewPause ();
        }

        public void DiscardButtonClicks ( bool ignore )
        {

        }

        public void MirrorVideo ( bool flipX, bool flipY )
        {

        }

        /// <summary>
        /// Exposed only through the interface, so the collection is reached by casting to
        /// IVideoSourceService.
        /// </summary>
        ObservableCollection<IVideoSource> IVideoSourceService.VideoSources => _sources;

        public IVideoSource ActiveVideoSource
        {
            get { return _activeVideoSource; }
            set
            {
                // If we're setting null to null, just exit.
                if ( _activeVideoSource == null && value == null )
                {
                    return;
                }

                // If we're setting ourselves to ourselves, just re-initialize. (As with screen saver password unlock.)
                if ( _activeVideoSource == value )
                {
                    // _activeVideoSource is non-null here, because the null-to-null case returned
                    // above. The lambda reads the field when it runs, so it initializes whatever
                    // source is active at that moment.
                    EnforceLicense?.Invoke ( this, new DeviceLicenseEnforcementEventArgs ( _activeVideoSource.LicenseComponentName, () => _activeVideoSource.Initialize () ) );
                    return;
                }

                // Unsetup the old one.
                if ( _activeVideoSource != null )
                {
                    _activeVideoSource.NewFrame -= ActiveVideoSourceOnNewFrame;
                    _activeVideoSource.NewStill -= OnVideoSourceNewStill;
                    // Unsubscribing before TearDown stops late frames from the old source reaching
                    // this service's subscribers.
                    _activeVideoSource.TearDown ();
                    _activeVideoSource = null;
                }

                if ( value == null )
                {
                    return;
                }

                _activeVideoSource = value;
                _activeVideoSource.NewFrame += ActiveVideoSourceOnNewFrame;
                _activeVideoSource.NewStill += OnVideoSourceNewStill;

                // Check the license to see if this video source is allowed to preview.
                EnforceLicense?.Invoke ( this, new DeviceLicenseEnforcementEventArgs ( _activeVideoSource.LicenseComponentName, () => _activeVideoSource.Initialize () ) );
            }
        }

        public bool IsPreviewPaused { get; }
        public bool SupportsFeature ( ApplicationFeature feature )
        {
            return true;
        }

        public bool FastAcquire { get; set; }

        private void ActiveVideoSourceOnNewFrame ( object sender, NewFrameEventArgs e )
        {
            // Forwarded with the source as sender, unlike NewStill below.
            NewFrame?.Invoke ( sender, e );
        }

        private void OnVideoSourceNewStill ( object sender, NewFrameEventArgs e )
        {
            // Forwarded with this service as sender, so handlers cannot tell which source produced
            // the still.
            NewStill?.Invoke ( this, e );
        }
    }
}
