using System;
using System.Configuration;
using CariVu.BangLib;
using CariVu.Model;

namespace CariVu.Services
{
    /// <summary>
    /// Loads the practice software's library from the working folder of the patient bridge on
    /// first use and keeps it until disposed. The library's file name is the "BangLibDll"
    /// application setting. Depends on nothing but the bridge, because the preferences and licence
    /// services depend on this provider.
    /// </summary>
    public class BangLibProvider : IBangLibProvider, IDisposable
    {
        public const string DllSetting = "BangLibDll";
        private readonly Lazy<IBangLib> _bangLib;

        public BangLibProvider(IPatientBridgeProvider patientBridgeProvider)
        {
            WorkingDir = patientBridgeProvider.Current.WorkingDir;
            // The edition bound in BangLibModule (licence provider, title bar) is JalroTra.
            BangLibPreferences = new JalroTraPreferences();
            _bangLib = new Lazy<IBangLib>(() => new XdbBangLib(WorkingDir, ConfigurationManager.AppSettings[DllSetting]));
        }

        public IBangLib BangLib => _bangLib.Value;

        public IBangLibPreferences BangLibPreferences { get; }

        public string WorkingDir { get; }

        /// <summary>
        /// Older libraries lack the video export, which then binds as null.
        /// </summary>
        public bool SupportsDirectVideoImport => BangLib.XpatTryAddVideoFiles != null;

        public void Dispose()
        {
            if (_bangLib.IsValueCreated)
            {
                _bangLib.Value.Dispose();
            }
        }
    }
}
