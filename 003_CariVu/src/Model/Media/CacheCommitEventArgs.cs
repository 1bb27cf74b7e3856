/*
 * Carries a cached media candidate and a progress percentage to an event handler, which can veto
 * the commit with DoNotCommit. The raiser can block in Wait until a handler calls Continue. The
 * event starts unsignalled and stays signalled once set, so Wait returns at once after that.
 */
using System;
using System.Threading;

namespace CariVu.Model.Media
{
    public class CacheCommitEventArgs : EventArgs
    {
        private readonly ManualResetEvent _mre;

        public CacheCommitEventArgs(CacheMedia candidate, double percentComplete)
        {
            Candidate = candidate;
            PercentComplete = percentComplete;
            _mre = new ManualResetEvent(false);
        }

        public CacheMedia Candidate { get; }

        public double PercentComplete { get; }

        public bool Skip { get; private set; }

        public void DoNotCommit()
        {
            Skip = true;
        }

        public void Continue()
        {
            _mre.Set();
        }

        public void Wait()
        {
            _mre.WaitOne();
        }
    }
}
