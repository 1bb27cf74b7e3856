/*
 * Extends the media folder so that its film-strip items are built only the first time it is
 * expanded. Callers set MediaList and UseFDINotation beforehand. Expanding calls Initialize, which
 * labels each item with its tooth number in the chosen notation and fills the base collection
 * before the base expansion logic runs. Once a list has been processed, later expansions skip this
 * work.
 */
using System.Collections.Generic;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Castle.Core.Internal;
using Dental.Teeth.Utility;

namespace CariVu.ViewModel
{
    /// <summary>
    /// Only Initializes on demand. 
    /// </summary>
    public class VirtualizingMediaFolderViewModel : MediaFolderViewModel
    {
        private bool _initialized;
        private ToothNo _toothNo;
        private bool _useFDINotation;

        public VirtualizingMediaFolderViewModel(IPatientService patientService, IApplicationSessionService applicationSessionService) : base(patientService, applicationSessionService)
        {
        }

        public List<HistoricFilmStripMedia> MediaList { get; set; }

        public int ToothNum { get; set; }

        public bool UseFDINotation
        {
            get { return _useFDINotation; }
            set
            {
                Set(ref _useFDINotation, value);
                // The tooth formatter is created only here, so UseFDINotation must be set before
                // Initialize processes a non-empty list.
                _toothNo = new ToothNo(!UseFDINotation);
            }
        }

        public override bool IsExpanded
        {
            get { return base.IsExpanded; }
            set
            {
                if (value)
                {
                    // Initializing before the base setter lets the base loop assign a FolderState
                    // to the newly added items as well.
                    Initialize();
                }

                base.IsExpanded = value;
            }
        }

        public void Initialize()
        {
            // A null list leaves the folder uninitialized, so a later call can still run. Once a
            // list is processed, even an empty one, later changes to MediaList are ignored.
            if (_initialized || MediaList == null)
            {
                return;
            }

            var filmStrip = new List<FilmStripMedia>();
            foreach (var historicFilmStripMedia in MediaList)
            {
                // Overwrites each media item's Description with its tooth number formatted by the
                // notation chosen in UseFDINotation.
                historicFilmStripMedia.Media.Description = _toothNo.ToothToCountry(historicFilmStripMedia.Media.ToothNumber);
                filmStrip.Add(historicFilmStripMedia);
            }

            if (!filmStrip.IsNullOrEmpty())
            {
                _media.Populate(filmStrip);
            }

            _initialized = true;
        }
    }
}
