/*
 * Groups film-strip entries under an optional folder label and raises MediaFolderEmpty whenever a
 * change other than an add leaves the collection empty, such as removing or clearing the last
 * entry. A folder with no label counts as unassigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using CariVu.ViewModel;

namespace CariVu.Model.Media
{
    public class MediaFolder
    {
        public MediaFolder(string folderText = null)
            : this(Enumerable.Empty<FilmStripMedia>(), folderText)
        {
        }

        public MediaFolder(IEnumerable<FilmStripMedia> media, string folderText = null)
        {
            Media = new ObservableCollection<FilmStripMedia>(media);
            // The handler is attached after the initial copy, so entries passed to the constructor
            // raise no event.
            Media.CollectionChanged += MediaCollectionChanged;
            FolderText = folderText;
        }

        public ObservableCollection<FilmStripMedia> Media { get; }

        public string FolderText { get; set; }

        public bool IsUnassigned => string.IsNullOrEmpty(FolderText);

        private void MediaCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An add can never empty the collection, so it is skipped.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                return;
            }
            if (((ObservableCollection<FilmStripMedia>)sender).Any())
            {
                return;
            }
            MediaFolderEmpty?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> MediaFolderEmpty;
    }
}
