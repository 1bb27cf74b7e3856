/*
 * One shared RelayCommand instance that asks ShutdownService to shut down; it has no CanExecute
 * delegate, so it is always enabled.
 */
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;

using CariVu.Services;

namespace CariVu.Extensions
{
    internal class ShutdownCommand
    {
        public static ICommand Instance { get; } = new RelayCommand(ShutdownCommandExecuted);

        private static void ShutdownCommandExecuted()
        {
            ShutdownService.RequestShutdown();
        }
    }
}
