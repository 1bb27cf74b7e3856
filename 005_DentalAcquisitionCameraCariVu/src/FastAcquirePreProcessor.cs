using System.Drawing;
using CariVu.Algorithm.Core;

namespace Dental.Acquisition.Camera.CariVu
{
    /// <summary>
    /// Unless the context asks for fast acquire, the processor only clears its Result.
    /// </summary>
    public class FastAcquirePreProcessor : IFramePreProcessor
    {
        /// <summary>
        /// This instance is static, so every processor shares one exposure tracker.
        /// </summary>
        static readonly AutoCameraExposure AutoCapture = new AutoCameraExposure();

        public string Name => "FastAcquireProcessor";

        public void Process(ref Bitmap frame, AcquisitionContext context)
        {
            if (!context.FastAcquire)
            {
                Result = null;
                return;
            }

            Bitmap fast;
            AutoCapture.ForCariVuDevice(frame, out fast);
            Result = fast;
        }

        public object Result { get; private set; }
    }
}
