/*
 * Opens patients through BangLibPatientProvider over a library double that knows one patient, id
 * "7" with handle 42, and one provider, "DR1". The double's patient info gives a caret-separated
 * name and a dotted birth date. The tests check how the provider turns these into the patient's
 * name, date, gender, provider and referrer.
 */
using System;
using System.Text;
using CariVu.BangLib;
using CariVu.BangLib.Model;
using CariVu.Model;
using CariVu.Services;
using CariVu.Services.Exceptions;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class BangLibPatientProviderTests
    {
        private static readonly IntPtr Patient = (IntPtr) 42;
        private BangLibPatientProvider _provider;

        [SetUp]
        public void OpenTheDatabase()
        {
            // The double returns the handle only for its own database and id "7", and IntPtr.Zero
            // otherwise; the first test expects that to surface as PatientNotFoundException.
            var bangLib = new BangLibDouble()
                .Export<XdbBangLibXpat.XpatOpen>((xdb, id, mode) => xdb == BangLibDouble.Database && id == "7" ? Patient : IntPtr.Zero)
                .Export<XdbBangLibXpat.XpatGetPatientInfo>(PatientInfo)
                .Export<XdbBangLibXdb.XdbTryGetProviderInfo>((xdb, id, name, initials) =>
                {
                    // The name is written before the result is returned, but the export reports
                    // success only for "DR1".
                    name.Append("Root^Rita");
                    return id == "DR1";
                })
                .Export<XdbBangLibXdb.XdbTryGetReferrerInfo>((xdb, id, name, initials) => false);
            _provider = new BangLibPatientProvider(bangLib);
        }

        /// <summary>
        /// Leaves ssn and referrerId empty, and the referrer export returns false, so the patient
        /// ends with no referrer.
        /// </summary>
        private static bool PatientInfo(IntPtr xpat, StringBuilder dicomName, StringBuilder dateOfBirth, out XdbGender gender, StringBuilder ssn, StringBuilder providerId, StringBuilder referrerId)
        {
            dicomName.Append("Molar^Mia^M");
            dateOfBirth.Append("03.04.1980");
            gender = XdbGender.GENDER_FEMALE;
            providerId.Append("DR1");
            return true;
        }

        [Test]
        public void AnUnknownPatientIsNotFound()
        {
            var e = Assert.Throws<PatientNotFoundException>(() => _provider.OpenPatient("8"));
            Assert.That(e.PatientId, Is.EqualTo("8"));
        }

        [Test]
        public void APatientOpensWithTheirDetails()
        {
            var patient = _provider.OpenPatient("7");
            // Closing also disposes the patient's images, a WPF type that Mono cannot load.
            GC.SuppressFinalize(patient);

            Assert.That(patient, Is.InstanceOf<BangLibPatient>());
            Assert.That(((BangLibPatient) patient).Xpat, Is.EqualTo(Patient));
            // "Molar^Mia^M" is last, first and middle name, so it becomes "Molar, Mia M".
            Assert.That(patient.GetPatientFullName(), Is.EqualTo("Molar, Mia M"));
            // "03.04.1980" is read as day 3, month 4, which gives 19800403.
            Assert.That(patient.DateOfBirth, Is.EqualTo("19800403"));
            Assert.That(patient.Gender, Is.EqualTo(Gender.Female));
            Assert.That(patient.DefaultProvider.ExternalID, Is.EqualTo("DR1"));
            Assert.That(patient.DefaultProvider.LastName, Is.EqualTo("Root"));
            Assert.That(patient.DefaultReferrer, Is.Null);
        }

        /// <summary>
        /// Runs under de-DE and expects the same value as the previous test.
        /// </summary>
        [Test, SetCulture("de-DE")]
        public void ADottedBirthDateIsDayFirstInAnyCulture()
        {
            var patient = _provider.OpenPatient("7");
            GC.SuppressFinalize(patient);

            Assert.That(patient.DateOfBirth, Is.EqualTo("19800403"));
        }
    }
}
