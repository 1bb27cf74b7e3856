/*
 * Keeps one staged session per patient in an in-memory concurrent map, saving each change to disk
 * as it happens, and on commit hands the media not marked for deletion to a subclass through
 * PersistItems. Insert creates a session in the staging directory for a patient's first media.
 * Remove and Restore toggle an item's deletion mark, and UpdateToothNumber edits one item.
 * RecoverCache feeds sessions read back from staging into the same map through
 * PrepareCacheForCommit. CommitAll takes each patient's entry out of the map before persisting it
 * and then calls CleanUp.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;
using CariVu.Model.Media;

namespace CariVu.Services
{
    internal abstract class BaseCacheProvider : ICacheProvider
    {
        private readonly ICacheRecoveryService _cacheRecoveryService;
        /// <summary>
        /// Each Lazy is built around a session that already exists, so reading .Value only returns
        /// that object.
        /// </summary>
        private readonly ConcurrentDictionary<string, Lazy<SessionCache>> _patientCache;
        protected readonly IStoragePathProvider PathProvider;

        protected BaseCacheProvider(IStoragePathProvider pathProvider, ICacheRecoveryService cacheRecoveryService = null)
        {
            PathProvider = pathProvider;
            _patientCache = new ConcurrentDictionary<string, Lazy<SessionCache>>();
            _cacheRecoveryService = cacheRecoveryService;
        }

        public abstract event EventHandler<CacheCommitEventArgs> MediaCommitting;
        public abstract event EventHandler<CacheCommitEventArgs> CommitError;
        public void UpdateToothNumber(string patientId, string localPath, int toothNo)
        {
            // An unknown patient leaves the Lazy null, and the null-conditional chain then makes
            // cachedItem null, so nothing changes.
            _patientCache.TryGetValue(patientId, out Lazy<SessionCache> cachedSessionLazy);
            var cache = cachedSessionLazy?.Value;
            var cachedItem = cache?.SessionMedia.FirstOrDefault(o => localPath.Equals(o.LocalPath));

            if (cachedItem == null) return;

            // Update the cache
            cachedItem.ToothNumber = toothNo;
            Lazy<SessionCache> updatedCache = new Lazy<SessionCache>(() => cache);
            // Stores the edited session back under its patient id, replacing whatever entry is
            // there.
            _patientCache.AddOrUpdate(cache.PatientId, updatedCache, (key, existingValue) => updatedCache);

            // Save the changes
            cachedItem.Save();
            cache.Save();
        }

        public void RecoverCache()
        {
            if (_cacheRecoveryService == null)
                return;

            // Recovered sessions are only staged here; their media are persisted on the next
            // CommitAll.
            foreach (SessionCache sessionCache in _cacheRecoveryService.RecoverCache())
                PrepareCacheForCommit(sessionCache);
        }

        public virtual void Insert(CacheMedia media)
        {
            _patientCache.TryGetValue(media.PatientId, out var lazyItem);
            var item = lazyItem?.Value;

            // The patient's first media creates a new session rooted in the staging directory.
            if (item == null)
            {
                item = new SessionCache();
                item.SetStoragePath(PathProvider.GetStagingDirectory());
                item.PatientId = media.PatientId;
            }

            // The media is saved and added before the session is saved, so the written session
            // includes the new item.
            media.Save();
            item.Add(media);
            item.Save();

            var stageItem = new Lazy<SessionCache>(() => item);
            _patientCache.AddOrUpdate(media.PatientId, stageItem, (key, existingValue) => stageItem);
        }

        /// <summary>
        /// Marks the item rather than deleting it, so Restore can undo this until commit; marked
        /// items are skipped when committing and left out of the saved session.
        /// </summary>
        public void Remove(string patientId, string localPath)
        {
            _patientCache.TryGetValue(patientId, out var lazyItem);
            var item = lazyItem?.Value;

            if (item == null) return;

            var mediaToMark = item.SessionMedia.FirstOrDefault(o => o.LocalPath.Equals(localPath));
            mediaToMark?.MarkForDeletion();
            item.Save();

            var updatedItem = new Lazy<SessionCache>(() => item);
            _patientCache.TryUpdate(patientId, updatedItem, null);
        }

        public void Restore(string patientId, string localPath)
        {
            _patientCache.TryGetValue(patientId, out var lazyItem);
            var item = lazyItem?.Value;

            if (item == null) return;

            var mediaToRestore = item.SessionMedia.FirstOrDefault(o => o.LocalPath.Equals(localPath));
            mediaToRestore?.Restore();
            item.Save();

            var updatedItem = new Lazy<SessionCache>(() => item);
            _patientCache.TryUpdate(patientId, updatedItem, null);
        }

        public virtual void CommitAll()
        {
            // The keys are copied to a list first because Commit removes entries from the map
            // during the loop.
            var patientIds = _patientCache.Keys.ToList();
            foreach (var patientId in patientIds)
                Commit(patientId);
        }

        public bool HasMediaToCommit(string patientId)
        {
            var mediaToCommit = ImagesToCommit(patientId);
            // Returns false when the patient has no session, or when every item in it is marked
            // for deletion.
            return mediaToCommit != null && mediaToCommit.Any();
        }

        private void PrepareCacheForCommit(SessionCache sessionCache)
        {
            _patientCache.TryGetValue(sessionCache.PatientId, out var lazyItem);
            var item = lazyItem?.Value;

            // When the ids match, the recovered session is the one already in memory, and neither
            // branch runs.
            if (item != null && !item.SessionId.Equals(sessionCache.SessionId))
            {
                // The recovered media join the in-memory session, which is then saved, and the
                // recovered session's own storage is deleted, so each item ends up in one session
                // only.
                item.SessionMedia.AddRange(sessionCache.SessionMedia);
                var updateItem = new Lazy<SessionCache>(() => item);
                _patientCache.AddOrUpdate(item.PatientId, updateItem, (key, existingValue) => updateItem);
                item.Save();
                sessionCache.DeleteSession();
            }
            else if (item == null)
            {
                // With no session in memory, the recovered session becomes the patient's entry
                // unchanged.
                var stageItem = new Lazy<SessionCache>(() => sessionCache);
                _patientCache.AddOrUpdate(sessionCache.PatientId, stageItem, (key, existingValue) => stageItem);
            }
        }

        private void Commit(string patientId)
        {
            // Because the entry is removed before persisting, a later Insert for this patient
            // starts a new session.
            _patientCache.TryRemove(patientId, out var lazyItem);
            var item = lazyItem.Value;

            if (item == null) return;

            // The Where is deferred, so the deletion marks are read when PersistItems enumerates,
            // which happens before CleanUp runs.
            var mediaToCommit = item.SessionMedia.Where(o => !o.MarkedForDeletion);
            PersistItems(mediaToCommit, patientId);
            item.CleanUp();
        }

        private IEnumerable<CacheMedia> ImagesToCommit(string patientId)
        {
            _patientCache.TryGetValue(patientId, out var lazyItem);
            var item = lazyItem?.Value;

            return item?.SessionMedia.Where(o => !o.MarkedForDeletion);
        }

        /// <summary>
        /// Subclasses receive only the unmarked media together with the patient id they belong to.
        /// </summary>
        protected abstract void PersistItems(IEnumerable<CacheMedia> eligibleForCommit, string patientId);
    }
}
