/*
 * Switches the tooth map between its primary and secondary sets with a fade. A click on either
 * button fades the Teeth element out over 0.125 s. A dispatcher timer with the same interval then
 * sets IsPrimary on the ToothMap view model from ViewModelLocator and fades Teeth back in.
 * ToothmapUpdated on the DataContext's view model is called at once, before the delayed swap
 * happens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CariVu.ViewModel;

namespace CariVu.View
{
    public partial class ToothMapView
    {
        public ToothMapView()
        {
            InitializeComponent();
        }

        private void Primary_OnClick(object sender, RoutedEventArgs e)
        {
            UpdateToothMap(true);
        }

        private void Secondary_OnClick(object sender, RoutedEventArgs e)
        {
            UpdateToothMap(false);
        }

        /// <summary>
        /// Holds the pending delayed swap, so that a later click can stop it before it fires.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _removeTimer;

        private void UpdateToothMap(bool primary)
        {
            var vm = ViewModelLocator.ToothMap;
            // Returns early when the requested set is already showing, so repeated clicks on the
            // same button start no animation.
            if (vm?.IsPrimary == primary) return;

            var story = new Storyboard();
            var animation = new DoubleAnimation(
                                                1.0,
                                                0.0,
                                                new Duration(TimeSpan.FromSeconds(0.125)));

            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity", new object[0]));
            Storyboard.SetTarget(animation, Teeth);
            story.Children.Add(animation);

            // Stopping the earlier timer drops its pending swap. With rapid clicks, only the last
            // choice is applied.
            _removeTimer?.Stop();
            _removeTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = System.TimeSpan.FromSeconds(0.125)
            };

            _removeTimer.Tick += (s, e) =>
            {
                // The timer interval equals the fade-out length, so the swap lands roughly when
                // Teeth has faded to 0.
                vm.IsPrimary = primary;
                // Stopped on its first tick, so the swap and fade-in happen only once.
                _removeTimer.Stop();

                story = new Storyboard();
                animation = new DoubleAnimation(
                                                0.0,
                                                1.0,
                                                new Duration(TimeSpan.FromSeconds(0.125)));

                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity", new object[0]));
                Storyboard.SetTarget(animation, Teeth);
                story.Children.Add(animation);
                story.Begin();
            };

            _removeTimer.Start();
            // The fade-out starts right after the timer, so both run on the same 0.125 s clock.
            story.Begin();
            (DataContext as ToothMapViewModel)?.ToothmapUpdated();
        }
    }
}
