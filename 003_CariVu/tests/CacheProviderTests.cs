/*
 * Checks that a staged session outlives the process that made it. One provider inserts, removes
 * and restores captures in a temporary staging folder. A second provider over the same folder then
 * recovers the session and commits it. RecordingCacheProvider records what PersistItems receives
 * in place of committing, and StagingPaths points staging at the folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CariVu.Model.Media;
using CariVu.Services;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class CacheProviderTests
    {
        private string _staging;

        [SetUp]
        public void CreateStaging()
        {
            // Each test gets a fresh random folder, which TearDown deletes with its contents.
            _staging = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [TearDown]
        public void DeleteStaging()
        {
            Directory.Delete(_staging, true);
        }

        [Test]
        public void ARemovedCaptureStaysRemovedAfterACrashRecovery()
        {
            var session = new RecordingCacheProvider(_staging);
            var media = new[] { "a", "b", "c" }.Select(name => new CacheMedia("p1", _staging) { LocalPath = Path.Combine(_staging, name + ".png") }).ToList();
            media.ForEach(session.Insert);
            // Captures b and c are both removed, then c is restored, so only b stays removed. The
            // commit should hold a and c in insertion order.
            session.Remove("p1", media[1].LocalPath);
            session.Remove("p1", media[2].LocalPath);
            session.Restore("p1", media[2].LocalPath);

            // The app ends without committing; the next start recovers the staged session.
            var recovered = new RecordingCacheProvider(_staging);
            // The new instance starts with no media of its own, so RecoverCache must run before
            // CommitAll for anything to be committed.
            recovered.RecoverCache();
            recovered.CommitAll();

            Assert.That(recovered.Committed.Select(m => m.MediaId), Is.EqualTo(new[] { media[0].MediaId, media[2].MediaId }));
        }

        private class RecordingCacheProvider : BaseCacheProvider
        {
            public RecordingCacheProvider(string staging) : this(new StagingPaths(staging))
            {
            }

            /// <summary>
            /// The cache and its recovery service share one StagingPaths, so both use the same
            /// folder.
            /// </summary>
            private RecordingCacheProvider(StagingPaths paths) : base(paths, new CacheRecoveryService(paths))
            {
            }

            public List<CacheMedia> Committed { get; } = new List<CacheMedia>();
            public override event System.EventHandler<CacheCommitEventArgs> MediaCommitting;
            public override event System.EventHandler<CacheCommitEventArgs> CommitError;

            protected override void PersistItems(IEnumerable<CacheMedia> eligibleForCommit, string patientId)
            {
                Committed.AddRange(eligibleForCommit);
            }
        }

        private class StagingPaths : IStoragePathProvider
        {
            private readonly string _staging;

            public StagingPaths(string staging)
            {
                _staging = staging;
            }

            public string GetStagingDirectory() => _staging;
            /// <summary>
            /// Only the staging directory is used here; every other path is null.
            /// </summary>
            public string GetCariVuSettingsPath() => null;
            public string GetAppProgramDirectory() => null;
            public string GetDesktopStoragePath() => null;
            public string GetSydaviaUserSettings() => null;
            public string GetUserManual() => null;
        }
    }
}
