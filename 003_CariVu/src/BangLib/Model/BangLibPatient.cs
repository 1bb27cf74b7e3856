/*
 * Holds a native patient handle alongside the PatientDetails base data and releases it on
 * disposal. Both Dispose() and the finalizer go through Dispose(bool), which closes Xpat only
 * while it is non-zero, logs rather than rethrows a close failure, zeroes the handle, then
 * disposes each BangLibImage found in Images.
 */
using System;
using System.Linq;
using CariVu.BangLib;
using CariVu.Model;

namespace CariVu.BangLib.Model
{
    internal class BangLibPatient : PatientDetails, IDisposable
    {
        private readonly IBangLib _bangLib;
        public BangLibPatient(IBangLib bangLib, IntPtr xpat, string externalId) : base(externalId)
        {
            _bangLib = bangLib;
            Xpat = xpat;
        }

        public IntPtr Xpat { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so the cleanup runs once on
            // this path.
            GC.SuppressFinalize(this);
        }

        ~BangLibPatient()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (Xpat != IntPtr.Zero)
            {
                try
                {
                    _bangLib.XpatClose(Xpat);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error closing BangLib patient: {0}", e);
                }
                // Zeroing here makes any later Dispose call skip XpatClose.
                Xpat = IntPtr.Zero;
            }
            // Images may be null; entries that are not BangLibImage are left untouched.
            if(Images == null) return;
            foreach (var bangLibImage in Images.OfType<BangLibImage>())
            {
                bangLibImage.Dispose();
            }
        }
    }
}
