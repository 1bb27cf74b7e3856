/*
 * Tests the edition's licence provider over a library double whose exports answer as a practice
 * library would. Each test sets the status and expiry fields before calling, and the double's
 * status export reads them on every query. Details and Trial turn the provider's callbacks into
 * tuples, so a single assertion can check each result.
 */
using System;
using CariVu.BangLib;
using CariVu.Properties;
using CariVu.Services;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class BangLibLicenseProviderTests
    {
        /// <summary>
        /// The status the double reports for "JalroTra"; any other component reads as unlicensed.
        /// </summary>
        private XdbLicenseStatus _status;
        /// <summary>
        /// Appended to the expiry buffer on each status query, as yyyyMMdd; in the unlicensed test
        /// it stays null, so the buffer stays empty.
        /// </summary>
        private string _expires;
        private ILicenseProvider _provider;

        [SetUp]
        public void CreateTheEditionsProvider()
        {
            // The registration export accepts only component "JalroTra" with code "VALID".
            var bangLib = new BangLibDouble()
                .Export<XdbBangLibXdb.XdbTestComponentRegistered>((xdb, component, expires) =>
                {
                    expires.Append(_expires);
                    return component == "JalroTra" ? _status : XdbLicenseStatus.COMPONENT_UNLICENSED;
                })
                .Export<XdbBangLibXdb.XdbGetPracticeName>((xdb, name) => name.Append("Smile Practice"))
                .Export<XdbBangLibXdb.XdbGetPracticePhone>((xdb, phone) => phone.Append("555 0100"))
                .Export<XdbBangLibXdb.XdbTryRegisterComponent>((xdb, component, practice, phone, expires, code) => component == "JalroTra" && code == "VALID");
            _provider = new JalroTraBangLibLicenseProvider(bangLib, new ApplicationFeatureAcl(ApplicationFeature.VideoAcquisition));
        }

        private (bool isFull, string message, string practice) Details()
        {
            (bool, string, string) result = default;
            // Keeps isFull, message and practice from the callback; phone, expiry and the
            // exception argument are dropped.
            _provider.GetLicenseDetails(_provider.ModuleComponentName, (practice, phone, isFull, expires, message, e) => result = (isFull, message, practice));
            return result;
        }

        private (bool canUse, string message) Trial()
        {
            (bool, string) result = default;
            _provider.UseTrialLicense(_provider.ModuleComponentName, "Smile Practice", "555 0100", (canUse, message) => result = (canUse, message));
            return result;
        }

        [Test]
        public void AnUnlicensedComponentIsReportedUnlicensed()
        {
            _status = XdbLicenseStatus.COMPONENT_UNLICENSED;

            // Even unlicensed, the practice name is still read from the library.
            Assert.That(Details(), Is.EqualTo((false, Resources.Licensing_status_SoftwareNotRegistered, "Smile Practice")));
            Assert.That(Trial(), Is.EqualTo((false, Resources.Licensing_status_SoftwareNotRegistered)));
            Assert.That(_provider.SupportsFeature(ApplicationFeature.VideoAcquisition), Is.False);
        }

        [Test]
        public void TrialDaysAreCountedToTheExpiryDate()
        {
            _status = XdbLicenseStatus.COMPONENT_TRIAL;
            // An expiry three days ahead leaves the trial usable, with an empty message and no
            // full licence.
            _expires = DateTime.Today.AddDays(3).ToString("yyyyMMdd");
            Assert.That(Details(), Is.EqualTo((false, string.Empty, "Smile Practice")));
            Assert.That(Trial(), Is.EqualTo((true, string.Empty)));

            // An expiry of yesterday makes both the details and the trial report the expired
            // message.
            _expires = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
            Assert.That(Details(), Is.EqualTo((false, Resources.Licensing_status_TrialExpired, "Smile Practice")));
            Assert.That(Trial(), Is.EqualTo((false, Resources.Licensing_status_TrialExpired)));
        }

        [Test]
        public void OnlyACodeTheLibraryAcceptsRegisters()
        {
            (bool accepted, string message) result = default;
            // The double refuses "GUESS", so the provider answers false with the message asking
            // for a registration code.
            _provider.RegisterLicenseCode("JalroTra", "Smile Practice", "555 0100", "20301231", "GUESS", (accepted, message) => result = (accepted, message));
            Assert.That(result, Is.EqualTo((false, Resources.Licensing_status_EnterRegistrationCode)));

            _provider.RegisterLicenseCode("JalroTra", "Smile Practice", "555 0100", "20301231", "VALID", (accepted, message) => result = (accepted, message));
            Assert.That(result.accepted, Is.True);
        }
    }
}
