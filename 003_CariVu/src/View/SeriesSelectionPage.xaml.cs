/*
 * Loads its XAML and inherits the input-binding setting from DexCapturePage.
 */
using System.Windows.Controls;

using CariVu.Properties;
using CariVu.ViewModel;

namespace CariVu.View
{
  public partial class SeriesSelectionPage : DexCapturePage {
    public SeriesSelectionPage() {
      InitializeComponent();
    }
  }
}
