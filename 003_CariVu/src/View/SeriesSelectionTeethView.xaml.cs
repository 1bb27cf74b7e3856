/*
 * A WPF user control shows the teeth for series selection. An attached bool property turns its
 * Teeth element on or off. Two click handlers switch the shared tooth map between primary and
 * secondary teeth. The switch fades Teeth out over 0.125 s, a one-shot timer with the same
 * interval flips IsPrimary, and then Teeth fades back in.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CariVu.ViewModel;

namespace CariVu.View {
  public partial class SeriesSelectionTeethView : UserControl {
    public SeriesSelectionTeethView() {
      InitializeComponent();
    }

    #region Attached Properties
    /// <summary>
    /// The registered name is "EnableTeeth", so the accessors are named SetEnableTeeth and
    /// GetEnableTeeth. The default is true, so the teeth stay enabled until the property is set to
    /// false.
    /// </summary>
    public static readonly DependencyProperty EnabledProperty =
      DependencyProperty.RegisterAttached(
          "EnableTeeth",
          typeof(bool),
          typeof(SeriesSelectionTeethView),
          new PropertyMetadata(true, EnablePropertyChanged)
          );

    public static void SetEnableTeeth(DependencyObject element, bool value) {
      element.SetValue(EnabledProperty, value);
    }
    public static bool GetEnableTeeth(DependencyObject element) {
      return (bool)element.GetValue(EnabledProperty);
    }

    private static void EnablePropertyChanged(DependencyObject d,
                                      DependencyPropertyChangedEventArgs e) {
      // Acts only when the property is set on this control type; on other elements the value is
      // stored but has no effect.
      if (!(d is SeriesSelectionTeethView) || e.NewValue.GetType() != typeof(bool))
        return;

      ((SeriesSelectionTeethView)d).Teeth.IsEnabled = (bool)e.NewValue;
    }
    #endregion

    private System.Windows.Threading.DispatcherTimer _removeTimer;

    #region Change tooth maps


    private void Primary_OnClick(object sender, RoutedEventArgs e) {
      UpdateToothMap(true);
    }
    private void Secondary_OnClick(object sender, RoutedEventArgs e) {
      UpdateToothMap(false);
    }
    private void UpdateToothMap(bool primary) {
      var map = ViewModelLocator.ToothMap;
      // Does nothing when the map is already in the requested mode, for example when IsPrimary is
      // true and Primary is clicked.
      if (map?.IsPrimary != primary) {
        var story = new System.Windows.Media.Animation.Storyboard();
        var animation = new System.Windows.Media.Animation.DoubleAnimation(
            1, 0, new Duration(TimeSpan.FromSeconds(.125)));

        System.Windows.Media.Animation.Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
        System.Windows.Media.Animation.Storyboard.SetTarget(animation, Teeth);

        story.Children.Add(animation);

        // The interval matches the fade-out duration, so the mode flips once Teeth has reached
        // zero opacity.
        _removeTimer = new System.Windows.Threading.DispatcherTimer();
        _removeTimer.Interval = TimeSpan.FromSeconds(.125);

        _removeTimer.Tick += (s, e) => {
          map.IsPrimary = primary;
          ((System.Windows.Threading.DispatcherTimer)s).Stop();
          // Reassigns the captured story and animation to a fresh 0-to-1 fade-in.
          story = new System.Windows.Media.Animation.Storyboard();
          animation = new System.Windows.Media.Animation.DoubleAnimation(
              0, 1, new Duration(TimeSpan.FromSeconds(.125)));

          System.Windows.Media.Animation.Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
          System.Windows.Media.Animation.Storyboard.SetTarget(animation, Teeth);

          story.Children.Add(animation);
          story.Begin();
        };

        _removeTimer.Start();
        // Starts the fade-out right after the timer. The view model is notified straight after
        // this, before the tick changes IsPrimary.
        story.Begin();

        (DataContext as CariVu.ViewModel.ToothMapViewModel)?.ToothmapUpdated();
      }

    }
    #endregion

  }
}
