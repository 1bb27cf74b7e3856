/*
 * Declares the managed side of a native imaging library: an interface whose properties each return
 * a callable delegate, plus the enums and sequential-layout structs whose values and fields cross
 * the native boundary. Code holding an IBangLib invokes those delegates directly, as
 * BangLibPatient does with XpatClose on its patient handle, and disposes the IBangLib when done.
 * Enum values and struct field order and widths have to agree with the native declarations,
 * because the marshaller copies them by position and size; renumbering a value or reordering a
 * field changes what the native side receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace CariVu.BangLib
{
    /// <summary>
    /// Apart from the Xdb handle, every member is a get-only property typed by a delegate nested in
    /// XdbBangLibXpat, XdbBangLibXimg or XdbBangLibXdb, so a call reads bangLib.XimgOpen(...) and
    /// the implementation decides how each delegate is bound; members are grouped by the class that
    /// nests their delegate type.
    /// </summary>
    public interface IBangLib : IDisposable
    {
        IntPtr Xdb { get; }
        XdbBangLibXpat.XpatOpen XpatOpen { get; }
        XdbBangLibXpat.XpatUpdate XpatUpdate { get; }
        /// <summary>
        /// BangLibPatient.Dispose passes its Xpat here and then sets Xpat to IntPtr.Zero, so one
        /// patient object hands its handle to this delegate at most once; an exception from the
        /// call is caught and written to the console there.
        /// </summary>
        XdbBangLibXpat.XpatClose XpatClose { get; }
        XdbBangLibXpat.XpatGetPatientInfo XpatGetPatientInfo { get; }
        XdbBangLibXpat.XpatSetPatientInfo XpatSetPatientInfo { get; }
        XdbBangLibXpat.XpatGetViewInfo XpatGetViewInfo { get; }
        XdbBangLibXpat.XpatSetViewInfo XpatSetViewInfo { get; }
        XdbBangLibXpat.XpatGetInsuranceInfo XpatGetInsuranceInfo { get; }
        XdbBangLibXpat.XpatSetInsuranceInfo XpatSetInsuranceInfo { get; }
        XdbBangLibXpat.XpatTryAddFile XpatTryAddFile { get; }
        XdbBangLibXpat.XpatListFiles XpatListFiles { get; }
        XdbBangLibXpat.XpatTryGetFileName XpatTryGetFileName { get; }
        XdbBangLibXpat.XpatTryUpdateFile XpatTryUpdateFile { get; }
        XdbBangLibXpat.XpatTryRemoveFile XpatTryRemoveFile { get; }
        XdbBangLibXpat.XpatTryListChangedImageIds XpatTryListChangedImageIds { get; }
        XdbBangLibXpat.XpatTryAddImage XpatTryAddImage { get; }
        XdbBangLibXpat.XpatTryAddImageWithUID XpatTryAddImageWithUID { get; }
        XdbBangLibXpat.XpatTryAddImageDIB XpatTryAddImageDIB { get; }
        XdbBangLibXpat.XpatTryAddImageDIBWithUID XpatTryAddImageDIBWithUID { get; }
        XdbBangLibXpat.XpatTryAddImageFile XpatTryAddImageFile { get; }
        XdbBangLibXpat.XpatTryAddImageFileWithUID XpatTryAddImageFileWithUID { get; }
        XdbBangLibXpat.XpatTryAddVideoFiles XpatTryAddVideoFiles { get; }
        XdbBangLibXpat.XpatWasImageAdded XpatWasImageAdded { get; }
        XdbBangLibXpat.XpatWasImageUidAdded XpatWasImageUidAdded { get; }
        XdbBangLibXpat.XpatHasPhotoIdFile XpatHasPhotoIdFile { get; }
        XdbBangLibXpat.XpatTryAddOriginalImage XpatTryAddOriginalImage { get; }
        XdbBangLibXpat.XpatTryAddOriginalImageWithUID XpatTryAddOriginalImageWithUID { get; }
        XdbBangLibXpat.XpatTryAddOriginalImageDIB XpatTryAddOriginalImageDIB { get; }
        XdbBangLibXpat.XpatTryAddOriginalImageDIBWithUID XpatTryAddOriginalImageDIBWithUID { get; }
        XdbBangLibXpat.XpatTryAddOriginalImageFile XpatTryAddOriginalImageFile { get; }
        XdbBangLibXpat.XpatTryAddOriginalImageFileWithUID XpatTryAddOriginalImageFileWithUID { get; }
        XdbBangLibXpat.XpatTryFindImage XpatTryFindImage { get; }
        XdbBangLibXpat.XpatTryFindImageUID XpatTryFindImageUID { get; }
        XdbBangLibXimg.XimgAddDicomDir XimgAddDicomDir { get; }
        XdbBangLibXimg.XimgClose XimgClose { get; }
        XdbBangLibXimg.XimgDelete XimgDelete { get; }
        /// <summary>
        /// IMG.Data is noted as native pixel memory that has to be released through this delegate,
        /// since the garbage collector does not track it.
        /// </summary>
        XdbBangLibXimg.XimgFreeImg XimgFreeImg { get; }
        XdbBangLibXimg.XimgGetAcquisitionDateTime XimgGetAcquisitionDateTime { get; }
        XdbBangLibXimg.XimgGetAuthenticity XimgGetAuthenticity { get; }
        XdbBangLibXimg.XimgGetBlackWhite XimgGetBlackWhite { get; }
        XdbBangLibXimg.XimgGetBrightnessInfo XimgGetBrightnessInfo { get; }
        XdbBangLibXimg.XimgGetComment XimgGetComment { get; }
        XdbBangLibXimg.XimgGetContrast XimgGetContrast { get; }
        XdbBangLibXimg.XimgGetCrownPos XimgGetCrownPos { get; }
        XdbBangLibXimg.XimgGetDimensions XimgGetDimensions { get; }
        XdbBangLibXimg.XimgGetDisplayInfo XimgGetDisplayInfo { get; }
        XdbBangLibXimg.XimgGetFilePath XimgGetFilePath { get; }
        XdbBangLibXimg.XimgGetObjects XimgGetObjects { get; }
        XdbBangLibXimg.XimgGetPixelSize XimgGetPixelSize { get; }
        XdbBangLibXimg.XimgGetSequenceNo XimgGetSequenceNo { get; }
        XdbBangLibXimg.XimgGetSourceSystem XimgGetSourceSystem { get; }
        XdbBangLibXimg.XimgGetTeeth XimgGetTeeth { get; }
        XdbBangLibXimg.XimgGetType XimgGetType { get; }
        XdbBangLibXimg.XimgHasAudioFile XimgHasAudioFile { get; }
        XdbBangLibXimg.XimgLoad XimgLoad { get; }
        XdbBangLibXimg.XimgLoadThumbnailAndData XimgLoadThumbnailAndData { get; }
        XdbBangLibXimg.XimgLoadThumbnailEx XimgLoadThumbnailEx { get; }
        XdbBangLibXimg.XimgOpen XimgOpen { get; }
        XdbBangLibXimg.XimgSetAcquisitionDateTime XimgSetAcquisitionDateTime { get; }
        XdbBangLibXimg.XimgSetBlackWhite XimgSetBlackWhite { get; }
        XdbBangLibXimg.XimgSetBrightnessInfo XimgSetBrightnessInfo { get; }
        XdbBangLibXimg.XimgSetComment XimgSetComment { get; }
        XdbBangLibXimg.XimgSetContrast XimgSetContrast { get; }
        XdbBangLibXimg.XimgSetCrownPos XimgSetCrownPos { get; }
        XdbBangLibXimg.XimgSetDisplayInfo XimgSetDisplayInfo { get; }
        XdbBangLibXimg.XimgSetObjects XimgSetObjects { get; }
        XdbBangLibXimg.XimgSetSequenceNo XimgSetSequenceNo { get; }
        XdbBangLibXimg.XimgSetSourceSystem XimgSetSourceSystem { get; }
        XdbBangLibXimg.XimgSetTeeth XimgSetTeeth { get; }
        XdbBangLibXimg.XimgSetType XimgSetType { get; }
        XdbBangLibXimg.XimgTryAddAudioFile XimgTryAddAudioFile { get; }
        XdbBangLibXimg.XimgTryExportFile XimgTryExportFile { get; }
        XdbBangLibXimg.XimgTryExportThumbnail XimgTryExportThumbnail { get; }
        XdbBangLibXimg.XimgTryGetSeriesInstanceUID XimgTryGetSeriesInstanceUID { get; }
        XdbBangLibXimg.XimgTryGetSOPInstanceUID XimgTryGetSOPInstanceUID { get; }
        XdbBangLibXimg.XimgTryGetStudyInstanceUID XimgTryGetStudyInstanceUID { get; }
        XdbBangLibXimg.XimgTryOpenWithUID XimgTryOpenWithUID { get; }
        XdbBangLibXdb.XdbAddProvider XdbAddProvider { get; }
        XdbBangLibXdb.XdbAddReferrer XdbAddReferrer { get; }
        XdbBangLibXdb.XdbBrowse XdbBrowse { get; }
        XdbBangLibXdb.XdbDeleteProvider XdbDeleteProvider { get; }
        XdbBangLibXdb.XdbDeleteReferrer XdbDeleteReferrer { get; }
        XdbBangLibXdb.XdbGetDataFolderRoot XdbGetDataFolderRoot { get; }
        XdbBangLibXdb.XdbGetPracticeAddress XdbGetPracticeAddress { get; }
        XdbBangLibXdb.XdbGetPracticeName XdbGetPracticeName { get; }
        XdbBangLibXdb.XdbGetPracticePhone XdbGetPracticePhone { get; }
        XdbBangLibXdb.XdbListActivePatients XdbListActivePatients { get; }
        XdbBangLibXdb.XdbListPatientIds XdbListPatientIds { get; }
        XdbBangLibXdb.XdbListProviderIds XdbListProviderIds { get; }
        XdbBangLibXdb.XdbListReferrerIds XdbListReferrerIds { get; }
        XdbBangLibXdb.XdbSetPracticeAddress XdbSetPracticeAddress { get; }
        XdbBangLibXdb.XdbSetPracticeName XdbSetPracticeName { get; }
        XdbBangLibXdb.XdbSetPracticePhone XdbSetPracticePhone { get; }
        XdbBangLibXdb.XdbSetProviderInfo XdbSetProviderInfo { get; }
        XdbBangLibXdb.XdbSetReferrerInfo XdbSetReferrerInfo { get; }
        XdbBangLibXdb.XdbTestComponentRegistered XdbTestComponentRegistered { get; }
        XdbBangLibXdb.XdbTryGetPatientInfo XdbTryGetPatientInfo { get; }
        XdbBangLibXdb.XdbTryGetProviderInfo XdbTryGetProviderInfo { get; }
        XdbBangLibXdb.XdbTryGetReferrerInfo XdbTryGetReferrerInfo { get; }
        XdbBangLibXdb.XdbTryRegisterComponent XdbTryRegisterComponent { get; }
    }

    /// <summary>
    /// Bits combine a location, INTRAORAL 0x1 or EXTRAORAL 0x2, with a kind, XRAY 0x4 or PHOTO 0x8:
    /// TYPE_INTRAORAL_XRAY is 0x1 | 0x4 = 0x5 and TYPE_EXTRAORAL_PHOTO is 0x2 | 0x8 = 0xA. Without
    /// a [Flags] attribute the combined members are listed by hand, and a test such as (type &amp;
    /// 0x4) != 0 works on the raw int held in IMAGEDATA.type.
    /// </summary>
    public enum XdbImageType
    {
        TYPE_UNKNOWN = 0x0000,
        TYPE_INTRAORAL = 0x0001,
        TYPE_EXTRAORAL = 0x0002,
        TYPE_XRAY = 0x0004,
        TYPE_PHOTO = 0x0008,
        TYPE_INTRAORAL_XRAY = 0x0005,
        TYPE_EXTRAORAL_XRAY = 0x0006,
        TYPE_INTRAORAL_PHOTO = 0x0009,
        TYPE_EXTRAORAL_PHOTO = 0x000A,
        TYPE_PHOTOID = 0x0010, // used for embedded patient id imageS
    }

    public enum XdbLicenseStatus
    {
        COMPONENT_UNLICENSED = 0,
        COMPONENT_LICENSED = 1,
        COMPONENT_TRIAL = 2
    }

    /// <summary>
    /// Values match CariVu.Model.Gender (male 1, female 2), so a cast converts between the two; the
    /// uint base makes the value marshal as an unsigned 32-bit integer.
    /// </summary>
    public enum XdbGender : uint
    {
        GENDER_MALE = 1,
        GENDER_FEMALE = 2
    }

    /// <summary>
    /// XDB_UPDATE is 3, the same bits as XDB_WRITE | XDB_READ (1 | 2); the uint base passes the
    /// mode as an unsigned 32-bit value.
    /// </summary>
    public enum XdbOpenMode : uint
    {
        XDB_WRITE = 1,
        XDB_READ = 2,
        XDB_UPDATE = 3
    }

    public enum XdbPatientResult
    {
        PATIENT_EXIST_MATCH = 0,
        PATIENT_EXIST_NO_MATCH = 1,
        PATIENT_ADDED = 2
    }

    public enum XdbVisbility
    {
        VIS_VISIBLE = 0,
        VIS_HIDDEN = 1,
        VIS_DELETED = 2
    }

    public enum XdbAuth
    {
        AUTH_ORIGINAL = 0,
        AUTH_MODIFIED = 1,
        AUTH_COMPOSED = 2
    }

    public enum XdbView
    {
        VIEW_UNDEFINED = 0,
        VIEW_MOUTH = 1,
        VIEW_CHRONOLOGICAL = 2
    }

    public enum XdbRelation
    {
        RELATION_SELF = 0,
        RELATION_SPOUSE = 1,
        RELATION_CHILD = 2,
        RELATION_OTHER = 3
    }

    public enum XdbBox
    {
        BOX_UNDEFINED = 0,
        BOX_INTRAORAL_XRAY = 1,
        BOX_EXTRAORAL_XRAY = 2,
        BOX_INTRAORAL_PHOTO = 3,
        BOX_EXTRAORAL_PHOTO = 4
    }

    public enum XdbCompression
    {
        COMP_TIFF = 0,
        COMP_SYDAVIA_BEST = 1,
        COMP_SYDAVIA_BETTER = 2,
        COMP_SYDAVIA_COMPRESSED = 3,
        COMP_SYDAVIA_HIGH_COMPRESSED = 4,
        COMP_HALF_TIFF = 5,
        COMP_DICOM = 6
    }

    /// <summary>
    /// Each flipped rotation is its unflipped counterpart plus 4: ROT_FLIP is 5 = ROT_NONE (1) + 4
    /// and ROT_FLIP_90 is 6 = ROT_90 (2) + 4. ROT_DETECT is 0, so it is what an unset value of this
    /// type holds.
    /// </summary>
    public enum XdbRotation
    {
        ROT_DETECT = 0,
        ROT_NONE = 1,
        ROT_90 = 2,
        ROT_180 = 3,
        ROT_270 = 4,
        ROT_FLIP = 5,
        ROT_FLIP_90 = 6,
        ROT_FLIP_180 = 7,
        ROT_FLIP_270 = 8
    }

    /// <summary>
    /// Fields are laid out in declaration order for the native side: the ints take 4 bytes each,
    /// acqDate and acqTime take 256 bytes each in place, and comment is a pointer-sized reference,
    /// so the struct's total size differs between 32-bit and 64-bit processes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct IMAGEDATA
    {
        public int visibility; //   XdbVisbility
        public int xpos;
        public int ypos;
        public int orientation;
        public int type; //   XdbImageType
        public int teeth;
        /// <summary>
        /// dx is a 256-byte struct with a single named byte, so this field reserves 256 bytes
        /// inline; only FixedElementField has a name, the other 255 bytes have none.
        /// </summary>
        public dx acqDate;
        public dy acqTime;
        public int x1, y1, x2, y2;
        public int hue;
        public int saturation;
        public int sequenceNo;
        /// <summary>
        /// A StringBuilder field marshals as a pointer to a character buffer the native side can
        /// write into; commentBufLen, next, is the length value carried alongside it.
        /// </summary>
        public StringBuilder comment;
        public int commentBufLen;

        // ReSharper disable once UnusedMember.Local
        [StructLayout(LayoutKind.Sequential, Size = 256)]
        [UnsafeValueTypeAttribute]
        public struct dx
        {
            // ReSharper disable once UnusedMember.Local
            public byte FixedElementField;
        }

        // ReSharper disable once UnusedMember.Local
        [StructLayout(LayoutKind.Sequential, Size = 256)]
        [UnsafeValueTypeAttribute]
        public struct dy
        {
            // ReSharper disable once UnusedMember.Local
            public byte FixedElementField;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IMG
    {
        public int Width;
        public int Height;
        public int BitsPerPixel; // 8, 16, 24 or 32
        /// <summary>
        /// UnmanagedType.Bool marshals IsGray as the 4-byte Win32 BOOL rather than a 1-byte bool,
        /// which keeps WBys and Data at 4-byte-aligned offsets after it.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsGray;
        public int WBys;
        public IntPtr Data; // original image data; must be freed using ximgFreeImg
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;

        /// <summary>
        /// ByValArray with SizeConst = 1 embeds exactly one RGBQUAD after the header, giving 40 + 4
        /// = 44 bytes; colour-table entries beyond the first are not copied by the marshaller.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public RGBQUAD[] bmiColors;
    }

    /// <summary>
    /// The 40-byte Win32 BITMAPINFOHEADER, fields in native order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAPINFOHEADER
    {
        /// <summary>
        /// Under the Win32 bitmap format this holds the header's own size, 40 bytes, which readers
        /// use to tell header versions apart.
        /// </summary>
        public uint biSize;
        public int biWidth;
        /// <summary>
        /// Under the Win32 bitmap format a positive height means rows are stored bottom-up and a
        /// negative height means top-down.
        /// </summary>
        public int biHeight;
        public ushort biPlanes;
        /// <summary>
        /// Uncompressed rows are padded to a multiple of 4 bytes: stride = ((biWidth * biBitCount +
        /// 31) / 32) * 4. A 101-pixel-wide 24-bit image gives (2424 + 31) / 32 = 76, times 4 = 304
        /// bytes per row, not 303.
        /// </summary>
        public ushort biBitCount;
        public uint biCompression;
        /// <summary>
        /// Win32 allows this to be 0 for uncompressed BI_RGB data (biCompression 0), in which case
        /// the pixel size comes from stride times height.
        /// </summary>
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQUAD
    {
        /// <summary>
        /// Blue sits first in memory, the same byte order as PixelLayoutBGRA, so the four bytes of
        /// a 32-bit pixel line up field for field in either struct.
        /// </summary>
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
