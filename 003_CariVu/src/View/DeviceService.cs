/*
 * Holds the code-behind for several WPF views and pages. Each constructor only loads its XAML
 * through InitializeComponent, except DexCapturePage. DexCapturePage is a plain base Page whose
 * constructor sets the PropagateInputBindingsToWindow attached property from InputBindingBehavior
 * on itself. AboutPage and ToothAssignmentPage derive from it, so that setting is applied in the
 * base constructor before their own XAML is loaded. The two licensing pages derive from Page
 * directly and do not get it.
 */
using System.Windows.Threading;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Media.Animation;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Ninject;

using CariVu.ViewModel;
using CariVu.Properties;
using CariVu.Extensions;

using Dental.Acquisition;


using Brushes = System.Windows.Media.Brushes;

using Point = System.Windows.Point;


namespace CariVu.View {
  /// <summary>
  /// Interaction logic for AcquisitionControlView.xaml
  /// </summary>
  public partial class AcquisitionControlView : System.Windows.Controls.UserControl {
    public AcquisitionControlView() {
      InitializeComponent();
    }
  }

  /// <summary>
  /// Support for about screen
  /// </summary>
  public partial class AboutPage : DexCapturePage {
    /// <summary>
    /// The DexCapturePage base constructor runs first, so the input-binding setting is already on
    /// this page when InitializeComponent runs.
    /// </summary>
    public AboutPage() {
      InitializeComponent();
    }
  }

  /// <summary>
  /// This class provides support for the acquire guide dock panel control
  /// </summary>
  public partial class AcquireGuideDockPanel : System.Windows.Controls.UserControl {
    public AcquireGuideDockPanel() {
      InitializeComponent();
    }
  }

  public partial class ApplicationInformation : System.Windows.Controls.UserControl {
    public ApplicationInformation() {
      InitializeComponent();
    }
  }

  public partial class CompareToolbarView : System.Windows.Controls.UserControl {
    public CompareToolbarView() {
      InitializeComponent();
    }
  }

  /// <summary>
  /// Base class of all capture pages.
  /// </summary>
  public class DexCapturePage : System.Windows.Controls.Page {
    public DexCapturePage() {
      // Sets the flag on the page instance itself, so each page derived from this class gets it
      // without calling anything extra.
      CariVu.Extensions.InputBindingBehavior.SetPropagateInputBindingsToWindow(this, true);
    }
  }

  public partial class LicensingPageDevice : System.Windows.Controls.Page {
    /// <summary>
    /// This page derives from Page rather than DexCapturePage, so the input-binding setting is not
    /// applied here.
    /// </summary>
    public LicensingPageDevice() {
      InitializeComponent();
    }
  }

  public partial class ToothAssignmentPage : DexCapturePage {
    /// <summary>
    /// Inherits the input-binding setting from the DexCapturePage constructor, which runs before
    /// this one.
    /// </summary>
    public ToothAssignmentPage() {
      InitializeComponent();
    }
  }
  public partial class LicensingPageNorreDex : System.Windows.Controls.Page {
    public LicensingPageNorreDex() {
      InitializeComponent();
    }
  }

  public partial class PreferencesDexCamDeviceControl : System.Windows.Controls.UserControl {
    public PreferencesDexCamDeviceControl() {
      InitializeComponent();
    }
  }
  public partial class PreferencesCariVuDeviceControl : System.Windows.Controls.UserControl {
    public PreferencesCariVuDeviceControl() {
      InitializeComponent();
    }
  }
  /// <summary>
  /// Module Preference Control
  /// </summary>
  public partial class PreferencesModuleControl : System.Windows.Controls.UserControl {
    public PreferencesModuleControl() {
      InitializeComponent();
    }
  }

  public partial class PreferencesPedalsControl : System.Windows.Controls.UserControl {
    public PreferencesPedalsControl() {
      InitializeComponent();
    }
  }
}
