/*
 * Internal templated control that accepts any IMedia through a bindable Media property. Its static
 * constructor redirects default style lookup to a style keyed by MediaViewer, so that template
 * decides how the media is shown.
 */
using CariVu.Model.Media;
using System.Windows;
using System.Windows.Controls;

namespace CariVu.UserControls
{
    internal class MediaViewer : UserControl
    {
        public static readonly DependencyProperty MediaProperty =
            DependencyProperty.Register("Media", typeof(IMedia), typeof(MediaViewer),
                new PropertyMetadata(null));

        static MediaViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MediaViewer), new FrameworkPropertyMetadata(typeof(MediaViewer)));
        }

        public IMedia Media
        {
            get { return (IMedia)GetValue(MediaProperty); }
            set { SetValue(MediaProperty, value); }
        }
    }
}
