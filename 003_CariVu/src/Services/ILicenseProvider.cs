/*
 * Declares licensing operations for a named component: printing forms and licenses, reading
 * details, registering a code, or starting a trial. Most of them report back through callbacks
 * rather than return values, passing an Exception, or a success flag with a string. CanSaveVideo
 * and SupportsFeature answer directly, and CanSaveVideo gives its reason through an out string.
 */
using System;
using System.Windows;
using Dental.Teeth.Utility;
using GalaSoft.MvvmLight.Threading;
using CariVu;
using CariVu.View;
using CariVu.Model;

namespace CariVu.Services
{
    public interface ILicenseProvider
    {
        string ModuleComponentName { get; }

        void PrintLicenseForm(string componentName, Action<Exception> callback);

        /// <summary>
        /// The callback receives four strings, a bool and an Exception, in a fixed positional order
        /// that callers must match.
        /// </summary>
        void GetLicenseDetails(string componentName, Action<string, string, bool, string, string, Exception> callback);

        void PrintLicense(Action<Exception> callback);

        void RegisterLicenseCode(string componentName, string practiceName, string practicePhone, string newExpires, string code, Action<bool, string> callback);

        void UseTrialLicense(string componentName, string practiceName, string practicePhone, Action<bool, string> callback);

        bool CanSaveVideo(out string whyNot);

        bool SupportsFeature(ApplicationFeature feature);
    }
}
