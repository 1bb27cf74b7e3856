/*
 * Window code-behind for the main window. It remembers the state the window had before minimizing,
 * so Restore can return to it. It passes patient-change requests to the main view model and routes
 * the confirm and cancel clicks to callbacks held by the clicked element's
 * PatientListenerViewModel. When the window closes, two handlers run: one saves the window
 * placement to user settings, and the other gives the cancel args to ShutdownService. The saved
 * placement is reapplied in OnSourceInitialized, after the native window handle exists.
 */
using CariVu.Properties;
using CariVu.Services;
using CariVu.Utilities;
using CariVu.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by Min_OnClick and read by Restore. It holds WindowState.Normal until the first
        /// minimize.
        /// </summary>
        private WindowState _lastWindowState;

        public MainWindow()
        {
            InitializeComponent();  
            Closing += MainWindowClosing;
            // Handlers run in subscription order, so the placement is saved before ShutdownService
            // sees the event.
            Closing += (o, e) => ShutdownService.MainWindowClosing(e);
        }

        private void Min_OnClick(object sender, RoutedEventArgs e)
        {
            this._lastWindowState = this.WindowState;
            this.WindowState = WindowState.Minimized;
        }

        private void Max_OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles only between Normal and Maximized. Any state other than Normal, including
            // Minimized, goes to Normal.
            this.WindowState = (this.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal);
        }

        /// <summary>
        /// Restores the window to its previous state and gives it focus
        /// </summary>
        public void Restore()
        {
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = this._lastWindowState;
            }

            // Activate runs even when the window was not minimized, so the window is brought
            // forward either way.
            Activate();
        }

        public void RequestPatientChange(IList<string> args)
        {           
            // Does nothing when the locator has no Main view model.
            ViewModelLocator.Main?.RequestPatientChange(args);
        }
        
        private void PatientChangeYes_OnClick(object sender, RoutedEventArgs e)
        {
            // The patient listener holds the callback that lets the waiting patient change go on.
            ((sender as FrameworkElement)?.DataContext as PatientListenerViewModel)?.PatientCanChangeCallback?.Invoke();
        }

        private void PatientChangeCancel_OnClick(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as PatientListenerViewModel)?.CancelPatientChangeCallback?.Invoke();
        }

        private void MainWindowClosing(object sender, CancelEventArgs e)
        {
            Settings.Default.MainWindowPlacement = WindowPlacement.GetPlacement(this);
            Settings.Default.Save();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            WindowPlacement.SetPlacement(this, Settings.Default.MainWindowPlacement);
            base.OnSourceInitialized(e);
        }
    }
}
