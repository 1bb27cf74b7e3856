/*
 * Defines a templated thumbnail control whose look comes from a style keyed to its own type. It
 * has bindable inputs for one film-strip media item and two flags about its enclosing container.
 * The flags default to false and, like Media, have no change callbacks, so templates and bindings
 * read them directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace CariVu.UserControls
{
    public class MediaThumbnail : UserControl
    {
        public static readonly DependencyProperty MediaProperty =
            DependencyProperty.Register("Media", typeof(Model.Media.FilmStripMedia), typeof(MediaThumbnail),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ContainerExpandedProperty =
            DependencyProperty.Register("ContainerExpanded", typeof(bool), typeof(MediaThumbnail), new PropertyMetadata(false));

        public static readonly DependencyProperty ContainerOpenedProperty =
            DependencyProperty.Register("ContainerOpened", typeof(bool), typeof(MediaThumbnail), new PropertyMetadata(false));

        static MediaThumbnail()
        {
            // Overriding the default style key makes WPF look up a style keyed by MediaThumbnail
            // instead of the one for UserControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MediaThumbnail), new FrameworkPropertyMetadata(typeof(MediaThumbnail)));
        }
        public Model.Media.FilmStripMedia Media
        {
            get { return (Model.Media.FilmStripMedia)GetValue(MediaProperty); }
            set { SetValue(MediaProperty, value); }
        }

        public bool ContainerExpanded
        {
            // The bool cast is safe because the registered default is false, not null.
            get { return (bool)GetValue(ContainerExpandedProperty); }
            set { SetValue(ContainerExpandedProperty, value); }
        }

        public bool ContainerOpened
        {
            get { return (bool)GetValue(ContainerOpenedProperty); }
            set { SetValue(ContainerOpenedProperty, value); }
        }
        
    }
}
