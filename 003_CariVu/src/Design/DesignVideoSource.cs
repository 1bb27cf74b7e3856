/*
 * Simulates a camera by replaying a test video at design time. Initialize reads every frame of
 * TestData/cari.avi next to the executing assembly into memory, announces power on and play, and
 * starts a timer. Each timer tick clones the next frame, converts and freezes it, and runs the
 * fast-acquire preprocessor. It raises NewStill when the preprocessor produces a result and raises
 * NewFrame on every tick. PreviewPause and PreviewContinue only toggle the timer, and TearDown
 * stops it and detaches the tick handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;
using Accord.Video.DirectShow;
using Accord.Video.VFW;
using CariVu.Algorithm.Utility;
using Dental.Acquisition.Camera;
using Dental.Acquisition.Camera.CariVu;
using Timer = System.Timers.Timer;

namespace CariVu.Design
{
    internal class DesignVideoSource : IVideoSource
    {
        /// <summary>
        /// 40 ms per tick gives 25 frames per second, matching FrameRate below.
        /// </summary>
        private readonly Timer _frameTimer = new Timer ( 40 );
        private readonly List<Bitmap> _images = new List<Bitmap> ();
        private readonly AVIReader _reader = new AVIReader ();
        /// <summary>
        /// Index of the next frame to play. It wraps to 0 after the last frame.
        /// </summary>
        private int _ind;
        /// <summary>
        /// Set only after a successful load, so a missing video lets a later Initialize try again.
        /// </summary>
        private bool _inited;

        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<NewFrameEventArgs> NewStill;
        public event EventHandler<ButtonActionEventArgs> ActionEvent;
        public event EventHandler<CameraPowerEventArgs> PowerEvent;
        public event EventHandler<CameraErrorEventArgs> ErrorEvent;
        public event EventHandler<CameraStatusEventArgs> StatusEvent;

        public void PreviewContinue ()
        {
            _frameTimer.Enabled = true;
        }

        public void PreviewPause ()
        {
            _frameTimer.Enabled = false;
        }

        /// <summary>
        /// Always false, even while the timer is disabled.
        /// </summary>
        public bool IsPreviewPaused => false;

        public string LicenseComponentName => "Design";

        public string DeviceAddress { get; } = string.Empty;

        public string DeviceName => "Design";

        public void Initialize ()
        {
            if ( _inited ) return;

            string[] files = Directory.GetFiles ( Path.Combine ( Path.GetDirectoryName ( Assembly.GetExecutingAssembly ().Location ), "TestData" ), "cari.avi" );

            // Without the video file the source stays silent: it raises no power or status events
            // and never starts the timer.
            if ( files.Length == 0 ) return;

            _reader.Open ( files[0] );

            // Reads until the reader's position, taken relative to its start, reaches the stream
            // length, so every frame is held in memory for the life of this object.
            while ( _reader.Position - _reader.Start < _reader.Length )
            {
                Bitmap image = _reader.GetNextFrame ();
                _images.Add ( image );
            }

            // The reader can be closed here because playback uses only the cached bitmaps.
            _reader.Close ();
            PowerEvent?.Invoke ( this, new CameraPowerEventArgs ( CameraPowerStatus.On ) );
            StatusEvent?.Invoke ( this, new CameraStatusEventArgs ( CameraPlayPauseStatus.Play ) );

            // Start also enables the timer, so the tick handler is attached before the first tick,
            // which comes 40 ms later.
            _frameTimer.Enabled = true;
            _frameTimer.Elapsed += FrameTimerElapsed;
            _frameTimer.Start ();
            _inited = true;
        }

        public void TearDown ()
        {
            // _inited is left set, so a later Initialize returns at once without reloading or
            // resubscribing.
            _reader.Close ();

            _frameTimer.Stop ();
            _frameTimer.Enabled = false;
            _frameTimer.Elapsed -= FrameTimerElapsed;
        }

        public void DisplayConfiguration ()
        {
            MessageBox.Show ( "Design CariVu Device Settings Here" );
        }

        public BitmapSource DisplayImage => null;
        public List<VideoCapabilities> Capabilities { get; } = new List<VideoCapabilities>();

        public string DisplayName => "Design Camera";
        public bool AcquireControlsEnabled { get; set; }
        public bool NavigationControlsEnabled { get; set; }
        public bool SingleClickAcquire { get; set; }
        public bool SnapshotCamera => false;
        public bool FirstPartyDevice => false;
        public DeviceCaptureMode CaptureMode { get; set; }
        public VideoCapabilities Resolution { get; set; }
        public Func<AcquisitionContext> CurrentContextCallback { get; set; }
        public int FrameRate => 25;

        public void TriggerSnapshot ()
        {

        }

        public DeviceTypes DeviceType => DeviceTypes.Transillumination;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this runs off the UI
        /// thread and overlapping ticks are possible.
        /// </summary>
        private void FrameTimerElapsed ( object sender, ElapsedEventArgs e )
        {
            if ( _images.Count == 0 ) return;

            // Wraps playback. For 3 frames, _ind goes 0, 1, 2; on the next tick 3 is greater than
            // 2, so it resets to 0.
            if ( _ind > _images.Count - 1 )
            {
                _ind = 0;
            }

            // Works on a clone so the preprocessor, which may replace the bitmap through ref,
            // never alters the cached frame.
            Bitmap bitmap = (Bitmap) _images[_ind].Clone();

            _ind++;

            // The source is taken before preprocessing, so both events carry the unprocessed
            // pixels. The preprocessor only adds its result to the arguments.
            BitmapSource tsource = bitmap.ToBitmapSourceUsingPixelCopy ();
            if ( tsource == null ) return;
            // Freezing lets UI-thread subscribers use an image created on this timer thread.
            tsource.Freeze ();
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            AcquisitionContext acquisitionContext = new AcquisitionContext { FastAcquire = true, DeviceName = "Design" };
            FastAcquirePreProcessor preProcessor = new FastAcquirePreProcessor ();
            preProcessor.Process ( ref bitmap, acquisitionContext );
            // The result is added under the preprocessor's name even when it is null.
            arguments.Add ( preProcessor.Name, preProcessor.Result );
            if ( preProcessor.Result != null )
            {
                // A non-null preprocessor result marks the frame as a still. The same event data
                // is then also sent as an ordinary frame.
                NewStill?.Invoke ( this, new NewFrameEventArgs ( tsource, arguments, acquisitionContext ) );
            }
            NewFrame?.Invoke ( this, new NewFrameEventArgs ( tsource, arguments, acquisitionContext ) );
        }
    }
}
