/*
 * Declares the shared session state that view models observe through INotifyPropertyChanged: mode
 * flags, the history filter, acquired and comparison media, and the media being presented. It also
 * declares command methods, several of which have an event with a matching argument type.
 * AcquireVideo and AcquireVideoEvent both use Action<IMedia>. DisplayHistoricalImages and
 * DisplayHistoricalImagesEvent both use ToothViewModel. ReassignTeeth and TeethReassignedEvent
 * both use IEnumerable<IMedia>.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dental.Acquisition.Camera;
using CariVu.Model;
using System.Collections.Concurrent;
using Dental.Acquisition;
using CariVu.Model.Media;
using CariVu.Services;
using CariVu.ViewModel;
using System.Windows.Media.Effects;
using GalaSoft.MvvmLight.Threading;

namespace CariVu.Services
{
    public enum VideoControlAction
    {
        Play,
        Pause,
        Back,
        RepeatOn,
        RepeatOff
    }

    public interface IApplicationSessionService : INotifyPropertyChanged
    {
        bool AllowMultiSelect { get; set; }

        bool AcquireMode { get; set; }

        bool VideoMode { get; set; }

        bool DisplayOverlay { get; set; }

        bool ShowingSettings { get; set; }

        ToothHistoryFilter HistoryFilter { get; set; }

        AcquiredMedia AcquiredMedia { get; set; }
       
        IStillImage ComparisonImage { get; set; }

        IMedia PresentationMedia { get; set; }
        
        void AcquireVideo(Action<IMedia> callback);

        void PullStill();
        
        void CompleteVideoAcquire();

        void CancelChangePatient();

        void DisplayHistoricalImages(ToothViewModel tooth);

        /// <summary>
        /// The caller passes a VideoControlAction and a callback, but VideoCommandEvent carries a
        /// separate VideoCommand type.
        /// </summary>
        void SendVideoCommand(VideoControlAction action, Action callback);
        
        void ReassignTeeth(IEnumerable<IMedia> Media);

        void ExpandFolder();

        void ExpandAll();

        void CollapseAll();

        /// <summary>
        /// Takes a sender and an allExpanded flag, while FolderStatusEvent carries a FolderStatus
        /// value instead.
        /// </summary>
        void UpdateFolderStatus(object sender, bool allExpanded);

        event EventHandler<Action<IMedia>> AcquireVideoEvent;

        event EventHandler CompleteVideoAcquireEvent;
        
        event EventHandler CancelChangePatientEvent;
        
        event EventHandler<ToothViewModel> DisplayHistoricalImagesEvent;

        event EventHandler<VideoCommand> VideoCommandEvent;

        event EventHandler PullStillEvent;
        
        event EventHandler<IEnumerable<IMedia>> TeethReassignedEvent;
        
        event EventHandler FolderExpanded;
        
        event EventHandler ExpandAllFolders;

        event EventHandler CollapseAllFolders;
        
        event EventHandler<FolderStatus> FolderStatusEvent;
    }

}
