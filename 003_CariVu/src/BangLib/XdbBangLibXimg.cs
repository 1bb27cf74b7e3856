using System;
using System.Text;

namespace CariVu.BangLib
{
    /// <summary>
    /// Signatures of the image exports that XdbBangLib binds by name. XimgOpen, XimgClose,
    /// XimgLoad, XimgLoadThumbnailEx, XimgFreeImg and the type, teeth, date and source getters are
    /// called by the project; the others are bound and never invoked, so their signatures follow
    /// their names and neighbours and are unverified against the library.
    /// </summary>
    public static class XdbBangLibXimg
    {
        public delegate bool XimgAddDicomDir(IntPtr xpat, string dicomDir);
        public delegate void XimgClose(IntPtr ximg);
        public delegate bool XimgDelete(IntPtr ximg);
        public delegate void XimgFreeImg(IntPtr img);

        /// <summary>
        /// dateTime receives yyyyMMddHHmmss.
        /// </summary>
        public delegate void XimgGetAcquisitionDateTime(IntPtr ximg, StringBuilder dateTime);
        public delegate XdbAuth XimgGetAuthenticity(IntPtr ximg);
        public delegate void XimgGetBlackWhite(IntPtr ximg, out int black, out int white);
        public delegate void XimgGetBrightnessInfo(IntPtr ximg, out int x1, out int y1, out int x2, out int y2, out int hue, out int saturation);
        public delegate void XimgGetComment(IntPtr ximg, StringBuilder comment);
        public delegate int XimgGetContrast(IntPtr ximg);
        public delegate void XimgGetCrownPos(IntPtr ximg, out int x, out int y);
        public delegate void XimgGetDimensions(IntPtr ximg, out int width, out int height);
        public delegate void XimgGetDisplayInfo(IntPtr ximg, out XdbVisbility visibility, out int xpos, out int ypos, out int orientation);
        public delegate void XimgGetFilePath(IntPtr ximg, StringBuilder path);
        public delegate int XimgGetObjects(IntPtr ximg, StringBuilder objects, int length);
        public delegate double XimgGetPixelSize(IntPtr ximg);
        public delegate int XimgGetSequenceNo(IntPtr ximg);
        public delegate void XimgGetSourceSystem(IntPtr ximg, StringBuilder sourceSystem);
        public delegate int XimgGetTeeth(IntPtr ximg);
        public delegate XdbImageType XimgGetType(IntPtr ximg);
        public delegate bool XimgHasAudioFile(IntPtr ximg);

        /// <summary>
        /// Returns an IMG* that XimgFreeImg releases, or zero.
        /// </summary>
        public delegate IntPtr XimgLoad(IntPtr ximg);
        public delegate IntPtr XimgLoadThumbnailAndData(IntPtr ximg, int size, out IntPtr img);
        public delegate IntPtr XimgLoadThumbnailEx(IntPtr ximg, int size, out int width, out int height);

        /// <summary>
        /// Opens one image of an open patient by its id; zero when there is none.
        /// </summary>
        public delegate IntPtr XimgOpen(IntPtr xpat, string imageId);
        public delegate void XimgSetAcquisitionDateTime(IntPtr ximg, string dateTime);
        public delegate void XimgSetBlackWhite(IntPtr ximg, int black, int white);
        public delegate void XimgSetBrightnessInfo(IntPtr ximg, int x1, int y1, int x2, int y2, int hue, int saturation);
        public delegate void XimgSetComment(IntPtr ximg, string comment);
        public delegate void XimgSetContrast(IntPtr ximg, int contrast);
        public delegate void XimgSetCrownPos(IntPtr ximg, int x, int y);
        public delegate void XimgSetDisplayInfo(IntPtr ximg, XdbVisbility visibility, int xpos, int ypos, int orientation);
        public delegate void XimgSetObjects(IntPtr ximg, string objects);
        public delegate void XimgSetSequenceNo(IntPtr ximg, int sequenceNo);
        public delegate void XimgSetSourceSystem(IntPtr ximg, string sourceSystem);
        public delegate void XimgSetTeeth(IntPtr ximg, int tooth);
        public delegate void XimgSetType(IntPtr ximg, XdbImageType type);
        public delegate bool XimgTryAddAudioFile(IntPtr ximg, string path);
        public delegate bool XimgTryExportFile(IntPtr ximg, string path);
        public delegate bool XimgTryExportThumbnail(IntPtr ximg, string path, int size);
        public delegate bool XimgTryGetSeriesInstanceUID(IntPtr ximg, StringBuilder uid);
        public delegate bool XimgTryGetSOPInstanceUID(IntPtr ximg, StringBuilder uid);
        public delegate bool XimgTryGetStudyInstanceUID(IntPtr ximg, StringBuilder uid);
        public delegate bool XimgTryOpenWithUID(IntPtr xpat, string uid, out IntPtr ximg);
    }
}
