/*
 * Implements the application session service with no behavior of its own. Every property is a
 * plain auto-property whose setter raises no PropertyChanged notification, none of the declared
 * events is raised anywhere in the class, and every method returns at once without touching its
 * arguments. Reading a property returns whatever was last assigned, or the type's default if
 * nothing was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CariVu.ViewModel;
using CariVu.Services;
using CariVu.Model.Media;

namespace CariVu.Design
{
    public class DesignApplicationSessionService : IApplicationSessionService, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool AllowMultiSelect { get; set; }

        public bool AcquireMode { get; set; }
        public bool VideoMode { get; set; }
        public bool DisplayOverlay { get; set; }
        public bool ShowingSettings { get; set; }

        public ToothHistoryFilter HistoryFilter { get; set; }
        public AcquiredMedia AcquiredMedia { get; set; }

        public event EventHandler<Action<IMedia>> AcquireVideoEvent;
        public event EventHandler CompleteVideoAcquireEvent;
        public event EventHandler CancelChangePatientEvent;
        public event EventHandler<ToothViewModel> DisplayHistoricalImagesEvent;
        public event EventHandler<VideoCommand> VideoCommandEvent;
        public event EventHandler PullStillEvent;
        public event EventHandler<IEnumerable<IMedia>> TeethReassignedEvent;
        public event EventHandler FolderExpanded;
        public event EventHandler ExpandAllFolders;
        public event EventHandler CollapseAllFolders;
        public event EventHandler<FolderStatus> FolderStatusEvent;

        #region Compare

        public IStillImage ComparisonImage { get; set; }

        #endregion Compare

        public IMedia PresentationMedia { get; set; }

        /// <summary>
        /// The callback is never invoked, so a caller that continues its work inside it will not
        /// proceed while this implementation is in use.
        /// </summary>
        public void AcquireVideo(Action<IMedia> callback)
        {
        }

        public void PullStill()
        {
        }

        #region Video

        public void CompleteVideoAcquire()
        {
        }

        #endregion

        public void CancelChangePatient()
        {
        }

        public void DisplayHistoricalImages(ToothViewModel tooth)
        {
        }

        /// <summary>
        /// Neither the action nor the callback is used, and VideoCommandEvent is not raised.
        /// </summary>
        public void SendVideoCommand(VideoControlAction action, Action callback)
        {
        }

        public void ReassignTeeth(IEnumerable<IMedia> Media)
        {
        }

        public void ExpandFolder()
        {
        }

        public void ExpandAll()
        {
        }

        public void CollapseAll()
        {
        }

        /// <summary>
        /// Both arguments are ignored and FolderStatusEvent is not raised, so listeners never
        /// receive a folder status.
        /// </summary>
        public void UpdateFolderStatus(object sender, bool allExpanded)
        {
        }      
    }
}
