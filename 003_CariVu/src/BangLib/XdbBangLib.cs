/*
 * Loads the BangLib native DLL at runtime and exposes its exported functions as typed delegate
 * properties that other code, such as BangLibImage through IBangLib, calls directly. The
 * constructor loads the module, resolves every export by name through LoadFunction, initializes
 * the library with the working directory, and then opens the XDB in write mode, keeping the handle
 * in Xdb. An export that cannot be found leaves its property null instead of failing construction.
 * Dispose, or the finalizer, closes the XDB handle first and then unloads the module, zeroing each
 * handle so the cleanup runs at most once.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CariVu.BangLib.Model;

namespace CariVu.BangLib
{
    public class XdbBangLib : IBangLib, IDisposable
    {
        /// <summary>
        /// Module handle returned by LoadLibrary. It is nonzero from successful construction until
        /// Dispose frees the library, and every delegate below points into this module's code, so
        /// they are usable only while it stays loaded.
        /// </summary>
        private nint _hModule;

        /// <summary>
        /// Handle returned by XdbOpen in the constructor. Dispose passes it to XdbClose and then
        /// resets it to zero.
        /// </summary>
        public nint Xdb
        {
            // The public getter lets callers pass the open handle to the Xdb functions that expect
            // it.
            get;
            // Only this class changes the handle: the constructor sets it and Dispose clears it.
            private set;
        }

        #region BangLib DLL Functions

        /// <summary>
        /// These three are kept private because only the constructor and Dispose call them, so
        /// outside code cannot re-initialize, reopen or close the shared handle.
        /// </summary>
        private readonly XdbBangLibXdb.XdbInit XdbInit;
        private readonly XdbBangLibXdb.XdbOpen XdbOpen;
        private readonly XdbBangLibXdb.XdbClose XdbClose;

        /// <summary>
        /// Each public delegate is assigned once in the constructor and never changes afterwards. A
        /// property is null if the DLL lacks that export or it failed to bind, so callers of rarely
        /// present functions should check for null first.
        /// </summary>
        public XdbBangLibXpat.XpatOpen XpatOpen { get; }
        public XdbBangLibXpat.XpatUpdate XpatUpdate { get; }
        public XdbBangLibXpat.XpatClose XpatClose { get; }
        public XdbBangLibXpat.XpatGetPatientInfo XpatGetPatientInfo { get; }
        public XdbBangLibXpat.XpatSetPatientInfo XpatSetPatientInfo { get; }
        public XdbBangLibXpat.XpatGetViewInfo XpatGetViewInfo { get; }
        public XdbBangLibXpat.XpatSetViewInfo XpatSetViewInfo { get; }
        public XdbBangLibXpat.XpatGetInsuranceInfo XpatGetInsuranceInfo { get; }
        public XdbBangLibXpat.XpatSetInsuranceInfo XpatSetInsuranceInfo { get; }
        public XdbBangLibXpat.XpatTryAddFile XpatTryAddFile { get; }
        public XdbBangLibXpat.XpatListFiles XpatListFiles { get; }
        public XdbBangLibXpat.XpatTryGetFileName XpatTryGetFileName { get; }
        public XdbBangLibXpat.XpatTryUpdateFile XpatTryUpdateFile { get; }
        public XdbBangLibXpat.XpatTryRemoveFile XpatTryRemoveFile { get; }
        public XdbBangLibXpat.XpatTryListChangedImageIds XpatTryListChangedImageIds { get; }
        public XdbBangLibXpat.XpatTryAddImage XpatTryAddImage { get; }
        public XdbBangLibXpat.XpatTryAddImageWithUID XpatTryAddImageWithUID { get; }
        public XdbBangLibXpat.XpatTryAddImageDIB XpatTryAddImageDIB { get; }
        public XdbBangLibXpat.XpatTryAddImageDIBWithUID XpatTryAddImageDIBWithUID { get; }
        public XdbBangLibXpat.XpatTryAddImageFile XpatTryAddImageFile { get; }
        public XdbBangLibXpat.XpatTryAddImageFileWithUID XpatTryAddImageFileWithUID { get; }
        public XdbBangLibXpat.XpatTryAddVideoFiles XpatTryAddVideoFiles { get; }
        public XdbBangLibXpat.XpatWasImageAdded XpatWasImageAdded { get; }
        public XdbBangLibXpat.XpatWasImageUidAdded XpatWasImageUidAdded { get; }
        public XdbBangLibXpat.XpatHasPhotoIdFile XpatHasPhotoIdFile { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImage XpatTryAddOriginalImage { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImageWithUID XpatTryAddOriginalImageWithUID { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImageDIB XpatTryAddOriginalImageDIB { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImageDIBWithUID XpatTryAddOriginalImageDIBWithUID { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImageFile XpatTryAddOriginalImageFile { get; }
        public XdbBangLibXpat.XpatTryAddOriginalImageFileWithUID XpatTryAddOriginalImageFileWithUID { get; }
        public XdbBangLibXpat.XpatTryFindImage XpatTryFindImage { get; }
        public XdbBangLibXpat.XpatTryFindImageUID XpatTryFindImageUID { get; }

        /// <summary>
        /// BangLibImage uses XimgClose to release its image handle, XimgLoad and
        /// XimgLoadThumbnailEx to obtain pixel buffers, and XimgFreeImg to release those buffers.
        /// </summary>
        public XdbBangLibXimg.XimgAddDicomDir XimgAddDicomDir { get; }
        public XdbBangLibXimg.XimgClose XimgClose { get; }
        public XdbBangLibXimg.XimgDelete XimgDelete { get; }
        public XdbBangLibXimg.XimgFreeImg XimgFreeImg { get; }
        public XdbBangLibXimg.XimgGetAcquisitionDateTime XimgGetAcquisitionDateTime { get; }
        public XdbBangLibXimg.XimgGetAuthenticity XimgGetAuthenticity { get; }
        public XdbBangLibXimg.XimgGetBlackWhite XimgGetBlackWhite { get; }
        public XdbBangLibXimg.XimgGetBrightnessInfo XimgGetBrightnessInfo { get; }
        public XdbBangLibXimg.XimgGetComment XimgGetComment { get; }
        public XdbBangLibXimg.XimgGetContrast XimgGetContrast { get; }
        public XdbBangLibXimg.XimgGetCrownPos XimgGetCrownPos { get; }
        public XdbBangLibXimg.XimgGetDimensions XimgGetDimensions { get; }
        public XdbBangLibXimg.XimgGetDisplayInfo XimgGetDisplayInfo { get; }
        public XdbBangLibXimg.XimgGetFilePath XimgGetFilePath { get; }
        public XdbBangLibXimg.XimgGetObjects XimgGetObjects { get; }
        public XdbBangLibXimg.XimgGetPixelSize XimgGetPixelSize { get; }
        public XdbBangLibXimg.XimgGetSequenceNo XimgGetSequenceNo { get; }
        public XdbBangLibXimg.XimgGetSourceSystem XimgGetSourceSystem { get; }
        public XdbBangLibXimg.XimgGetTeeth XimgGetTeeth { get; }
        public XdbBangLibXimg.XimgGetType XimgGetType { get; }
        public XdbBangLibXimg.XimgHasAudioFile XimgHasAudioFile { get; }
        public XdbBangLibXimg.XimgLoad XimgLoad { get; }
        public XdbBangLibXimg.XimgLoadThumbnailAndData XimgLoadThumbnailAndData { get; }
        public XdbBangLibXimg.XimgLoadThumbnailEx XimgLoadThumbnailEx { get; }
        public XdbBangLibXimg.XimgOpen XimgOpen { get; }
        public XdbBangLibXimg.XimgSetAcquisitionDateTime XimgSetAcquisitionDateTime { get; }
        public XdbBangLibXimg.XimgSetBlackWhite XimgSetBlackWhite { get; }
        public XdbBangLibXimg.XimgSetBrightnessInfo XimgSetBrightnessInfo { get; }
        public XdbBangLibXimg.XimgSetComment XimgSetComment { get; }
        public XdbBangLibXimg.XimgSetContrast XimgSetContrast { get; }
        public XdbBangLibXimg.XimgSetCrownPos XimgSetCrownPos { get; }
        public XdbBangLibXimg.XimgSetDisplayInfo XimgSetDisplayInfo { get; }
        public XdbBangLibXimg.XimgSetObjects XimgSetObjects { get; }
        public XdbBangLibXimg.XimgSetSequenceNo XimgSetSequenceNo { get; }
        public XdbBangLibXimg.XimgSetSourceSystem XimgSetSourceSystem { get; }
        public XdbBangLibXimg.XimgSetTeeth XimgSetTeeth { get; }
        public XdbBangLibXimg.XimgSetType XimgSetType { get; }
        public XdbBangLibXimg.XimgTryAddAudioFile XimgTryAddAudioFile { get; }
        public XdbBangLibXimg.XimgTryExportFile XimgTryExportFile { get; }
        public XdbBangLibXimg.XimgTryExportThumbnail XimgTryExportThumbnail { get; }
        public XdbBangLibXimg.XimgTryGetSeriesInstanceUID XimgTryGetSeriesInstanceUID { get; }
        public XdbBangLibXimg.XimgTryGetSOPInstanceUID XimgTryGetSOPInstanceUID { get; }
        public XdbBangLibXimg.XimgTryGetStudyInstanceUID XimgTryGetStudyInstanceUID { get; }
        public XdbBangLibXimg.XimgTryOpenWithUID XimgTryOpenWithUID { get; }

        /// <summary>
        /// Database-level functions. Several of them, such as the getters for practice data,
        /// presumably write into StringBuilder buffers created with Param.
        /// </summary>
        public XdbBangLibXdb.XdbAddProvider XdbAddProvider { get; }
        public XdbBangLibXdb.XdbAddReferrer XdbAddReferrer { get; }
        public XdbBangLibXdb.XdbBrowse XdbBrowse { get; }
        public XdbBangLibXdb.XdbDeleteProvider XdbDeleteProvider { get; }
        public XdbBangLibXdb.XdbDeleteReferrer XdbDeleteReferrer { get; }
        public XdbBangLibXdb.XdbGetDataFolderRoot XdbGetDataFolderRoot { get; }
        public XdbBangLibXdb.XdbGetPracticeAddress XdbGetPracticeAddress { get; }
        public XdbBangLibXdb.XdbGetPracticeName XdbGetPracticeName { get; }
        public XdbBangLibXdb.XdbGetPracticePhone XdbGetPracticePhone { get; }
        public XdbBangLibXdb.XdbListActivePatients XdbListActivePatients { get; }
        public XdbBangLibXdb.XdbListPatientIds XdbListPatientIds { get; }
        public XdbBangLibXdb.XdbListProviderIds XdbListProviderIds { get; }
        public XdbBangLibXdb.XdbListReferrerIds XdbListReferrerIds { get; }
        public XdbBangLibXdb.XdbSetPracticeAddress XdbSetPracticeAddress { get; }
        public XdbBangLibXdb.XdbSetPracticeName XdbSetPracticeName { get; }
        public XdbBangLibXdb.XdbSetPracticePhone XdbSetPracticePhone { get; }
        public XdbBangLibXdb.XdbSetProviderInfo XdbSetProviderInfo { get; }
        public XdbBangLibXdb.XdbSetReferrerInfo XdbSetReferrerInfo { get; }
        public XdbBangLibXdb.XdbTestComponentRegistered XdbTestComponentRegistered { get; }
        public XdbBangLibXdb.XdbTryGetPatientInfo XdbTryGetPatientInfo { get; }
        public XdbBangLibXdb.XdbTryGetProviderInfo XdbTryGetProviderInfo { get; }
        public XdbBangLibXdb.XdbTryGetReferrerInfo XdbTryGetReferrerInfo { get; }
        public XdbBangLibXdb.XdbTryRegisterComponent XdbTryRegisterComponent { get; }
        #endregion

        #region Import Methods from Kernel32 to Load and Release the BangLib DLL

        /// <summary>
        /// With the default ANSI marshalling, the file name and procedure name are passed as
        /// single-byte strings, which is the form GetProcAddress needs for export names.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern nint LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll")]
        static extern nint GetProcAddress(nint hModule, string procedureName);

        /// <summary>
        /// Called only from Dispose, after the XDB handle has been closed.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(nint hModule);

        #endregion

        /// <summary>
        /// The DLL path is built as workingDir, a backslash, and then dll. For example, workingDir
        /// "D:\Imaging" and dll "lib.dll" give "D:\Imaging\lib.dll". The same workingDir is later
        /// passed to XdbInit.
        /// </summary>
        public XdbBangLib(string workingDir, string dll)
        {
            //Load the DLL.
            _hModule = LoadLibrary($@"{workingDir}\{dll}");

            // On a failed load no delegates are resolved and no handle is opened, so the object is
            // never constructed and has nothing to clean up.
            if (_hModule == IntPtr.Zero)
                throw new InvalidOperationException($"The file \"{dll}\" could not be loaded.");

            #region Copy the Pointers to the BangLib in this Class
            // Every export is resolved before the initialization region below, because XdbInit and
            // XdbOpen are themselves delegates obtained here. The lookup order within this block
            // has no effect on the result.
            XimgAddDicomDir = LoadFunction<XdbBangLibXimg.XimgAddDicomDir>("XimgAddDicomDir");
            XimgClose = LoadFunction<XdbBangLibXimg.XimgClose>("XimgClose");
            XimgDelete = LoadFunction<XdbBangLibXimg.XimgDelete>("XimgDelete");
            XimgFreeImg = LoadFunction<XdbBangLibXimg.XimgFreeImg>("XimgFreeImg");
            XimgGetAcquisitionDateTime = LoadFunction<XdbBangLibXimg.XimgGetAcquisitionDateTime>("XimgGetAcquisitionDateTime");
            XimgGetAuthenticity = LoadFunction<XdbBangLibXimg.XimgGetAuthenticity>("XimgGetAuthenticity");
            XimgGetBlackWhite = LoadFunction<XdbBangLibXimg.XimgGetBlackWhite>("XimgGetBlackWhite");
            XimgGetBrightnessInfo = LoadFunction<XdbBangLibXimg.XimgGetBrightnessInfo>("XimgGetBrightnessInfo");
            XimgGetComment = LoadFunction<XdbBangLibXimg.XimgGetComment>("XimgGetComment");
            XimgGetContrast = LoadFunction<XdbBangLibXimg.XimgGetContrast>("XimgGetContrast");
            XimgGetCrownPos = LoadFunction<XdbBangLibXimg.XimgGetCrownPos>("XimgGetCrownPos");
            XimgGetDimensions = LoadFunction<XdbBangLibXimg.XimgGetDimensions>("XimgGetDimensions");
            XimgGetDisplayInfo = LoadFunction<XdbBangLibXimg.XimgGetDisplayInfo>("XimgGetDisplayInfo");
            XimgGetFilePath = LoadFunction<XdbBangLibXimg.XimgGetFilePath>("XimgGetFilePath");
            XimgGetObjects = LoadFunction<XdbBangLibXimg.XimgGetObjects>("XimgGetObjects");
            XimgGetPixelSize = LoadFunction<XdbBangLibXimg.XimgGetPixelSize>("XimgGetPixelSize");
            XimgGetSequenceNo = LoadFunction<XdbBangLibXimg.XimgGetSequenceNo>("XimgGetSequenceNo");
            XimgGetSourceSystem = LoadFunction<XdbBangLibXimg.XimgGetSourceSystem>("XimgGetSourceSystem");
            XimgGetTeeth = LoadFunction<XdbBangLibXimg.XimgGetTeeth>("XimgGetTeeth");
            XimgGetType = LoadFunction<XdbBangLibXimg.XimgGetType>("XimgGetType");
            XimgHasAudioFile = LoadFunction<XdbBangLibXimg.XimgHasAudioFile>("XimgHasAudioFile");
            XimgLoad = LoadFunction<XdbBangLibXimg.XimgLoad>("XimgLoad");
            XimgLoadThumbnailAndData = LoadFunction<XdbBangLibXimg.XimgLoadThumbnailAndData>("XimgLoadThumbnailAndData");
            XimgLoadThumbnailEx = LoadFunction<XdbBangLibXimg.XimgLoadThumbnailEx>("XimgLoadThumbnailEx");
            XimgOpen = LoadFunction<XdbBangLibXimg.XimgOpen>("XimgOpen");
            XimgSetAcquisitionDateTime = LoadFunction<XdbBangLibXimg.XimgSetAcquisitionDateTime>("XimgSetAcquisitionDateTime");
            XimgSetBlackWhite = LoadFunction<XdbBangLibXimg.XimgSetBlackWhite>("XimgSetBlackWhite");
            XimgSetBrightnessInfo = LoadFunction<XdbBangLibXimg.XimgSetBrightnessInfo>("XimgSetBrightnessInfo");
            XimgSetComment = LoadFunction<XdbBangLibXimg.XimgSetComment>("XimgSetComment");
            XimgSetContrast = LoadFunction<XdbBangLibXimg.XimgSetContrast>("XimgSetContrast");
            XimgSetCrownPos = LoadFunction<XdbBangLibXimg.XimgSetCrownPos>("XimgSetCrownPos");
            XimgSetDisplayInfo = LoadFunction<XdbBangLibXimg.XimgSetDisplayInfo>("XimgSetDisplayInfo");
            XimgSetObjects = LoadFunction<XdbBangLibXimg.XimgSetObjects>("XimgSetObjects");
            XimgSetSequenceNo = LoadFunction<XdbBangLibXimg.XimgSetSequenceNo>("XimgSetSequenceNo");
            XimgSetSourceSystem = LoadFunction<XdbBangLibXimg.XimgSetSourceSystem>("XimgSetSourceSystem");
            XimgSetTeeth = LoadFunction<XdbBangLibXimg.XimgSetTeeth>("XimgSetTeeth");
            XimgSetType = LoadFunction<XdbBangLibXimg.XimgSetType>("XimgSetType");
            XimgTryAddAudioFile = LoadFunction<XdbBangLibXimg.XimgTryAddAudioFile>("XimgTryAddAudioFile");
            XimgTryExportFile = LoadFunction<XdbBangLibXimg.XimgTryExportFile>("XimgTryExportFile");
            XimgTryExportThumbnail = LoadFunction<XdbBangLibXimg.XimgTryExportThumbnail>("XimgTryExportThumbnail");
            XimgTryGetSeriesInstanceUID = LoadFunction<XdbBangLibXimg.XimgTryGetSeriesInstanceUID>("XimgTryGetSeriesInstanceUID");
            XimgTryGetSOPInstanceUID = LoadFunction<XdbBangLibXimg.XimgTryGetSOPInstanceUID>("XimgTryGetSOPInstanceUID");
            XimgTryGetStudyInstanceUID = LoadFunction<XdbBangLibXimg.XimgTryGetStudyInstanceUID>("XimgTryGetStudyInstanceUID");
            XimgTryOpenWithUID = LoadFunction<XdbBangLibXimg.XimgTryOpenWithUID>("XimgTryOpenWithUID");

            XpatOpen = LoadFunction<XdbBangLibXpat.XpatOpen>("XpatOpen");
            XpatUpdate = LoadFunction<XdbBangLibXpat.XpatUpdate>("XpatUpdate");
            XpatClose = LoadFunction<XdbBangLibXpat.XpatClose>("XpatClose");
            XpatGetPatientInfo = LoadFunction<XdbBangLibXpat.XpatGetPatientInfo>("XpatGetPatientInfo");
            XpatSetPatientInfo = LoadFunction<XdbBangLibXpat.XpatSetPatientInfo>("XpatSetPatientInfo");
            XpatGetViewInfo = LoadFunction<XdbBangLibXpat.XpatGetViewInfo>("XpatGetViewInfo");
            XpatSetViewInfo = LoadFunction<XdbBangLibXpat.XpatSetViewInfo>("XpatSetViewInfo");
            XpatGetInsuranceInfo = LoadFunction<XdbBangLibXpat.XpatGetInsuranceInfo>("XpatGetInsuranceInfo");
            XpatSetInsuranceInfo = LoadFunction<XdbBangLibXpat.XpatSetInsuranceInfo>("XpatSetInsuranceInfo");
            XpatTryAddFile = LoadFunction<XdbBangLibXpat.XpatTryAddFile>("XpatTryAddFile");
            XpatListFiles = LoadFunction<XdbBangLibXpat.XpatListFiles>("XpatListFiles");
            XpatTryGetFileName = LoadFunction<XdbBangLibXpat.XpatTryGetFileName>("XpatTryGetFileName");
            XpatTryUpdateFile = LoadFunction<XdbBangLibXpat.XpatTryUpdateFile>("XpatTryUpdateFile");
            XpatTryRemoveFile = LoadFunction<XdbBangLibXpat.XpatTryRemoveFile>("XpatTryRemoveFile");
            XpatTryListChangedImageIds = LoadFunction<XdbBangLibXpat.XpatTryListChangedImageIds>("XpatTryListChangedImageIds");
            XpatTryAddImage = LoadFunction<XdbBangLibXpat.XpatTryAddImage>("XpatTryAddImage");
            XpatTryAddImageWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddImageWithUID>("XpatTryAddImageWithUID");
            XpatTryAddImageDIB = LoadFunction<XdbBangLibXpat.XpatTryAddImageDIB>("XpatTryAddImageDIB");
            XpatTryAddImageDIBWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddImageDIBWithUID>("XpatTryAddImageDIBWithUID");
            XpatTryAddImageFile = LoadFunction<XdbBangLibXpat.XpatTryAddImageFile>("XpatTryAddImageFile");
            XpatTryAddImageFileWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddImageFileWithUID>("XpatTryAddImageFileWithUID");
            XpatTryAddVideoFiles = LoadFunction<XdbBangLibXpat.XpatTryAddVideoFiles>("XpatTryAddVideoFiles");
            XpatWasImageAdded = LoadFunction<XdbBangLibXpat.XpatWasImageAdded>("XpatWasImageAdded");
            XpatWasImageUidAdded = LoadFunction<XdbBangLibXpat.XpatWasImageUidAdded>("XpatWasImageUidAdded");
            XpatHasPhotoIdFile = LoadFunction<XdbBangLibXpat.XpatHasPhotoIdFile>("XpatHasPhotoIdFile");
            XpatTryAddOriginalImage = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImage>("XpatTryAddOriginalImage");
            XpatTryAddOriginalImageWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImageWithUID>("XpatTryAddOriginalImageWithUID");
            XpatTryAddOriginalImageDIB = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImageDIB>("XpatTryAddOriginalImageDIB");
            XpatTryAddOriginalImageDIBWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImageDIBWithUID>("XpatTryAddOriginalImageDIBWithUID");
            XpatTryAddOriginalImageFile = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImageFile>("XpatTryAddOriginalImageFile");
            XpatTryAddOriginalImageFileWithUID = LoadFunction<XdbBangLibXpat.XpatTryAddOriginalImageFileWithUID>("XpatTryAddOriginalImageFileWithUID");
            XpatTryFindImage = LoadFunction<XdbBangLibXpat.XpatTryFindImage>("XpatTryFindImage");
            XpatTryFindImageUID = LoadFunction<XdbBangLibXpat.XpatTryFindImageUID>("XpatTryFindImageUID");

            XdbAddProvider = LoadFunction<XdbBangLibXdb.XdbAddProvider>("XdbAddProvider");
            XdbAddReferrer = LoadFunction<XdbBangLibXdb.XdbAddReferrer>("XdbAddReferrer");
            XdbBrowse = LoadFunction<XdbBangLibXdb.XdbBrowse>("XdbBrowse");
            XdbClose = LoadFunction<XdbBangLibXdb.XdbClose>("XdbClose");
            XdbDeleteProvider = LoadFunction<XdbBangLibXdb.XdbDeleteProvider>("XdbDeleteProvider");
            XdbDeleteReferrer = LoadFunction<XdbBangLibXdb.XdbDeleteReferrer>("XdbDeleteReferrer");
            XdbGetDataFolderRoot = LoadFunction<XdbBangLibXdb.XdbGetDataFolderRoot>("XdbGetDataFolderRoot");
            XdbGetPracticeAddress = LoadFunction<XdbBangLibXdb.XdbGetPracticeAddress>("XdbGetPracticeAddress");
            XdbGetPracticeName = LoadFunction<XdbBangLibXdb.XdbGetPracticeName>("XdbGetPracticeName");
            XdbGetPracticePhone = LoadFunction<XdbBangLibXdb.XdbGetPracticePhone>("XdbGetPracticePhone");
            // XdbInit must resolve successfully, because the constructor calls it below without a
            // null check.
            XdbInit = LoadFunction<XdbBangLibXdb.XdbInit>("XdbInit");
            XdbListActivePatients = LoadFunction<XdbBangLibXdb.XdbListActivePatients>("XdbListActivePatients");
            XdbListPatientIds = LoadFunction<XdbBangLibXdb.XdbListPatientIds>("XdbListPatientIds");
            XdbListProviderIds = LoadFunction<XdbBangLibXdb.XdbListProviderIds>("XdbListProviderIds");
            XdbListReferrerIds = LoadFunction<XdbBangLibXdb.XdbListReferrerIds>("XdbListReferrerIds");
            // XdbOpen is likewise invoked unconditionally below. If either export is missing, its
            // delegate is null, the call throws, and construction fails after the module has
            // already been loaded.
            XdbOpen = LoadFunction<XdbBangLibXdb.XdbOpen>("XdbOpen");
            XdbSetPracticeAddress = LoadFunction<XdbBangLibXdb.XdbSetPracticeAddress>("XdbSetPracticeAddress");
            XdbSetPracticeName = LoadFunction<XdbBangLibXdb.XdbSetPracticeName>("XdbSetPracticeName");
            XdbSetPracticePhone = LoadFunction<XdbBangLibXdb.XdbSetPracticePhone>("XdbSetPracticePhone");
            XdbSetProviderInfo = LoadFunction<XdbBangLibXdb.XdbSetProviderInfo>("XdbSetProviderInfo");
            XdbSetReferrerInfo = LoadFunction<XdbBangLibXdb.XdbSetReferrerInfo>("XdbSetReferrerInfo");
            XdbTestComponentRegistered = LoadFunction<XdbBangLibXdb.XdbTestComponentRegistered>("XdbTestComponentRegistered");
            XdbTryGetPatientInfo = LoadFunction<XdbBangLibXdb.XdbTryGetPatientInfo>("XdbTryGetPatientInfo");
            XdbTryGetProviderInfo = LoadFunction<XdbBangLibXdb.XdbTryGetProviderInfo>("XdbTryGetProviderInfo");
            XdbTryGetReferrerInfo = LoadFunction<XdbBangLibXdb.XdbTryGetReferrerInfo>("XdbTryGetReferrerInfo");
            XdbTryRegisterComponent = LoadFunction<XdbBangLibXdb.XdbTryRegisterComponent>("XdbTryRegisterComponent"); 
            #endregion

            #region Initialize BangLib

            //Initialize the BangLib DLL.
            XdbInit(workingDir, "SYDAVIA", "<XDB_INIT_KEY>");

            //Open the BangLib XDB file.
            var param = Param();
            // The open call receives an empty buffer with a capacity of 256 characters from
            // Param(). XDB_WRITE selects write mode, and the returned handle becomes the shared
            // Xdb used by later calls and closed by Dispose.
            Xdb = XdbOpen(param, XdbOpenMode.XDB_WRITE);

            #endregion
        }

        /// <summary>
        /// Creates a string buffer for native calls, preloaded with str and sized with the default
        /// capacity of BANGLIB_STR_LENGTH. The native side can read the initial text and write
        /// results back in place. With no argument it starts empty, as in the constructor's XdbOpen
        /// call.
        /// </summary>
        public static StringBuilder Param(string str = "")
        {
            return new StringBuilder(str, XDbConstants.BANGLIB_STR_LENGTH);
        }
        /// <summary>
        /// Use this overload when a native call needs a buffer larger or smaller than the
        /// 256-character default. The buffer starts empty.
        /// </summary>
        public static StringBuilder Param(int capacity)
        {
            return new StringBuilder(capacity);
        }

        /// <summary>
        /// Looks up an export by name in the loaded module and wraps its address as a delegate of
        /// type T. A zero address logs the name to the console and returns null. Any exception
        /// while binding, such as T not being a delegate type whose signature can be marshalled, is
        /// also logged and returns null. A single bad export therefore never aborts construction,
        /// and the problem only surfaces when that property is used.
        /// </summary>
        private T LoadFunction<T>(string name)
            where T : class
        {
            try
            {
                var pAddressOfFunctionToCall = GetProcAddress(_hModule, name);
                if (pAddressOfFunctionToCall == IntPtr.Zero)
                {
                    Console.WriteLine($@"Function not defined in BangLib ""{name}""");
                    return default;
                }
                // GetDelegateForFunctionPointer returns a plain Delegate, and the "as" cast turns
                // it into T. The class constraint on T is what allows that cast.
                return Marshal.GetDelegateForFunctionPointer(pAddressOfFunctionToCall, typeof(T)) as T;
            }
            catch (Exception unexpectedException)
            {
                Console.WriteLine($@"Error loading function ""{name}"", {unexpectedException}");
                return default;
            }
        }

        //Destructor.
        ~XdbBangLib()
        {
            // Runs only when Dispose was never called, so that the XDB handle and the module are
            // still released.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from running the same cleanup a second
            // time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The order matters: XdbClose lives inside the module, so the handle must be closed before
        /// FreeLibrary unloads the code it points to. Each handle is zeroed after release, so a
        /// repeated call does nothing. Both paths, managed dispose and finalizer, do identical
        /// work.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (Xdb != IntPtr.Zero)
            {
                // XdbClose is called without a null check. A nonzero Xdb only exists if
                // construction reached XdbOpen, which in turn needed the Xdb exports to resolve.
                XdbClose(Xdb);
                Xdb = IntPtr.Zero;
            }

            if (_hModule != IntPtr.Zero)
            {
                // After this call, every delegate property refers to unloaded code, so none of
                // them may be invoked once the object is disposed.
                FreeLibrary(_hModule);
                _hModule = IntPtr.Zero;
            }
        }
    }

    public class XDbConstants
    {
        /// <summary>
        /// Default character capacity that Param gives to string buffers exchanged with the
        /// library.
        /// </summary>
        public const int BANGLIB_STR_LENGTH = 256;
    }
}
