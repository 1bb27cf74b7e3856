using System;
using System.Text;

namespace CariVu.BangLib
{
    /// <summary>
    /// Signatures of the database exports that XdbBangLib binds by name. XdbInit, XdbOpen, XdbClose,
    /// XdbGetPracticeName, the practice phone and the two component exports are called by the
    /// project; the others are bound and never invoked, so their signatures follow their names
    /// (ids and names in, StringBuilder buffers out) and are unverified against the library.
    /// </summary>
    public static class XdbBangLibXdb
    {
        public delegate bool XdbInit(string workingDir, string application, string key);
        public delegate IntPtr XdbOpen(StringBuilder param, XdbOpenMode mode);
        public delegate void XdbClose(IntPtr xdb);
        public delegate bool XdbAddProvider(IntPtr xdb, string providerId);
        public delegate bool XdbAddReferrer(IntPtr xdb, string referrerId);
        public delegate bool XdbBrowse(IntPtr xdb, StringBuilder patientId);
        public delegate bool XdbDeleteProvider(IntPtr xdb, string providerId);
        public delegate bool XdbDeleteReferrer(IntPtr xdb, string referrerId);
        public delegate void XdbGetDataFolderRoot(IntPtr xdb, StringBuilder folder);
        public delegate void XdbGetPracticeAddress(IntPtr xdb, StringBuilder address);
        public delegate void XdbGetPracticeName(IntPtr xdb, StringBuilder name);
        public delegate void XdbGetPracticePhone(IntPtr xdb, StringBuilder phone);
        public delegate int XdbListActivePatients(IntPtr xdb, StringBuilder patientIds, int length);
        public delegate int XdbListPatientIds(IntPtr xdb, StringBuilder patientIds, int length);
        public delegate int XdbListProviderIds(IntPtr xdb, StringBuilder providerIds, int length);
        public delegate int XdbListReferrerIds(IntPtr xdb, StringBuilder referrerIds, int length);
        public delegate void XdbSetPracticeAddress(IntPtr xdb, string address);
        public delegate void XdbSetPracticeName(IntPtr xdb, string name);
        public delegate void XdbSetPracticePhone(IntPtr xdb, string phone);
        public delegate bool XdbSetProviderInfo(IntPtr xdb, string providerId, string dicomName, string initials);
        public delegate bool XdbSetReferrerInfo(IntPtr xdb, string referrerId, string dicomName, string initials);

        /// <summary>
        /// Status of a licence component; expires receives its end date as yyyyMMdd.
        /// </summary>
        public delegate XdbLicenseStatus XdbTestComponentRegistered(IntPtr xdb, string componentName, StringBuilder expires);

        public delegate bool XdbTryGetPatientInfo(IntPtr xdb, string patientId, StringBuilder dicomName, StringBuilder dateOfBirth, out XdbGender gender);

        /// <summary>
        /// dicomName receives "Last^First^Middle^Prefix^Suffix".
        /// </summary>
        public delegate bool XdbTryGetProviderInfo(IntPtr xdb, string providerId, StringBuilder dicomName, StringBuilder initials);
        public delegate bool XdbTryGetReferrerInfo(IntPtr xdb, string referrerId, StringBuilder dicomName, StringBuilder initials);

        /// <summary>
        /// Registers a component with the code the practice received for it; the library decides
        /// whether the code is valid.
        /// </summary>
        public delegate bool XdbTryRegisterComponent(IntPtr xdb, string componentName, string practiceName, string practicePhone, string expires, string code);
    }
}
