/*
 * Reads the SYDAVIA viewer and acquisition preferences from INI files, using a per-user file under
 * local application data opened over a machine-wide file under common application data. Each
 * property calls GetSetting on every access, passing the default it should fall back on.
 */
using CariVu.Model;
using CariVu.Utilities;
using System;
using System.IO;

namespace CariVu.Services
{
    public class BangLibElevenPreferences : IBangLibPreferences
    {
        private const string CompanyName           = "Taldarel_Dental";
        private const string SydaviaSection          = "SYDAVIA";
        private const string XrayAcquisitionSection = "X-ray Acquisition";
        private const string VideoAcquisitionSection = "Video Acquisition";
        private const string VideoFolderName = "Video";

        private readonly IniSettings _preferences;
        private readonly string _workingDirectory;

        public BangLibElevenPreferences(string workingDir)
        {
            _workingDirectory = workingDir;

            var applicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var sharedIniPath = Path.Combine(applicationData, CompanyName, "SYDAVIA.INI");
            var sharedPreferences = new IniSettings(sharedIniPath);

            var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var userIniPath = Path.Combine(localApplicationData, CompanyName, "SYDAVIA_User.ini");
            // The shared settings object is passed in as the second source of the per-user
            // settings.
            _preferences = new IniSettings(userIniPath, sharedPreferences);
        }

        public bool UseFDINotation
        {
            get
            {
                bool value;
                // A missing value reads as false, and so does one that bool.TryParse rejects, such
                // as yes or 1. The text true is accepted in any letter case, and the same rule
                // applies to the other flags below.
                return bool.TryParse(_preferences.GetSetting(SydaviaSection, "UseFDINotation", bool.FalseString), out value) && value;
            }
        }

        public bool FlippedView
        {
            get
            {
                bool value;
                return bool.TryParse(_preferences.GetSetting(SydaviaSection, "FlippedView", bool.FalseString), out value) && value;
            }
        }

        public bool ClearVu
        {
            get
            {
                bool value;
                return bool.TryParse(_preferences.GetSetting(SydaviaSection, "ClearVu", bool.FalseString), out value) && value;
            }
        }

        public bool UseClassicClearVuMode
        {
            get
            {
                bool value;
                return bool.TryParse(_preferences.GetSetting(XrayAcquisitionSection, "UseClassicClearVuMode", bool.FalseString), out value) && value;
            }
        }

        public string Culture => _preferences.GetSetting(SydaviaSection, "Culture", "en-US");

        /// <summary>
        /// With no VideoFolder setting, the folder is a Video subfolder of the working directory
        /// given to the constructor.
        /// </summary>
        public string VideoImportFolder => _preferences.GetSetting(VideoAcquisitionSection, "VideoFolder", null) ?? Path.Combine(_workingDirectory, VideoFolderName);
        
        public bool SavePngWithoutAlphaChannel => false;
    }
}
