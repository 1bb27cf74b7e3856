/*
 * Rebuilds staged sessions from every .xml file at the top level of the staging directory. It
 * yields only the files that open and silently skips the others. The results are produced lazily
 * as the caller iterates.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CariVu.Model;

namespace CariVu.Services
{
    internal class CacheRecoveryService : ICacheRecoveryService
    {
        private readonly string _stagingPath;

        public CacheRecoveryService(IStoragePathProvider pathProvider)
        {
            _stagingPath = pathProvider.GetStagingDirectory();
        }

        public IEnumerable<SessionCache> RecoverCache()
        {
            var sessions = Directory.EnumerateFiles(_stagingPath, "*.xml", SearchOption.TopDirectoryOnly);
            foreach (var session in sessions)
            {
                var sessionCache = new SessionCache();
                // A new SessionCache is created for each file, and the opened session comes back
                // through result.
                if (sessionCache.TryOpenSession(session, out var result))
                    yield return result;
            }
        }
    }
}
