/*
 * Stages acquired media for a patient. Stills are staged from a BitmapSource with a list of frame
 * post-processors, while video is pre-staged from a frame rate. Staged media can be removed,
 * restored or given a new tooth number per patient. CommitStagedMedia and RecoverFailedMedia take
 * no patient id, and both events share CacheCommitEventArgs.
 */
using CariVu.Model.Media;
using Dental.Acquisition;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace CariVu.Services
{
    public interface IMediaStorageService
    {
        IStillImage StageStillImage(string patientId, BitmapSource originalImage, AcquisitionContext context, List<IFramePostProcessor> postProcessors, SydaviaMediaType type, AcquisitionLocation location);

        /// <summary>
        /// Returns an IVideoAcquisition object rather than a finished IMedia item.
        /// </summary>
        IVideoAcquisition PreStageVideo(string patientId, int frameRate, SydaviaMediaType type, AcquisitionLocation location);

        void RemoveMedia(string patientId, IMedia media);

        void RestoreMedia(string patientId, IMedia media);

        void RecoverFailedMedia();

        void CommitStagedMedia();

        void UpdateToothNumber(string patientId, IMedia media);

        bool HasCachedMedia(string patientId);

        event EventHandler<Model.Media.CacheCommitEventArgs> MediaCommitting;

        event EventHandler<Model.Media.CacheCommitEventArgs> CommitError;
    }
}
