/*
 * Builds still images at design time without touching real patient storage. The constructor
 * subscribes to the tooth selection service, so the most recently announced tooth number is stored
 * and stamped onto each image that StageStillImage creates. Staging writes into the design temp
 * directory under freshly generated patient and media ids. Every other storage operation is a
 * no-op, returns null, or reports that no media is cached.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;
using CariVu.ViewModel;

namespace CariVu.Design
{
    public class DesignMediaStorageService : IMediaStorageService
    {
        private readonly IToothSelectionService _toothSelectionService;
        /// <summary>
        /// Holds the last tooth number from ActiveToothUpdated. It is 0 until the first event
        /// arrives.
        /// </summary>
        private int _toothNo;

        public DesignMediaStorageService ( IToothSelectionService toothSelectionService )
        {
            _toothSelectionService = toothSelectionService;
            // The subscription is never removed, so this service stays reachable for as long as
            // the tooth selection service lives.
            _toothSelectionService.ActiveToothUpdated += ToothSelectionServiceOnActiveToothUpdated;
        }

        public IStillImage StageStillImage ( string patientId, BitmapSource originalImage, AcquisitionContext context, List<IFramePostProcessor> postProcessors, SydaviaMediaType type, AcquisitionLocation location )
        {
            // The patientId, type, location and postProcessors arguments are not used. The image
            // is always built as a CariVu intra-oral image with an empty post-processor list.
            DesignStoragePathProvider pathProvider = new DesignStoragePathProvider();
            CacheMedia cacheMedia = new CacheMedia
            {
                PatientId = Guid.NewGuid().ToString(),
                MediaId = Guid.NewGuid().ToString()
            };

            // Both the storage directory and the local path point at the design staging directory.
            // DesignStoragePathProvider creates that directory when it is constructed.
            cacheMedia.StorageDirectory = cacheMedia.LocalPath = pathProvider.GetStagingDirectory();
            var image = new AcquiredStillImage ( originalImage, context, new List<IFramePostProcessor>(), new PngEncoderService ( null ), SydaviaMediaType.CariVu, AcquisitionLocation.IntraOral, cacheMedia, new DesignCacheProvider() );
            // Stamps the tooth from the latest selection event. For example, after an event for
            // tooth 36, every staged image carries 36 until the next event.
            image.ToothNumber = _toothNo;

            return image;
        }

        public IVideoAcquisition PreStageVideo ( string patientId, int frameRate, SydaviaMediaType type, AcquisitionLocation location )
        {
            // Video is not supported at design time, so callers must handle a null acquisition.
            return null;
        }

        public void RemoveMedia ( string patientId, IMedia media )
        {

        }

        public void RestoreMedia ( string patientId, IMedia media )
        {

        }

        public void RecoverFailedMedia ()
        {

        }

        public void CommitStagedMedia ()
        {

        }

        public void UpdateToothNumber ( string patientId, IMedia media )
        {

        }

        public bool HasCachedMedia ( string patientId )
        {
            // Always reports an empty cache, so recovery or commit prompts are never triggered.
            return false;
        }

        public event EventHandler<CacheCommitEventArgs> MediaCommitting;
        public event EventHandler<CacheCommitEventArgs> CommitError;

        private void ToothSelectionServiceOnActiveToothUpdated ( object sender, ToothChangeArgs args )
        {
            _toothNo = args.ToothNumber;
        }

        public IVideoAcquisition PreStageVideo ( string patientId, int framerate )
        {
            // This overload also returns null.
            return null;
        }

        public event EventHandler<CacheCommitEventArgs> FailoverFilesystemError;
    }
}
