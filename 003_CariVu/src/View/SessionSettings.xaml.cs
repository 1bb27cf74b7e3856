using System.Windows.Controls;
using System.Windows;

using CariVu.ViewModel;

namespace CariVu.View {
  /// <summary>
  /// Interaction logic for SessionSettings.xaml
  /// </summary>
  public partial class SessionSettings: UserControl {
    /// <summary>
    /// The layout and bindings come from the XAML; no code-behind logic runs here.
    /// </summary>
    public SessionSettings() {
      InitializeComponent();
    }
  }
}
