// Stand-in for the camera's native driver wrapper (DiagnoIfLibrary / DiagnoIfExports). The real
// wrapper loads the native camera driver, a device library that cannot be had here. This one loads
// nothing: every call answers success without hardware (ints 0, bools true, read values 0), and
// DifCamSetCallback keeps the delegate so that button and holster events can be raised through it.
using System;

namespace CariVu.Algorithm.Core
{
    public static class DiagnoIfExports
    {
        /// <summary>
        /// Driver notification: the kind of event (button or holster) and its code.
        /// </summary>
        public delegate void CallbackFunc(int eventType, int eventCode);
    }

    public class DiagnoIfLibrary
    {
        /// <summary>
        /// The driver holds one callback for the process; null when none is set.
        /// </summary>
        public static DiagnoIfExports.CallbackFunc Callback { get; private set; }

        public void Load()
        {
        }

        public void Unload()
        {
        }

        public int DifCamDrvInitEx() => 0;

        public bool DifCamSetSlaveAddr(byte writeAddr, byte readAddr) => true;

        public bool DifCamIicWrite(ushort regAddr, ushort regData) => true;

        public bool DifCamIicRead(ushort regAddr, out ushort regData)
        {
            regData = 0;
            return true;
        }

        public bool DifSetRegister(ushort regAddr, ushort regData) => true;

        public bool DifGetRegister(ushort regAddr, out ushort regData)
        {
            regData = 0;
            return true;
        }

        public bool DifCamPa7ToGpoLowHigh(ushort lowHigh) => true;

        public int DifCamSetCallback(DiagnoIfExports.CallbackFunc callback)
        {
            Callback = callback;
            return 0;
        }

        public bool DifIspVgaResolutionCmd() => true;

        public int DifCamPreviewRun(IntPtr hWnd, int startX, int startY, int width, int height) => 0;

        public int DifCamPreviewStop(IntPtr hWnd) => 0;

        public int DifCamPreviewPause(bool onOff, bool enBlackMask) => 0;

        public float DifCamGetFps() => 30f;
    }
}
