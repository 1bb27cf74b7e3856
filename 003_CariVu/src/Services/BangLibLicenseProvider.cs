using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using CariVu.BangLib;
using CariVu.Properties;

namespace CariVu.Services
{
    /// <summary>
    /// Licence checks through the practice library's component registration: a component is
    /// licensed, on trial until its expiry date (yyyyMMdd, the day itself included), or
    /// unlicensed. Only the library grants a licence or a trial; this class decides nothing on
    /// its own. Features follow the edition's feature ACL.
    /// </summary>
    internal abstract class BangLibLicenseProvider : ILicenseProvider
    {
        private readonly IBangLibProvider _bangLibProvider;
        private readonly IApplicationFeatureAcl _featureAcl;

        protected BangLibLicenseProvider(IBangLibProvider bangLibProvider, IApplicationFeatureAcl featureAcl)
        {
            _bangLibProvider = bangLibProvider;
            _featureAcl = featureAcl;
        }

        public abstract string ModuleComponentName { get; }

        protected abstract string SoftwareNotRegistered { get; }

        protected abstract string TrialExpired { get; }

        private IBangLib BangLib => _bangLibProvider.BangLib;

        public void GetLicenseDetails(string componentName, Action<string, string, bool, string, string, Exception> callback)
        {
            string practice, phone, expires, message;
            XdbLicenseStatus status;
            try
            {
                practice = ReadPractice(BangLib.XdbGetPracticeName.Invoke);
                phone = ReadPractice(BangLib.XdbGetPracticePhone.Invoke);
                status = TestComponent(componentName, out expires, out message);
            }
            catch (Exception e)
            {
                callback(null, null, false, null, e.Message, e);
                return;
            }

            callback(practice, phone, status == XdbLicenseStatus.COMPONENT_LICENSED, expires, message, null);
        }

        /// <summary>
        /// Succeeds for a licensed component and for a trial that has not expired; a trial is
        /// never started here.
        /// </summary>
        public void UseTrialLicense(string componentName, string practiceName, string practicePhone, Action<bool, string> callback)
        {
            bool canUse;
            string message;
            try
            {
                canUse = TestComponent(componentName, out _, out message) != XdbLicenseStatus.COMPONENT_UNLICENSED && message.Length == 0;
            }
            catch (Exception e)
            {
                canUse = false;
                message = e.Message;
            }

            callback?.Invoke(canUse, message);
        }

        /// <summary>
        /// The library checks the code; a refused code asks for a valid one.
        /// </summary>
        public void RegisterLicenseCode(string componentName, string practiceName, string practicePhone, string newExpires, string code, Action<bool, string> callback)
        {
            bool accepted;
            string message;
            try
            {
                accepted = BangLib.XdbTryRegisterComponent(BangLib.Xdb, componentName, practiceName, practicePhone, newExpires, code);
                message = accepted ? string.Empty : Resources.Licensing_status_EnterRegistrationCode;
            }
            catch (Exception e)
            {
                accepted = false;
                message = e.Message;
            }

            callback?.Invoke(accepted, message);
        }

        public void PrintLicenseForm(string componentName, Action<Exception> callback)
        {
            Print(Resources.Licensing_printing_LicenseFormPrintJobName, componentName, callback);
        }

        public void PrintLicense(Action<Exception> callback)
        {
            Print(Resources.Licensing_printing_LicenseAgreementPrintJobName, ModuleComponentName, callback);
        }

        /// <summary>
        /// Video is saved into the practice database only when the library imports videos; else
        /// whyNot tells the user, per practice software version.
        /// </summary>
        public bool CanSaveVideo(out string whyNot)
        {
            whyNot = null;
            if (_bangLibProvider.SupportsDirectVideoImport)
            {
                return true;
            }

            switch (_bangLibProvider.BangLibPreferences)
            {
                case SYDAVIA9Preferences _:
                    whyNot = Resources.LicenseProvider_SydaviaNineVideoError;
                    break;
                case BangLibElevenPreferences _:
                    whyNot = Resources.LicenseProvider_SydaviaElevenVideoError;
                    break;
                default:
                    whyNot = Resources.MissingBangLibFeatureException_SaveVideo;
                    break;
            }

            return false;
        }

        public bool SupportsFeature(ApplicationFeature feature)
        {
            return _featureAcl.SupportsFeature(feature);
        }

        /// <summary>
        /// message is empty for a licence or a running trial, else the reason it is unusable. An
        /// expiry that does not parse counts as expired.
        /// </summary>
        private XdbLicenseStatus TestComponent(string componentName, out string expires, out string message)
        {
            var expiresBuffer = XdbBangLib.Param();
            var status = BangLib.XdbTestComponentRegistered(BangLib.Xdb, componentName, expiresBuffer);
            expires = expiresBuffer.ToString();
            var daysLeft = (BangLibExtensions.DateFromString(expires) - DateTime.Today).TotalDays;
            switch (status)
            {
                case XdbLicenseStatus.COMPONENT_LICENSED:
                    message = string.Empty;
                    break;
                case XdbLicenseStatus.COMPONENT_TRIAL:
                    message = daysLeft >= 0 ? string.Empty : TrialExpired;
                    break;
                default:
                    message = SoftwareNotRegistered;
                    break;
            }

            return status;
        }

        private string ReadPractice(Action<IntPtr, StringBuilder> read)
        {
            var value = XdbBangLib.Param();
            read(BangLib.Xdb, value);
            return value.ToString();
        }

        /// <summary>
        /// Prints the component's licence details; errors reach the callback.
        /// </summary>
        private void Print(string jobName, string componentName, Action<Exception> callback)
        {
            GetLicenseDetails(componentName, (practice, phone, isFull, expires, message, exception) =>
            {
                var text = string.Join(Environment.NewLine,
                    $"{Resources.Licensing_ui_component_label} {componentName}",
                    $"{Resources.Licensing_ui_practice_label} {practice}",
                    $"{Resources.Licensing_ui_phone_label} {phone}",
                    $"{Resources.Licensing_ui_expiration_label} {expires.FormatDateStringAsShortDate()}",
                    message);
                try
                {
                    using (var document = new PrintDocument { DocumentName = jobName })
                    using (var font = new Font(FontFamily.GenericSansSerif, 11))
                    {
                        document.PrintPage += (sender, e) => e.Graphics.DrawString(text, font, Brushes.Black, e.MarginBounds);
                        document.Print();
                    }
                }
                catch (Exception e)
                {
                    callback?.Invoke(e);
                }
            });
        }
    }
}
