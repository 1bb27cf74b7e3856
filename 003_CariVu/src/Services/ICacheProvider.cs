/*
 * Declares a per-patient media cache. Entries go in as whole CacheMedia objects, but later
 * removal, restoration and tooth number updates name an entry by patient id plus local path.
 * CommitAll and RecoverCache take no patient id.
 */
using CariVu.Model.Media;
using Dental.Acquisition.Camera;
using System;
using System.Collections.Concurrent;

namespace CariVu.Services
{
    public interface ICacheProvider
    {
        void Insert(CacheMedia media);

        void Remove(string patientId, string localPath);

        void Restore(string patientId, string localPath);

        void CommitAll();

        void RecoverCache();

        bool HasMediaToCommit(string patientId);

        /// <summary>
        /// MediaCommitting and CommitError share the CacheCommitEventArgs type.
        /// </summary>
        event EventHandler<CariVu.Model.Media.CacheCommitEventArgs> MediaCommitting;

        event EventHandler<CariVu.Model.Media.CacheCommitEventArgs> CommitError;

        void UpdateToothNumber(string patientId, string localPath, int toothNo);
    }
}
