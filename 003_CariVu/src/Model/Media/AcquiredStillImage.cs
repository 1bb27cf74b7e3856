/*
 * Still image from a capture device, kept as the unprocessed bitmap plus an acquisition context
 * and a list of frame post-processors. Every read of FullImageSource, and so of
 * PreviewImageSource, runs the processors again on a copy of the original. Save encodes that
 * result to "<imageId>.png" and records the path. Changing ToothNumber writes the new number into
 * the context, the cache media record and the cache provider, then saves again into the cache
 * storage directory under the media id.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using CariVu.Services;
using Dental.Acquisition.Camera;

namespace CariVu.Model.Media
{
    public class AcquiredStillImage : StillImage, IMediaAcquisition
    {
        private readonly CacheMedia _cacheMedia;
        private readonly ICacheProvider _cacheProvider;
        private readonly IImageEncoderService _imageEncoder;
        private readonly AcquisitionContext _context;
        private readonly List<IFramePostProcessor> _postProcessors;

        private readonly BitmapSource _originalImage;
        private bool _isMirrored;

        private bool _supportsClearVu;
        private bool _supportsFlippedView = true;
        private bool _supportsHorizontalFlip = true;
        private bool _supportsMirror = true;

        private double _rotationAngle;

        /// <summary>
        /// Leaves every dependency and the original image null, so FullImageSource returns null.
        /// </summary>
        protected AcquiredStillImage()
        {
        }

        public AcquiredStillImage(BitmapSource originalImage, AcquisitionContext context,
            List<IFramePostProcessor> postProcessors, IImageEncoderService imageEncoder,
            SydaviaMediaType type, AcquisitionLocation location,
            CacheMedia cacheMedia, ICacheProvider cacheProvider)
        {
            _cacheMedia = cacheMedia;
            _cacheProvider = cacheProvider;

            _originalImage = originalImage;
            // Stores the clone returned by the context rather than the caller's instance; a null
            // context leaves _context null.
            _context = (AcquisitionContext)context?.Clone();
            _postProcessors = postProcessors;
            _imageEncoder = imageEncoder;
            AcquisitionDateTime = System.DateTime.Now;
            Type = type;
            AcquisitionLocation = location;
        }

        public void Save(string basePath, string imageId)
        {
            var localPath = Path.Combine(basePath, $"{imageId}.png");

            // LocalPath is assigned only after the encoder returns, so a save that throws leaves
            // the previous path in place.
            _imageEncoder.Save(FullImageSource, localPath);
            LocalPath = localPath;
        }

        public override System.Windows.Media.ImageSource PreviewImageSource => FullImageSource;

        public override int ToothNumber
        {
            get => _context.CurrentFdiToothNo;
            set
            {
                // The context is updated first so the post-processors run by the final Save
                // receive the new number. The cache record and provider follow, keyed by the
                // cache's patient id and local path.
                _context.CurrentFdiToothNo = value;

                _cacheMedia.ToothNumber = value;

                _cacheProvider.UpdateToothNumber(_cacheMedia.PatientId, _cacheMedia.LocalPath, value);

                Save(_cacheMedia.StorageDirectory, _cacheMedia.MediaId);
            }
        }

        public override BitmapSource FullImageSource
        {
            get
            {
                if (_originalImage == null)
                {
                    return null;
                }

                // Each call starts again from a copy of the original, so processing never stacks
                // across reads. The processors run in list order, and each may replace the bitmap
                // through ref.
                var processed = _originalImage.Clone();
                if (_postProcessors != null)
                {
                    foreach (var frameProcessor in _postProcessors)
                    {
                        frameProcessor.Process(ref processed, _context);
                    }
                }

                processed.Freeze();
                return processed;
            }
        }

        public override string CaptureDeviceName
        {
            get => _context?.DeviceName;
            set => _context.DeviceName = value;
        }

        public override bool Exists => File.Exists(LocalPath);

        public override ImageProperties Properties { set; get; }

        public override bool IsMirrored
        {
            get => _isMirrored;
            set => Set(ref _isMirrored, value);
        }

        public override bool SupportsHorizontalFlip
        {
            get => _supportsHorizontalFlip;
            set => Set(ref _supportsHorizontalFlip, value);
        }

        public override bool SupportsFlippedView
        {
            get => _supportsFlippedView;
            set => Set(ref _supportsFlippedView, value);
        }

        public override bool SupportsClearVu
        {
            get => _supportsClearVu;
            set => Set(ref _supportsClearVu, value);
        }

        public override bool SupportsMirror
        {
            get => _supportsMirror;
            set => Set(ref _supportsMirror, value);
        }

        public override double RotationAngle
        {
            get => _rotationAngle;
            set => Set(ref _rotationAngle, value);
        }
    }
}
