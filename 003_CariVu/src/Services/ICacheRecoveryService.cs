/*
 * Recovers cached sessions, returning them from a single call as a sequence of SessionCache
 * objects.
 */
using System.Collections.Generic;
using Dental.Acquisition.Camera;
using System.Collections.Concurrent;
using CariVu.Model.Media;
using CariVu.Model;

namespace CariVu.Services
{
    public interface ICacheRecoveryService
    {
        IEnumerable<SessionCache> RecoverCache();
    }
}
