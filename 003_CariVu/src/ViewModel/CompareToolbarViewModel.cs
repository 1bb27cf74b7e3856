/*
 * Backs a toolbar with two toggles: a modality filter flag and an expand/collapse-all switch for
 * media folders. Folder views report their expansion through the session service's
 * FolderStatusEvent. The toolbar keeps the latest report per sender and shows folders as expanded
 * only when all reports agree. Pressing the switch flips the flag and asks the session service to
 * expand or collapse everything. Cleanup detaches from the service event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CariVu.Services;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
    public class CompareToolbarViewModel : CariVuViewModelBase
    {
        /// <summary>
        /// Latest AllExpanded value per reporting sender; entries are overwritten, never removed.
        /// </summary>
        private readonly Dictionary<object, bool> _folderStates = new Dictionary<object, bool>();

        private readonly IApplicationSessionService _applicationSessionService;
        private ICommand _expandFolderCommand;
        private bool _filterOn;
        private bool _foldersExpanded;
        private ICommand _modalityCommand;

        public CompareToolbarViewModel(IApplicationSessionService applicationSessionService)
        {
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.FolderStatusEvent += ApplicationSessionServiceOnFolderStatusEvent;
        }

        public ICommand ModalityCommand => _modalityCommand ?? (_modalityCommand = new RelayCommand<bool>(ModalityClick));

        public bool FilterOn
        {
            get { return _filterOn; }
            set { Set(ref _filterOn, value); }
        }

        public bool FoldersExpanded
        {
            get { return _foldersExpanded; }
            set { Set(ref _foldersExpanded, value); }
        }

        public ICommand ExpandFolderCommand => _expandFolderCommand ?? (_expandFolderCommand = new RelayCommand<bool>(ExpandFolderClick));

        private void ApplicationSessionServiceOnFolderStatusEvent(object sender, FolderStatus folderStatus)
        {
            _folderStates[folderStatus.Sender] = folderStatus.AllExpanded;
            // Example: senders A=true and B=false give false; once B reports true, every entry is
            // true and the toolbar shows expanded. The entry is written before the check, so All
            // never runs on an empty dictionary.
            FoldersExpanded = _folderStates.Values.All(state => state);
        }

        /// <summary>
        /// The command parameter is the toggle's current state, so the stored value is its inverse.
        /// </summary>
        private void ModalityClick(bool obj)
        {
            FilterOn = !obj;
        }

        /// <summary>
        /// The flag is set first and then decides the bulk call: a parameter of false expands all,
        /// a parameter of true collapses all.
        /// </summary>
        private void ExpandFolderClick(bool obj)
        {
            FoldersExpanded = !obj;
            if (FoldersExpanded)
            {
                _applicationSessionService.ExpandAll();
            }
            else
            {
                _applicationSessionService.CollapseAll();
            }
        }

        public override void Cleanup()
        {
            // Without this detach the service's event keeps a reference to this view model.
            _applicationSessionService.FolderStatusEvent -= ApplicationSessionServiceOnFolderStatusEvent;
            base.Cleanup();
        }
    }
}
