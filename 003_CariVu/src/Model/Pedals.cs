using System;

namespace CariVu.Model
{
    /// <summary>
    /// Members are bit unions, e.g. CTSandRLSD 0x05 = CTS 0x01 | RLSD 0x04, and All 0x07 sets all
    /// three bits.
    /// </summary>
    [Flags]
    public enum ComSignalType
    {
        None = 0x00,
        CTS = 0x01,  // Will be used for Trigger is KA USB SW COM port
        DSR = 0x02,
        CTSandDSR = 0x03,
        RLSD = 0x04,
        CTSandRLSD = 0x05,
        DSRandRLSD = 0x06,
        All = 0x07
    }

    public enum PedalType
    {
        SingleDownUp,
        SingleDownOnly,
        DoubleMoveCapture,
        DoubleCaptureMove
    }
}
