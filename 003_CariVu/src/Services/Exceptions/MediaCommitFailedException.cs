using System;
using CariVu.Model.Media;

namespace CariVu.Services.Exceptions
{
    /// <summary>
    /// The practice software did not take a staged media item.
    /// </summary>
    public class MediaCommitFailedException : Exception
    {
        public MediaCommitFailedException(CacheMedia media) : base($"Committing {media.LocalPath} failed.")
        {
            Media = media;
        }

        public CacheMedia Media { get; }
    }
}
