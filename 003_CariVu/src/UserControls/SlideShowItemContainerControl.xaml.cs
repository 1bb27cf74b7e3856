/*
 * Code-behind for a XAML control that loads its markup in the constructor and exposes one bindable
 * slideshow item.
 */
using System.Windows;
using System.Windows.Controls;
using CariVu.Model;

namespace CariVu.UserControls
{
    /// <summary>
    /// Interaction logic for SlideShowItemContainerControl.xaml
    /// </summary>
    public partial class SlideShowItemContainerControl : UserControl
    {
        public SlideShowItemContainerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is registered under the name Item, which is the name XAML bindings use,
        /// even though the field is named ItemsProperty.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Item", typeof(ImageSlideshowItem), typeof(SlideShowItemContainerControl),
                new PropertyMetadata(null));

        public ImageSlideshowItem Item
        {
            get { return (ImageSlideshowItem)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
    }
}
