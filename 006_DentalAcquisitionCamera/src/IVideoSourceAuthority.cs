/*
 * A disposable owner of the observable list of currently available video sources.
 */
using System;
using System.Collections.ObjectModel;

namespace Dental.Acquisition.Camera
{
    public interface IVideoSourceAuthority : IDisposable
    {
        ObservableCollection<IVideoSource> VideoSources { get; }
    }
}
