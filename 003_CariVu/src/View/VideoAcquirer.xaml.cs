/*
 * Code-behind whose constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class VideoAcquirer
    {
        public VideoAcquirer()
        {
            InitializeComponent();
        }
    }
}
