/*
 * Connects acquisition code to the cache provider. Stills are wrapped and inserted into the cache
 * at once, and videos are set up against a raw-frame folder. The remaining calls forward to the
 * cache provider, keyed by patient id and the media's local path. Commit progress and error events
 * from the cache provider are re-raised from this service, with the service as sender.
 */
using CariVu.Model;
using CariVu.Model.Media;
using Dental.Acquisition.Camera;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace CariVu.Services
{
    internal class BangLibMediaStorageService : IMediaStorageService
    {
        private readonly ICacheProvider _cacheProvider;
        private readonly IImageEncoderService _imageEncoder;
        private readonly IStoragePathProvider _pathProvider;
        private readonly IPreferencesService _preferencesService;
        /// <summary>
        /// Static, so the RawVideos cleanup happens on the first video pre-stage in the process,
        /// not once per instance.
        /// </summary>
        private static bool _cleanUncompressedVideoDirectory = true;

        public BangLibMediaStorageService(ICacheProvider cacheProvider, IStoragePathProvider pathProvider, IImageEncoderService imageEncoderService,
                                          IPreferencesService preferencesService)
        {
            _pathProvider = pathProvider;
            _imageEncoder = imageEncoderService;
            _preferencesService = preferencesService;
            _cacheProvider = cacheProvider;
            // Subscribed here so that commit events raised during CommitAll reach subscribers of
            // this service.
            _cacheProvider.MediaCommitting += CacheProviderOnMediaCommitting;
            _cacheProvider.CommitError += CacheProviderOnCommitError;
        }

        #region Event Handling Regions

        public event EventHandler<CacheCommitEventArgs> MediaCommitting;
        public event EventHandler<CacheCommitEventArgs> CommitError;

        #endregion Event Handling Regions

        public IStillImage StageStillImage(string patientId, BitmapSource originalImage, AcquisitionContext context, List<IFramePostProcessor> postProcessors,
                                           SydaviaMediaType type, AcquisitionLocation location)
        {
            var stagingLocation = _pathProvider.GetStagingDirectory();
            // Each still gets its own cache entry in the staging directory, linked both ways: the
            // entry holds the image, and the image holds the entry and the provider.
            var item = new CacheMedia(patientId, stagingLocation);
            var stillImage = new AcquiredStillImage(originalImage, context, postProcessors, _imageEncoder, type, location, item, _cacheProvider);
            item.Media = stillImage;
            // The still is in the cache as soon as it is staged, before any commit runs.
            _cacheProvider.Insert(item);
            return stillImage;
        }

        public IVideoAcquisition PreStageVideo(string patientId, int framerate, SydaviaMediaType type, AcquisitionLocation location)
        {
            var destinationDirectory = _pathProvider.GetStagingDirectory();
            var sourceDirectory = GetUncompressedVideoDirectory();
            var item = new CacheMedia(patientId, destinationDirectory);
            // Unlike a still, the video entry is not inserted here; the AcquiredVideo receives the
            // provider and its cache entry instead.
            var acquisition = new AcquiredVideo(sourceDirectory, framerate, item, _cacheProvider, _preferencesService) { AcquisitionLocation = location };
            item.Media = acquisition;
            return acquisition;
        }

        public void RemoveMedia(string patientId, IMedia media)
        {
            _cacheProvider.Remove(patientId, media.LocalPath);
        }

        public void RestoreMedia(string patientId, IMedia media)
        {
            _cacheProvider.Restore(patientId, media.LocalPath);
        }

        public void RecoverFailedMedia()
        {
            _cacheProvider.RecoverCache();
        }

        public void CommitStagedMedia()
        {
            _cacheProvider.CommitAll();
        }

        public bool HasCachedMedia(string patientId)
        {
            return _cacheProvider.HasMediaToCommit(patientId);
        }

        public void UpdateToothNumber(string patientId, IMedia media)
        {
            _cacheProvider.UpdateToothNumber(patientId, media.LocalPath, media.ToothNumber);
        }

        private void CacheProviderOnCommitError(object sender, CacheCommitEventArgs e)
        {
            CommitError?.Invoke(this, e);
        }

        private void CacheProviderOnMediaCommitting(object sender, CacheCommitEventArgs e)
        {
            MediaCommitting?.Invoke(this, e);
        }

        private string GetUncompressedVideoDirectory()
        {
            // Returns RawVideos under the staging directory. The first call in the process empties
            // it of files and subfolders, ignoring any that cannot be deleted. Every call then
            // ensures the directory exists, and Create does not fail when it is already there.
            var videosDirectory = new DirectoryInfo(Path.Combine(_pathProvider.GetStagingDirectory(), "RawVideos"));
            if (_cleanUncompressedVideoDirectory)
            {
                _cleanUncompressedVideoDirectory = false;
                if (videosDirectory.Exists)
                {
                    foreach (var file in videosDirectory.GetFiles())
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch { }
                    }

                    foreach (var folder in videosDirectory.GetDirectories())
                    {
                        try
                        {
                            folder.Delete(true);
                        }
                        catch { }
                    }
                }
            }
            videosDirectory.Create();
            return videosDirectory.FullName;
        }
    }
}
