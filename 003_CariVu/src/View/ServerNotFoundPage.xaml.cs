/*
 * Page derived from DexCapturePage that only loads its XAML content.
 */
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class ServerNotFoundPage : DexCapturePage
    {
        public ServerNotFoundPage()
        {
            InitializeComponent();
        }
    }
}
