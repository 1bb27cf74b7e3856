using System;
using CariVu.Algorithm.Core;

namespace Dental.Acquisition.Camera.CariVu
{
    /// <summary>
    /// Hands the camera's button and holster notifications, which the driver reports through its
    /// callback, on as events. They are raised on the driver's thread. The driver's codes follow
    /// the order of CameraAction for a button and of CameraPowerStatus for the holster.
    /// </summary>
    class CariVuButtonInterop
    {
        internal const int ButtonEventType = 1;
        internal const int HolsterEventType = 2;

        // Held here so that the delegate given to the driver is not collected while installed.
        private readonly DiagnoIfExports.CallbackFunc _callback;

        public CariVuButtonInterop()
        {
            _callback = OnDriverEvent;
        }

        public event EventHandler<CameraPowerEventArgs> PowerEvent;

        public event EventHandler<ButtonActionEventArgs> Action;

        public event EventHandler<CameraErrorEventArgs> Error;

        /// <summary>
        /// Starts the driver and registers the callback; a failed start is reported through Error.
        /// </summary>
        public void InstallButtonAndHolster()
        {
            var status = DiagnoIf.DIF_camDrvInitEX();
            if (status != 0)
            {
                Error?.Invoke(this, new CameraErrorEventArgs(
                    new InvalidOperationException($"The camera driver failed to start (status {status}).")));
                return;
            }

            DiagnoIf.DIF_camSetCallback(_callback);
        }

        public void UninstallButtonAndHolster()
        {
            DiagnoIf.DIF_camSetCallback(null);
            DiagnoIf.DIF_camDrvClose();
        }

        private void OnDriverEvent(int eventType, int eventCode)
        {
            if (eventType == ButtonEventType && Enum.IsDefined(typeof(CameraAction), eventCode))
            {
                Action?.Invoke(this, new ButtonActionEventArgs((CameraAction) eventCode));
            }
            else if (eventType == HolsterEventType && Enum.IsDefined(typeof(CameraPowerStatus), eventCode))
            {
                PowerEvent?.Invoke(this, new CameraPowerEventArgs((CameraPowerStatus) eventCode));
            }
        }
    }
}
