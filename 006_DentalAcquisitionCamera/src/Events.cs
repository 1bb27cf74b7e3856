/*
 * Event argument types for camera button actions, errors, power changes and play/pause status;
 * each wraps one value set in its constructor and exposes it read-only.
 */
using System;
using Dental.Acquisition.Camera;

namespace Dental.Acquisition.Camera
{
    public class ButtonActionEventArgs : EventArgs
    {
        public ButtonActionEventArgs(CameraAction action)
        {
            Action = action;
        }
        public CameraAction Action { get; }
    }

    public class CameraErrorEventArgs : EventArgs
    {
        public CameraErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class CameraPowerEventArgs : EventArgs
    {
        /// <summary>
        /// Raised through OnPowerEvent, which updates the preview pause state from Status before
        /// handlers run.
        /// </summary>
        public CameraPowerEventArgs(CameraPowerStatus powerStatus)
        {
            Status = powerStatus;
        }
        public CameraPowerStatus Status { get; }

    }

    public class CameraStatusEventArgs : EventArgs
    {
        public CameraStatusEventArgs(CameraPlayPauseStatus status)
        {
            Status = status;
        }
        public CameraPlayPauseStatus Status { get; }
    }

  
}
