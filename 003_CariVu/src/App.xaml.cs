using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows;
using CariVu.View;
using CariVu.ViewModel;

namespace CariVu
{
    /// <summary>
    /// The application. Only one instance runs: a later start hands its whole command line, the
    /// executable path first, to the running instance and exits.
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        private const string ServiceName = "SingleInstanceApp";
        private Mutex _singleInstanceMutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var channelName = $"PeltaLor_{Environment.UserName}";
            _singleInstanceMutex = new Mutex(true, channelName, out var firstInstance);
            if (!firstInstance)
            {
                SignalFirstInstance(channelName, Environment.GetCommandLineArgs());
                Shutdown();
                return;
            }

            ChannelServices.RegisterChannel(new IpcServerChannel(channelName), false);
            RemotingServices.Marshal(new InstanceSignal(), ServiceName);

            // Once only, before the first window: it overrides the language of every element.
            ViewModelLocator.Main.SetCulture();

            MainWindow = new MainWindow();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _singleInstanceMutex?.Dispose();
            base.OnExit(e);
        }

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            var window = (MainWindow)MainWindow;
            window.RequestPatientChange(args);
            window.Restore();
            return true;
        }

        private static void SignalFirstInstance(string channelName, string[] args)
        {
            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            var signal = (InstanceSignal)RemotingServices.Connect(typeof(InstanceSignal), $"ipc://{channelName}/{ServiceName}");
            signal.Signal(args);
        }

        /// <summary>
        /// Receives a later instance's command line and hands it on to the UI thread.
        /// </summary>
        private class InstanceSignal : MarshalByRefObject
        {
            public void Signal(string[] args)
            {
                Current.Dispatcher.BeginInvoke(new Action(() => ((ISingleInstanceApp)Current).SignalExternalCommandLineArgs(args)));
            }

            public override object InitializeLifetimeService() => null;
        }
    }
}
