/*
 * Loads its XAML-defined layout and presents itself as an IThumbnailCollectionView.
 */
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class HistoricalFilmStripView : IThumbnailCollectionView
    {
        public HistoricalFilmStripView()
        {
            InitializeComponent();
        }
    }
}
