/*
 * A static facade over one shared DiagnoIfLibrary instance. Every method forwards its arguments to
 * the matching library call and returns that call's result unchanged. Only DIF_camDrvInitEX loads
 * the library and only DIF_camDrvClose unloads it, so driver init is the call that brings the
 * library in.
 */
using System;
using CariVu.Algorithm.Core;

namespace Dental.Acquisition.Camera.CariVu
{
    static class DiagnoIf
    {
        /// <summary>
        /// Static readonly, so all callers in the process share one library object and its load
        /// state.
        /// </summary>
        readonly static DiagnoIfLibrary Dll = new DiagnoIfLibrary();

        public static void DIF_camDrvClose()
        {
            Dll.Unload();
        }

        public static int DIF_camDrvInitEX()
        {
            // Load runs before the init export on every call.
            Dll.Load();
            return Dll.DifCamDrvInitEx();
        }

        public static bool DIF_camSetSlaveAddr(byte writeAddr, byte readAddr)
        {
            return Dll.DifCamSetSlaveAddr(writeAddr, readAddr);
        }

        public static bool DIF_camIICWrite(UInt16 wRegAddr, UInt16 wRegData)
        {
            return Dll.DifCamIicWrite(wRegAddr, wRegData);
        }

        /// <summary>
        /// The register value comes back through the out parameter, and the bool is returned from
        /// the library as is.
        /// </summary>
        public static bool DIF_camIICRead(UInt16 wRegAddr, out UInt16 wRegData)
        {
            return Dll.DifCamIicRead(wRegAddr, out wRegData);
        }

        public static bool DIF_SetRegister(UInt16 wRegAddr, UInt16 wRegData)
        {
            return Dll.DifSetRegister(wRegAddr, wRegData);
        }

        public static bool DIF_GetRegister(UInt16 reg, out UInt16 val)
        {
            return Dll.DifGetRegister(reg, out val);
        }

        public static bool DIF_camPA7toGPOLowHigh(UInt16 bLowHigh)
        {
            return Dll.DifCamPa7ToGpoLowHigh(bLowHigh);
        }

        public static int DIF_camSetCallback(DiagnoIfExports.CallbackFunc callback)
        {
            return Dll.DifCamSetCallback(callback);
        }

        public static bool DIF_ispVGAResolutionCmd()
        {
            return Dll.DifIspVgaResolutionCmd();
        }

        public static int DIF_camPreviewRun(IntPtr hWnd, int startX, int startY, int width, int height)
        {
            return Dll.DifCamPreviewRun(hWnd, startX, startY, width, height);
        }

        public static Int32 DIF_camPreviewStop(IntPtr hWnd)
        {
            return Dll.DifCamPreviewStop(hWnd);
        }

        /// <summary>
        /// CariVuVideoSource passes true to pause and false to continue, with the black-mask flag
        /// off in both cases.
        /// </summary>
        public static int DIF_camPreviewPause(bool onoff, bool enBlackMask)
        {
            return Dll.DifCamPreviewPause(onoff, enBlackMask);
        }

        public static float DIF_camGetFPS()
        {
            return Dll.DifCamGetFps();
        }
    }
}
