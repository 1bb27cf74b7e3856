/*
 * Supplies preferences from an INI file held by IniSettings. Each property asks IniSettings for
 * its setting when it is read. Boolean values go through bool.TryParse, so text other than "true"
 * or "false" (in any case) yields false, even where the default is true. Most settings come from
 * the DIAGNOcam section; only the classic ClearVu mode is read from the X-ray Acquisition section.
 */
using System;
using System.IO;
using CariVu.Model;
using CariVu.Utilities;

namespace CariVu.Services
{
    /// <summary>
    /// Reads DIAGNOcam.ini from the JalroTra\DIAGNOcam folder under the common application data
    /// folder.
    /// </summary>
    public class JalroTraPreferences : IBangLibPreferences
    {
        private const string CompanyName = "JalroTra";
        private const string DIAGNOcamSection = "DIAGNOcam";
        private const string XrayAcquisitionSection = "X-ray Acquisition";
        private readonly IniSettings _preferences;

        public JalroTraPreferences()
        {
            string iniFileDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName, DIAGNOcamSection);
            string iniFile = Path.Combine(iniFileDirectory, "DIAGNOcam.ini");

            _preferences = new IniSettings(iniFile);
        }

        public bool UseFDINotation
        {
            get
            {
                bool value;
                // A missing key falls back to "True", so FDI notation is on unless the file says
                // otherwise; a value such as "yes" fails to parse and gives false.
                return bool.TryParse(_preferences.GetSetting(DIAGNOcamSection, "UseFDINotation", bool.TrueString), out value) && value;
            }
        }

        public bool FlippedView
        {
            get
            {
                bool value;
                return bool.TryParse(_preferences.GetSetting(DIAGNOcamSection, "FlippedView", bool.FalseString), out value) && value;
            }
        }

        public bool ClearVu
        {
            get
            {
                bool clearVu;
                // Defaults to off here, whereas the SYDAVIA preferences default to on.
                return bool.TryParse(_preferences.GetSetting(DIAGNOcamSection, "ClearVu", bool.FalseString), out clearVu) && clearVu;
            }
        }

        public bool UseClassicClearVuMode
        {
            get
            {
                bool clearVu;
                // Non DIAGNOcam setting
                return Boolean.TryParse(_preferences.GetSetting(XrayAcquisitionSection, "UseClassicClearVuMode", bool.FalseString), out clearVu) && clearVu;
            }
        }

        public string Culture
        {
            get { return _preferences.GetSetting(DIAGNOcamSection, "Culture", "en-US"); }
        }

        public string VideoImportFolder
        {
            // This configuration has no video import folder, so callers always get null.
            get { return null; }
        }

        public bool SavePngWithoutAlphaChannel
        {
            get
            {
                bool value;
                // A missing key defaults to saving PNGs without an alpha channel.
                return bool.TryParse(_preferences.GetSetting(DIAGNOcamSection, "NoAlphaChannel", bool.TrueString), out value) && value;
            }
        }
    }
}
