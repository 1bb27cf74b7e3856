/*
 * Delegate types for the patient exports of the native practice database library, so exports bound
 * by name can be called. XpatOpen takes the database handle and returns a patient handle, which
 * every other signature takes first. Results come back as a bool or int return, as out parameters,
 * or in StringBuilder buffers the export writes into, so each buffer needs capacity for what is
 * written. With no marshalling attributes, strings and StringBuilders pass as ANSI text and bool
 * as a 4-byte Win32 BOOL.
 */
using System;
using System.Text;

namespace CariVu.BangLib
{
    /// <summary>
    /// Signatures of the patient exports that XdbBangLib binds by name. XpatOpen, XpatClose,
    /// XpatGetPatientInfo, XpatTryFindImage, XpatTryAddImageFile and XpatTryAddVideoFiles are
    /// called by the project; the others are bound and never invoked, so their signatures follow
    /// their names and neighbours and are unverified against the library.
    /// </summary>
    public static class XdbBangLibXpat
    {
        /// <summary>
        /// Returns zero when the practice database holds no patient with this id.
        /// </summary>
        public delegate IntPtr XpatOpen(IntPtr xdb, string patientId, XdbOpenMode mode);
        public delegate bool XpatUpdate(IntPtr xpat);
        /// <summary>
        /// Returns nothing, so closing gives the caller no result to check.
        /// </summary>
        public delegate void XpatClose(IntPtr xpat);

        /// <summary>
        /// dicomName receives "Last^First^Middle^Prefix^Suffix", dateOfBirth a date such as yyyyMMdd.
        /// </summary>
        public delegate bool XpatGetPatientInfo(IntPtr xpat, StringBuilder dicomName, StringBuilder dateOfBirth, out XdbGender gender, StringBuilder socialSecurityNumber, StringBuilder providerId, StringBuilder referrerId);
        /// <summary>
        /// Mirrors XpatGetPatientInfo with every field passed in, including gender by value.
        /// </summary>
        public delegate bool XpatSetPatientInfo(IntPtr xpat, string dicomName, string dateOfBirth, XdbGender gender, string socialSecurityNumber, string providerId, string referrerId);
        /// <summary>
        /// View information travels as one XdbView value, read whole here and written whole through
        /// XpatSetViewInfo.
        /// </summary>
        public delegate XdbView XpatGetViewInfo(IntPtr xpat);
        public delegate void XpatSetViewInfo(IntPtr xpat, XdbView view);
        /// <summary>
        /// Name and id come back in the two buffers and the relation through an out parameter.
        /// XpatSetInsuranceInfo takes the same three by value.
        /// </summary>
        public delegate bool XpatGetInsuranceInfo(IntPtr xpat, StringBuilder insuranceName, StringBuilder insuranceId, out XdbRelation relation);
        public delegate bool XpatSetInsuranceInfo(IntPtr xpat, string insuranceName, string insuranceId, XdbRelation relation);
        /// <summary>
        /// fileId receives the id of the added file; XpatTryGetFileName, XpatTryUpdateFile and
        /// XpatTryRemoveFile take a file id as a string.
        /// </summary>
        public delegate bool XpatTryAddFile(IntPtr xpat, string path, StringBuilder fileId);
        /// <summary>
        /// The buffer's capacity is passed as length beside it.
        /// </summary>
        public delegate int XpatListFiles(IntPtr xpat, StringBuilder fileIds, int length);
        public delegate bool XpatTryGetFileName(IntPtr xpat, string fileId, StringBuilder fileName);
        public delegate bool XpatTryUpdateFile(IntPtr xpat, string fileId, string path);
        public delegate bool XpatTryRemoveFile(IntPtr xpat, string fileId);
        public delegate bool XpatTryListChangedImageIds(IntPtr xpat, string since, StringBuilder imageIds);
        /// <summary>
        /// The add-image exports take three kinds of source: an IMG structure passed by reference,
        /// a DIB as BITMAPINFO plus a pointer to its bits, or a file path. Each has a WithUID twin
        /// that passes a uid before the imageId buffer, and that buffer receives the new image's
        /// id.
        /// </summary>
        public delegate bool XpatTryAddImage(IntPtr xpat, ref IMG img, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddImageWithUID(IntPtr xpat, ref IMG img, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);
        /// <summary>
        /// The DIB variants take the header and the pixel bits separately, so the bits pointer must
        /// stay valid for the call.
        /// </summary>
        public delegate bool XpatTryAddImageDIB(IntPtr xpat, ref BITMAPINFO info, IntPtr bits, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddImageDIBWithUID(IntPtr xpat, ref BITMAPINFO info, IntPtr bits, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);
        public delegate bool XpatTryAddImageFile(IntPtr xpat, string path, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddImageFileWithUID(IntPtr xpat, string path, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);
        /// <summary>
        /// Videos take no compression, rotation or comment, and the new id comes back in videoId.
        /// </summary>
        public delegate bool XpatTryAddVideoFiles(IntPtr xpat, string path, XdbImageType type, int tooth, string date, string time, string device, StringBuilder videoId);
        /// <summary>
        /// These three checks take only the handle, or the handle and one id or uid, and answer
        /// with a bool.
        /// </summary>
        public delegate bool XpatWasImageAdded(IntPtr xpat, string imageId);
        public delegate bool XpatWasImageUidAdded(IntPtr xpat, string uid);
        public delegate bool XpatHasPhotoIdFile(IntPtr xpat);
        /// <summary>
        /// The Original variants repeat the three sources and their WithUID twins with the same
        /// parameters.
        /// </summary>
        public delegate bool XpatTryAddOriginalImage(IntPtr xpat, ref IMG img, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddOriginalImageWithUID(IntPtr xpat, ref IMG img, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);
        public delegate bool XpatTryAddOriginalImageDIB(IntPtr xpat, ref BITMAPINFO info, IntPtr bits, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddOriginalImageDIBWithUID(IntPtr xpat, ref BITMAPINFO info, IntPtr bits, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);
        public delegate bool XpatTryAddOriginalImageFile(IntPtr xpat, string path, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, StringBuilder imageId);
        public delegate bool XpatTryAddOriginalImageFileWithUID(IntPtr xpat, string path, XdbCompression compression, XdbRotation rotation, XdbImageType type, int tooth, string date, string time, string comment, string device, string uid, StringBuilder imageId);

        /// <summary>
        /// Gives the id of the patient's image at index (0, 1, ...); false past the last image.
        /// </summary>
        public delegate bool XpatTryFindImage(IntPtr xpat, int index, StringBuilder imageId);
        /// <summary>
        /// Looks up an image by uid and writes its id into imageId.
        /// </summary>
        public delegate bool XpatTryFindImageUID(IntPtr xpat, string uid, StringBuilder imageId);
    }
}
