/*
 * Adds Save, under a base path and image id, and Discard with its Discarded event, to IMedia.
 */
using System;

namespace CariVu.Model.Media
{
    public interface IMediaAcquisition : IMedia
    {
        void Discard();
        event EventHandler Discarded;
        void Save(string basePath, string imageId);
    }
}
