/*
 * Routes application exit through the MVVM Light messenger. A shutdown request is broadcast with a
 * callback. Only when a receiver runs that callback is the shutdown notice sent, the view models
 * cleaned up and the application shut down.
 */
using System.ComponentModel;
using System.Windows;
using CariVu.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace CariVu.Services
{
    static class ShutdownNotificationTokens
    {
        public static readonly string RequestShutdown = "RequestShutdown";
        public static readonly string NotifyShutdown = "NotifyShutdown";
    }

    internal class ShutdownService
    {
        public static bool IsShuttingDown { get; private set; }

        public static void MainWindowClosing(CancelEventArgs e)
        {
            // The window stays open; exit happens only through the request's callback.
            e.Cancel = true;
            RequestShutdown();
        }

        public static void RequestShutdown()
        {
            // The flag is set before sending, so later calls return at once even if the callback
            // never runs.
            if (IsShuttingDown) return;
            
            IsShuttingDown = true;
                
            var message = new NotificationMessageAction(ShutdownNotificationTokens.RequestShutdown, () => 
            {
                Messenger.Default.Send(new NotificationMessage(ShutdownNotificationTokens.NotifyShutdown), ShutdownNotificationTokens.NotifyShutdown);

                ViewModelLocator.Cleanup();
                Application.Current.Shutdown();
            });

            Messenger.Default.Send(message, ShutdownNotificationTokens.RequestShutdown);
        }
    }
}
