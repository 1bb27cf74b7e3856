using System;

namespace CariVu.Services.Exceptions
{
    /// <summary>
    /// The practice software cannot do what was asked, such as taking a video.
    /// </summary>
    public class UnsupportedDataOperationException : Exception
    {
    }
}
