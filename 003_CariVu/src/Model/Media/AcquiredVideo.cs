/*
 * Records a timed video frame by frame into a temporary uncompressed AVI, then reads it back for
 * display and copies it into a compressed AVI on save. StartRecording sets the frame budget and
 * opens a fresh file. AddFrame writes frames until that budget is reached or StopRecording is
 * called, then closes the writer and invokes the completion callback. The indexer and Save open a
 * reader on the file lazily. A tooth number change after Stage updates the cache entry and saves
 * again. The finalizer deletes the temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Accord.Video.VFW;
using CariVu.Services;
using CariVu.Utilities.VideoRecorder;
using Dental.Acquisition.Camera;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace CariVu.Model.Media
{
    public class AcquiredVideo : Video, ITimedVideoRecorder, IVideoAcquisition
    {
        private readonly CacheMedia _cacheMedia;
        private readonly ICacheProvider _cacheProvider;
        private readonly int _frameRate;
        private readonly IPreferencesService _preferencesService;
        private readonly string _uncompressedVideoDirectory;
        private Action _captureCompleted;
        /// <summary>
        /// Replaced on every StartRecording and set to null once a recording finishes.
        /// </summary>
        private IVideoRecorder _unCompressedVideoRecorder = new VideoRecorder();
        private AcquisitionContext _context;
        /// <summary>
        /// Frame budget, set by StartRecording as seconds times frame rate and replaced by the
        /// written count on an early stop.
        /// </summary>
        protected int FramesCount;
        private List<IFramePostProcessor> _postProcessors;
        private AVIReader _reader;
        /// <summary>
        /// Set by Stage; from then on a tooth number change also rebuilds the saved video.
        /// </summary>
        private bool _readyForStaging;
        private bool _stopRecording;
        private string _uncompressedVideoFilePath;

        public AcquiredVideo(string uncompressedVideoDirectory, int framerate, CacheMedia cacheMedia,
            ICacheProvider cacheProvider, IPreferencesService preferencesService)
        {
            _uncompressedVideoDirectory = uncompressedVideoDirectory;

            _frameRate = framerate;
            _cacheMedia = cacheMedia;
            _cacheProvider = cacheProvider;
            _preferencesService = preferencesService;
            AcquisitionDateTime = DateTime.Now;
            Type = SydaviaMediaType.Video;

            CurrentIndex = 0;
        }

        public int CurrentIndex { get; private set; }

        public void StopRecording()
        {
            _stopRecording = true;
        }

        public void AddFrame(BitmapSource frame, AcquisitionContext context, List<IFramePostProcessor> postProcessors)
        {
            // Once CurrentIndex passes MaxIndex, frames are ignored. After a 150-frame recording
            // completes, CurrentIndex is 150 and MaxIndex 149, so later frames are dropped.
            if (CurrentIndex > MaxIndex)
            {
                return;
            }

            // The first frame's context and post-processors are kept from then on; the arguments
            // of later calls are ignored.
            if (_context == null)
            {
                _context = context;
                ToothNumber = _context?.CurrentFdiToothNo ?? 0;
                CaptureDeviceName = _context?.DeviceName;
            }

            if (_postProcessors == null)
            {
                _postProcessors = postProcessors;
            }

            // Each frame is converted to a disposable bitmap for the writer and released as soon
            // as it is written.
            using (var bmp = frame.ToBitmapUsingPixelCopy())
            {
                _unCompressedVideoRecorder.AddFrame(bmp);
            }

            CurrentIndex++;

            // Recording continues until the budget is met or a stop was requested; for example, 5
            // seconds at 30 fps keeps writing until CurrentIndex reaches 150.
            if (!_stopRecording && CurrentIndex < FramesCount)
            {
                return;
            }

            if (_stopRecording)
            {
                // After an early stop, FramesCount becomes the number of frames written, e.g.
                // 40 frames written gives FramesCount 40 and MaxIndex 39.
                FramesCount = CurrentIndex;
            }

            // The writer is closed and dropped before the callback runs.
            _unCompressedVideoRecorder?.Close();
            _unCompressedVideoRecorder = null;
            _captureCompleted?.Invoke();
        }

        public override int MaxIndex => FramesCount - 1;

        public override int FrameRate => _frameRate;

        public override IVideoFrame this[int index]
        {
            get
            {
                OpenReader();

                // An index past the end falls back to the file's first frame instead of failing.
                if (index >= _reader.Length)
                {
                    index = _reader.Start;
                }

                _reader.Position = index;

                // Freezing makes the WPF bitmap immutable, so it can be used from threads other
                // than the one that read it.
                var temp = _reader.GetNextFrame().ToBitmapSourceUsingPixelCopy();
                temp.Freeze();

                return new VideoFrame(temp, _postProcessors, _context);
            }
        }

        public override ITimedVideoRecorder StartRecording(int durationSeconds, Action recordingFinished)
        {
            _stopRecording = false;
            // For example, 10 seconds at 15 fps gives a budget of 150 frames and a MaxIndex of
            // 149.
            FramesCount = durationSeconds*_frameRate;
            _captureCompleted = recordingFinished;
            // Any earlier writer and reader are closed and the reader is cleared, so the new
            // recording goes to a new file and is read from that file.
            _unCompressedVideoRecorder?.Close();
            _reader?.Close();
            _reader = null;
            CurrentIndex = 0;
            // The N format gives 32 hex digits with no hyphens, so each recording gets its own
            // file name.
            _uncompressedVideoFilePath = Path.Combine(_uncompressedVideoDirectory, $"{Guid.NewGuid():N}.avi");
            _unCompressedVideoRecorder = new VideoRecorder();
            _unCompressedVideoRecorder.Open(_uncompressedVideoFilePath, _frameRate);
            return this;
        }

        public void Stage()
        {
            _readyForStaging = true;
            _cacheProvider.Insert(_cacheMedia);
        }

        public void Save(string basePath, string imageId)
        {
            // Writes a compressed copy named after the image id at the quality set in preferences.
            // The writer is closed even if reading or processing throws.
            var newVideoRecorder = new VideoRecorder();

            try
            {
                LocalPath = Path.Combine(basePath, $"{imageId}.avi");
                newVideoRecorder.Open(LocalPath, _frameRate, _preferencesService.ModulePreferences.VideoCompressionQuality);
                OpenReader();
                // Rewinds, because the indexer may have left the shared reader at any position.
                _reader.Position = _reader.Start;

                // Copies every frame from the first frame to the end, running
                // post-processors on each before compression.
                while (_reader.Position - _reader.Start < _reader.Length)
                {
                    using (var bmp = _reader.GetNextFrame())
                    {
                        var processedFrame = ProcessedFrame(bmp.ToBitmapSourceUsingPixelCopy());

                        using (var t = processedFrame.ToBitmapUsingPixelCopy())
                        {
                            newVideoRecorder.AddFrame(t);
                        }
                    }
                }
            }
            finally
            {
                newVideoRecorder.Close();
            }
        }

        /// <summary>
        /// The preview is the first frame with post-processors applied; reading it opens the reader
        /// on the recording file.
        /// </summary>
        public override ImageSource PreviewImageSource => this[0].ProcessedFrame;

        public override BitmapSource FullImageSource => null;

        public override string CaptureDeviceName {
            get { return _context?.DeviceName; }

            set { _context.DeviceName = value; }
        }

        public override bool Exists => File.Exists(LocalPath);

        public override int ToothNumber
        {
            get { return _context?.CurrentFdiToothNo ?? 0; }

            // Updates the context and the cache record. Once staged, it also updates the cache
            // provider and saves the video again to the cache storage directory under the media
            // id, which rebuilds the compressed file.
            set
            {
                _context.CurrentFdiToothNo = value;
                _cacheMedia.ToothNumber = value;
                if (_readyForStaging)
                {
                    _cacheProvider.UpdateToothNumber(_cacheMedia.PatientId, _cacheMedia.LocalPath, value);

                    Save(_cacheMedia.StorageDirectory, _cacheMedia.MediaId);                    
                }
            }
        }

        /// <summary>
        /// Releases the reader and writer and deletes the temporary uncompressed file; the
        /// compressed copy written by Save is kept.
        /// </summary>
        ~AcquiredVideo()
        {
            _reader?.Close();
            _unCompressedVideoRecorder?.Close();
            if (File.Exists(_uncompressedVideoFilePath))
            {
                File.Delete(_uncompressedVideoFilePath);
            }
        }

        private void OpenReader()
        {
            // Opened once and reused until StartRecording closes it and clears the field.
            if (_reader == null)
            {
                _reader = new AVIReader();
                _reader.Open(_uncompressedVideoFilePath);
                _reader.Position = _reader.Start;
            }
        }

        /// <summary>
        /// Post-processors run in list order on a clone, so the frame passed in is never handed to
        /// them. Each processor may replace the bitmap through ref, and the final result is frozen.
        /// </summary>
        private BitmapSource ProcessedFrame(BitmapSource originalFrame)
        {
            if (originalFrame == null)
            {
                return null;
            }

            var result = originalFrame.Clone();

            if (_postProcessors != null)
            {
                foreach (var postProcessor in _postProcessors)
                {
                    postProcessor.Process(ref result, _context);
                }
            }
            result.Freeze();

            return result;
        }
    }
}
