/*
 * Commits staged capture media for one patient into the BangLib patient record. When the library
 * cannot import video directly, it moves video files to a folder on disk instead. PersistItems
 * opens the patient and walks the cached items in order, raising MediaCommitting with a running
 * percentage for each one. It then dispatches each item by media type through CommitStagedItem to
 * the image, video or failover routine. Those routines signal failure by throwing
 * MediaCommitFailedException or UnsupportedDataOperationException, and PersistItems uses the
 * exception type to decide whether an item is marked for deletion or left in the cache.
 */
using CariVu.BangLib;
using CariVu.BangLib.Model;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CariVu.Services
{
    internal class BangLibCacheProvider : BaseCacheProvider
    {
        private readonly IBangLibProvider _bangLibProvider;
        private readonly IPatientProvider _patientProvider;
        private readonly Logging.IApplicationLogger _logger;
        private readonly IPracticeProvider _practiceProvider;
        private readonly string _failoverPath;

        public BangLibCacheProvider(IBangLibProvider bangLibProvider, IPatientProvider patientProvider, IStoragePathProvider pathProvider,
                                    Logging.IApplicationLogger logger, ICacheRecoveryService cacheRecovery, IPracticeProvider practiceProvider)
            : base(pathProvider, cacheRecovery)
        {
            _bangLibProvider = bangLibProvider;
            _patientProvider = patientProvider;
            _logger = logger;
            _practiceProvider = practiceProvider;
            // The failover pattern is built once here, so every failover move made by this
            // instance uses the practice name and video folder preference in effect at
            // construction.
            _failoverPath = BuildFailOverPath();
        }

        private IBangLib BangLib => _bangLibProvider.BangLib;

        /// <summary>
        /// Starts from the video import folder, or from the desktop storage path when that
        /// preference is null. The whole pattern is lowercased first, so the placeholders in the
        /// preference match in any letter case. [dexcapture] then becomes DEXCapture, and
        /// [practicename] becomes the practice name with each invalid file name character replaced
        /// by an underscore, e.g. A/B:C becomes A_B_C. [patientid] is left for
        /// CommitVideoToFailoverLocation.
        /// </summary>
        private string BuildFailOverPath()
        {
            var videoRoot = _bangLibProvider.BangLibPreferences.VideoImportFolder ?? PathProvider.GetDesktopStoragePath();
            var practiceName = _practiceProvider.GetPracticeName();
            var sanitizedPracticeName = Path.GetInvalidFileNameChars().Aggregate(practiceName, (current, invalidChar) => current.Replace(invalidChar, '_'));
            return videoRoot.ToLower().Replace("[dexcapture]", "DEXCapture").Replace("[practicename]", sanitizedPracticeName);
        }

        #region Event Handling Regions

        public override event EventHandler<CacheCommitEventArgs> MediaCommitting;
        public override event EventHandler<CacheCommitEventArgs> CommitError;

        #endregion Event Handling Regions

        protected override void PersistItems(IEnumerable<CacheMedia> eligibleForCommit, string patientId)
        {
            // Materializes the sequence once so it is not enumerated twice, reusing it directly
            // when it is already an array.
            var cacheItems = eligibleForCommit as CacheMedia[] ?? eligibleForCommit.ToArray();
            if (cacheItems.Any() == false)
            {
                return;
            }

            // The as cast yields null both when no patient comes back and when the result is not a
            // BangLibPatient. Either way nothing is committed or marked, so every item stays
            // cached; the patient is disposed after the loop.
            using (var patient = _patientProvider.OpenPatient(patientId) as BangLibPatient)
            {
                if (patient == null)
                {
                    return;
                }

                double progress = 0;
                // Each item advances progress by an equal share: with four items the events report
                // 25, 50, 75 and 100. A missing item is skipped before the increment, so the last
                // value reported can stay below 100.
                var increment = 100.0 / cacheItems.Length;
                foreach (var item in cacheItems)
                {
                    // A staged file that no longer exists is dropped without raising any event.
                    if (item.Exists == false)
                    {
                        item.MarkForDeletion();
                        continue;
                    }
                    try
                    {
                        progress += increment;
                        var eventArgs = new CacheCommitEventArgs(item, progress);
                        MediaCommitting?.Invoke(this, eventArgs);
                        // Skip is read only after Wait returns, so subscribers can veto the
                        // commit; a skipped item is still marked for deletion below.
                        eventArgs.Wait();

                        if (eventArgs.Skip == false)
                        {
                            CommitStagedItem(item, patient.Xpat);
                        }

                        item.MarkForDeletion();
                    }
                    catch (MediaCommitFailedException e)
                    {
                        // A failed library add or failover move leaves the item unmarked, so it
                        // stays in the cache while the loop moves on.
                        _logger.Warn(Logging.LogUtil.WithException(item.ToString(), e));
                    }
                    catch (UnsupportedDataOperationException)
                    {
                        // Unsupported operations raise CommitError with the progress reached so
                        // far, and after Wait the item is discarded rather than kept.
                        var eventArgs = new CacheCommitEventArgs(item, progress);
                        CommitError?.Invoke(this, eventArgs);
                        eventArgs.Wait();
                        item.MarkForDeletion();
                    }
                    catch (Exception e)
                    {
                        // Anything else, including the ArgumentOutOfRangeException for an unknown
                        // media type, is logged as an error and leaves the item cached.
                        _logger.Error(Logging.LogUtil.WithException(item.ToString(), e));
                    }
                }
            }
        }

        private void CommitStagedItem(CacheMedia item, IntPtr patient)
        {
            // The library receives the date as eight digits yyyyMMdd and the time as six 24-hour
            // digits, e.g. 14:05:09 becomes 140509.
            var date = item.AcquisitionDateTime.ToString("yyyyMMdd");
            var time = item.AcquisitionDateTime.ToString("HHmmss");

            // One StringBuilder is created here and handed to whichever add call runs.
            var imageId = XdbBangLib.Param("");
            switch (item.MediaType)
            {
                case SydaviaMediaType.Photo:
                case SydaviaMediaType.CariVu:
                    CommitImage(item, patient, date, time, imageId);
                    return;

                case SydaviaMediaType.Video:
                    if (_bangLibProvider.SupportsDirectVideoImport)
                    {
                        CommitVideo(item, patient, date, time, imageId);
                    }
                    else
                    {
                        CommitVideoToFailoverLocation(item);
                    }
                    return;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void CommitImage(CacheMedia item, IntPtr patient, string date, string time, StringBuilder imageId)
        {
            // Only ExtraOral maps to the extraoral type; every other location is stored as
            // intraoral. CariVu captures get a fixed device name instead of the capture device
            // name.
            var xdbImageType = item.AcquisitionLocation == AcquisitionLocation.ExtraOral ? XdbImageType.TYPE_EXTRAORAL : XdbImageType.TYPE_INTRAORAL;
            var deviceName = item.MediaType == SydaviaMediaType.CariVu ? "CariVu" : item.CaptureDeviceName;
            var result = BangLib.XpatTryAddImageFile(patient, 
                                                     item.LocalPath,
                                                     XdbCompression.COMP_SYDAVIA_BEST,
                                                     XdbRotation.ROT_NONE, 
                                                     xdbImageType, 
                                                     item.ToothNumber,
                                                     date,
                                                     time, 
                                                     string.Empty, 
                                                     deviceName,
                                                     imageId);
            // A false return becomes MediaCommitFailedException, which PersistItems logs as a
            // warning while keeping the item.
            if (result == false)
            {
                throw new MediaCommitFailedException(item);
            }
        }

        private void CommitVideo(CacheMedia item, IntPtr patient, string date, string time,  StringBuilder videoId)
        {
            try
            {
                var xdbImageType = item.AcquisitionLocation == AcquisitionLocation.ExtraOral ? XdbImageType.TYPE_EXTRAORAL : XdbImageType.TYPE_INTRAORAL;
                var deviceName = item.MediaType == SydaviaMediaType.CariVu ? "CariVu" : item.CaptureDeviceName;
                var result = BangLib.XpatTryAddVideoFiles(patient, item.LocalPath, xdbImageType, item.ToothNumber, date, time, deviceName, videoId);
                if (result == false)
                {
                    throw new MediaCommitFailedException(item);
                }
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException from the video add becomes
                // UnsupportedDataOperationException, so PersistItems raises CommitError and drops
                // the item instead of keeping it.
                throw new UnsupportedDataOperationException();
            }
        }

        private void CommitVideoToFailoverLocation(CacheMedia media)
        {
            try
            {
                var filename = Path.GetFileName(media.LocalPath);
                // GetFileName returns null only for a null path; returning here lets PersistItems
                // mark the item for deletion without any move.
                if (filename == null)
                    return;
                
                // The stored pattern is lowercased again before the patient id is substituted, so
                // the practice name and DEXCapture parts also end up lowercase in the final path.
                var videoRoot = _failoverPath.ToLower().Replace("[patientid]", media.PatientId);
                
                Directory.CreateDirectory(videoRoot);
                var destinationPath = Path.Combine(videoRoot, filename);

                // File.Move throws when the destination file already exists, which lands in the
                // general catch below.
                File.Move(media.LocalPath, destinationPath);
            }
            catch (FileNotFoundException)
            {
                // Only a missing source file maps to UnsupportedDataOperationException, which
                // discards the item with a CommitError event. Every other failure maps to
                // MediaCommitFailedException, which keeps the item.
                throw new UnsupportedDataOperationException();
            }
            catch
            {
                throw new MediaCommitFailedException(media);
            }
        }
    }
}
