/*
 * Stands in for the license service at design time and answers every query as if the practice were
 * licensed. Each callback-style method that invokes its callback reports success at once, on the
 * calling thread. The two print methods show a message box instead of printing.
 */
using System;
using System.Windows;
using CariVu.Services;

namespace CariVu.Design
{
    /// <summary>
    ///     For design time. All calls presume that the practice is licensed for everything.
    /// </summary>
    internal class DesignLicenseProvider : ILicenseProvider
    {
        public void GetLicenseDetails ( string componentName, Action<string, string, bool, string, string, Exception> callback )
        {
            // Passes a fixed practice name and phone, the licensed flag true, an expiry string,
            // and null for the last text argument and the exception, so a caller's success path
            // runs.
            callback.Invoke ( "Demo Practice Name", "555 222 1111", true, "20160101", null, null );
        }

        public void UseTrialLicense ( string componentName, string practiceName, string practicePhone, Action<bool, string> callback )
        {
            // The null-conditional call lets callers pass no callback. The success flag is true
            // and the message is empty.
            callback?.Invoke ( true, string.Empty );
        }

        public bool CanSaveVideo ( out string whyNot )
        {
            whyNot = null;
            return true;
        }

        public bool SupportsFeature ( ApplicationFeature feature )
        {
            return true;
        }

        public void RegisterLicenseCode ( string componentName, string practiceName, string practicePhone, string newExpires, string code, Action<bool, string> callback )
        {
            callback?.Invoke ( true, string.Empty );
        }

        public void PrintLicenseForm ( string componentName, Action<Exception> callback )
        {
            // Only shows a message box. The callback is not invoked, so a caller that waits on it
            // gets no completion.
            MessageBox.Show ( "printing..." );
        }

        public string ModuleComponentName => "Design";

        public void PrintLicense ( Action<Exception> callback )
        {
            // Same as PrintLicenseForm: it shows a message and never calls the callback.
            MessageBox.Show ( "printing..." );
        }
    }
}
