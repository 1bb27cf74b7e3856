/*
 * Reads patients and their images from the practice database through the native IBangLib calls.
 * OpenPatient opens the record for update and fills a BangLibPatient with the name, birth date,
 * gender, social security number, default provider and default referrer. OpenPatientWithImages
 * does the same and then adds every image it can open. Each text value comes back through a
 * StringBuilder buffer made by XdbBangLib.Param. The caller hands the returned patient to
 * ClosePatient.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CariVu.BangLib;
using CariVu.BangLib.Model;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services.Exceptions;

namespace CariVu.Services
{
    /// <summary>
    /// Opens patients in the practice database as BangLibPatient, which holds the native handle
    /// until ClosePatient disposes it.
    /// </summary>
    internal class BangLibPatientProvider : IPatientProvider
    {
        private readonly IBangLibProvider _bangLibProvider;

        public BangLibPatientProvider(IBangLibProvider bangLibProvider)
        {
            _bangLibProvider = bangLibProvider;
        }

        /// <summary>
        /// Read on each use, so every call goes to whatever library the provider currently holds.
        /// </summary>
        private IBangLib BangLib => _bangLibProvider.BangLib;

        public PatientDetails OpenPatientWithImages(string patientId)
        {
            // The cast holds because OpenPatient builds a BangLibPatient whenever it returns.
            var patient = (BangLibPatient)OpenPatient(patientId);
            patient.Images = LoadImages(patient.Xpat);
            return patient;
        }

        /// <summary>
        /// Throws PatientNotFoundException when the database has no patient with this id.
        /// </summary>
        public PatientDetails OpenPatient(string patientId)
        {
            // IntPtr.Zero is the library's sign that no record with this id could be opened.
            var xpat = BangLib.XpatOpen(BangLib.Xdb, patientId, XdbOpenMode.XDB_UPDATE);
            if (xpat == IntPtr.Zero)
            {
                throw new PatientNotFoundException(patientId);
            }

            // The patient is built before its details are read, so it owns the handle even if the
            // details call fails.
            var patient = new BangLibPatient(BangLib, xpat, patientId);
            StringBuilder dicomName = XdbBangLib.Param(), dateOfBirth = XdbBangLib.Param(), ssn = XdbBangLib.Param(),
                providerId = XdbBangLib.Param(), referrerId = XdbBangLib.Param();
            // On failure the patient carries only its id and handle: names, birth date and
            // providers stay null, and Images stays empty.
            if (!BangLib.XpatGetPatientInfo(xpat, dicomName, dateOfBirth, out var gender, ssn, providerId, referrerId))
            {
                return patient;
            }

            var name = BangLibExtensions.ConvertDicomNameStringToName(dicomName.ToString());
            patient.LastName = name.Last;
            patient.FirstName = name.First;
            patient.MiddleName = name.Middle;
            // Any of the accepted date formats is kept as yyyyMMdd; an unreadable date as none.
            var birthDate = BangLibExtensions.DateFromString(dateOfBirth.ToString(), CultureInfo.InvariantCulture);
            // For example, a date parsed as 5 March 1980 is stored as "19800305".
            patient.DateOfBirth = birthDate == DateTime.MinValue ? null : birthDate.ToString("yyyyMMdd");
            patient.Gender = patient.Gender.FromXdb(gender);
            patient.SocialSecurityNumber = ssn.ToString();
            // The lambdas bind the database handle, so one static GetProvider serves both the
            // provider and the referrer lookup.
            patient.DefaultProvider = GetProvider(providerId.ToString(), (id, n, i) => BangLib.XdbTryGetProviderInfo(BangLib.Xdb, id, n, i));
            patient.DefaultReferrer = GetProvider(referrerId.ToString(), (id, n, i) => BangLib.XdbTryGetReferrerInfo(BangLib.Xdb, id, n, i));
            return patient;
        }

        public void ClosePatient(PatientDetails patient)
        {
            (patient as IDisposable)?.Dispose();
        }

        private static ProviderDetails GetProvider(string id, Func<string, StringBuilder, StringBuilder, bool> tryGetInfo)
        {
            StringBuilder dicomName = XdbBangLib.Param(), initials = XdbBangLib.Param();
            // An empty id or a failed lookup gives null rather than an empty ProviderDetails. The
            // middle name is not kept for providers.
            if (string.IsNullOrEmpty(id) || !tryGetInfo(id, dicomName, initials))
            {
                return null;
            }

            var name = BangLibExtensions.ConvertDicomNameStringToName(dicomName.ToString());
            return new ProviderDetails { ExternalID = id, Initials = initials.ToString(), LastName = name.Last, FirstName = name.First };
        }

        /// <summary>
        /// Each image keeps its open handle; BangLibPatient disposes them with the patient.
        /// </summary>
        private List<IMedia> LoadImages(IntPtr xpat)
        {
            var images = new List<IMedia>();
            var imageId = XdbBangLib.Param();
            // The index runs from 0 until the library finds no more images. Clear returns the same
            // buffer emptied, so each pass reads a fresh id.
            for (var index = 0; BangLib.XpatTryFindImage(xpat, index, imageId.Clear()); index++)
            {
                var ximg = BangLib.XimgOpen(xpat, imageId.ToString());
                // An image that cannot be opened is skipped, but the index still advances to the
                // next one.
                if (ximg == IntPtr.Zero)
                {
                    continue;
                }

                StringBuilder dateTime = XdbBangLib.Param(), source = XdbBangLib.Param();
                BangLib.XimgGetAcquisitionDateTime(ximg, dateTime);
                BangLib.XimgGetSourceSystem(ximg, source);
                var type = BangLib.XimgGetType(ximg);
                // The type is a set of flags. The x-ray flag decides before the source name does,
                // so an x-ray whose source is "CariVu" is still typed XRay.
                var isXRay = (type & XdbImageType.TYPE_XRAY) != 0;
                images.Add(new BangLibImage(BangLib, ximg, imageId.ToString())
                {
                    ToothNumber = BangLib.XimgGetTeeth(ximg),
                    AcquisitionDateTime = BangLibExtensions.DateTimeFromString(dateTime.ToString()),
                    CaptureDeviceName = source.ToString(),
                    // Captures of the camera are committed under the device name "CariVu".
                    Type = isXRay ? SydaviaMediaType.XRay : source.ToString() == "CariVu" ? SydaviaMediaType.CariVu : SydaviaMediaType.Photo,
                    AcquisitionLocation = (type & XdbImageType.TYPE_EXTRAORAL) != 0 ? AcquisitionLocation.ExtraOral : AcquisitionLocation.IntraOral,
                    SupportsClearVu = isXRay
                });
            }

            // Empty when the patient has no images or none of them could be opened.
            return images;
        }
    }
}
