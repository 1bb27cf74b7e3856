/*
 * Reads NorreDex display and acquisition preferences from an INI file under the user's local
 * application data folder. Each property queries the settings object when it is read, so no value
 * is cached in this class. The last two properties return fixed values.
 */
using CariVu.Model;
using CariVu.Utilities;
using System;
using System.IO;

namespace CariVu.Services
{
    /// <summary>
    /// User's preferences associated with NorreDex
    /// </summary>
    public class NorreDexPreferences : IBangLibPreferences
    {
        private const string CompanyName = "Taldarel_Dental";
        private const string SydaviaSection = "SYDAVIA";
        private const string XrayAcquisitionSection = "X-ray Acquisition";
        private readonly IniSettings _preferences;

        public NorreDexPreferences()
        {
            var preferencesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                                                    CompanyName, 
                                                    "DEXCapture - NorreDex Edition");

            var file = Path.Combine(preferencesDirectory, "peltalor.ini");

            _preferences = new IniSettings(file, null);
        }

        /// <summary>
        /// Boolean settings pass False as the default text. They return true only when the stored
        /// text parses as a boolean true, so a missing key or text such as yes gives false.
        /// </summary>
        public bool UseFDINotation
        {
            get
            {
                var useFDINotation = false;
                var usesFdiNotation = _preferences.GetSetting(SydaviaSection, "UseFDINotation", useFDINotation.ToString());
                return bool.TryParse(usesFdiNotation, out useFDINotation) && useFDINotation;
            }
        }

        public bool FlippedView
        {
            get
            {
                var flipVertical = false;
                var flipImage = _preferences.GetSetting(SydaviaSection, "FlippedView", flipVertical.ToString());
                return bool.TryParse(flipImage, out flipVertical) && flipVertical;
            }
        }

        public bool ClearVu
        {
            get
            {
                bool b = false;
                string s = _preferences.GetSetting(SydaviaSection, "ClearVu", b.ToString());

                return bool.TryParse(s, out b) && b;
            }
        }

        /// <summary>
        /// This setting comes from the X-ray Acquisition section; the other settings come from the
        /// SYDAVIA section.
        /// </summary>
        public bool UseClassicClearVuMode
        {
            get
            {
                bool b = false;
                string s = _preferences.GetSetting(XrayAcquisitionSection, "UseClassicClearVuMode", b.ToString());

                return bool.TryParse(s, out b) && b;
            }
        }

        /// <summary>
        /// The culture name is returned as stored, with en-US passed as the default. It is not
        /// validated here.
        /// </summary>
        public string Culture 
        { 
            get { return _preferences.GetSetting(SydaviaSection, "Culture", "en-US"); } 
        }

        public string VideoImportFolder
        {
            get { return null; }
        }

        public bool SavePngWithoutAlphaChannel { get { return false; } }
    }
}
