/*
 * Exposes three bindable properties on a user control: a film-strip media collection, a folder
 * caption and the selected item. All three default to null and have no change callbacks, so the
 * control has no logic of its own and values move only through data binding.
 */
using System.Windows;
using System.Windows.Controls;
using CariVu.Model.Media;
using System.Collections.ObjectModel;


namespace CariVu.UserControls
{
    public class MediaFolderControl : UserControl
    {
        /// <summary>
        /// With an ObservableCollection, bound item lists update on Add and Remove without the
        /// property value changing. Assigning a new collection raises a property change instead.
        /// </summary>
        public static readonly DependencyProperty MediaProperty =
            DependencyProperty.Register("Media", typeof(ObservableCollection<FilmStripMedia>), typeof(MediaFolderControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty FolderTextProperty =
            DependencyProperty.Register("FolderText", typeof(string), typeof(MediaFolderControl),
                new PropertyMetadata(null));

        public ObservableCollection<FilmStripMedia> Media
        {
            get { return (ObservableCollection<FilmStripMedia>)GetValue(MediaProperty); }
            set { SetValue(MediaProperty, value); }
        }

        public string FolderText
        {
            get { return (string)GetValue(FolderTextProperty); }
            set { SetValue(FolderTextProperty, value); }
        }
        /// <summary>
        /// Nothing here requires SelectedMedia to be an item of Media, so callers or bindings keep
        /// the two consistent.
        /// </summary>
        public static readonly DependencyProperty SelectedMediaProperty =
            DependencyProperty.Register("SelectedMedia", typeof(FilmStripMedia), typeof(MediaFolderControl),
                new PropertyMetadata(null));

        public FilmStripMedia SelectedMedia
        {
            get { return (FilmStripMedia)GetValue(SelectedMediaProperty); }
            set { SetValue(SelectedMediaProperty, value); }
        }
    }
}
