/*
 * Holds the per-frame acquisition settings: orientation, flips, current FDI tooth, guidance and
 * fast-acquire flags, and device name. BaseVideoSource obtains them through its context callback
 * and passes them to every processor.
 */
using System;

namespace Dental.Acquisition.Camera
{
    public class AcquisitionContext : ICloneable
    {
        public OrientationMode OrientationMode { get; set; }

        public bool FlippedView { get; set; }

        public bool ApplyFlipX { get; set; }

        public bool ApplyFlipY { get; set; }

        public int CurrentFdiToothNo { get; set; }

        public int GuidanceSensitivity { get; set; }

        public bool GuidanceEnabled { get; set; }

        public bool FastAcquire { get; set; }

        public string DeviceName { get; set; }

        public object Clone()
        {
            // Shallow copy: each property value is copied as it stands into a new object.
            return MemberwiseClone();
        }
    }
}
