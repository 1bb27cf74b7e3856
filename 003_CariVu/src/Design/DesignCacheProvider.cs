/*
 * Implements the cache provider with no effect: inserts, removals, restores, tooth updates,
 * commits and recovery are ignored, and neither event is raised. HasMediaToCommit reports false
 * for every patient, so callers see a cache with nothing pending.
 */
using System;
using CariVu.Model.Media;
using CariVu.Services;

namespace CariVu.Design
{
    public class DesignCacheProvider : ICacheProvider
    {
        public event EventHandler<CacheCommitEventArgs> MediaCommitting;
        public event EventHandler<CacheCommitEventArgs> CommitError;

        public void Insert(CacheMedia media)
        {
        }

        public void Remove(string patientId, string localPath)
        {
        }

        public void Restore(string patientId, string localPath)
        {
        }

        public void CommitAll()
        {
        }

        public void RecoverCache()
        {
        }

        public bool HasMediaToCommit(string patientId)
        {
            return false;
        }

        public void UpdateToothNumber(string patientId, string localPath, int toothNo)
        {
        }
    }
}
