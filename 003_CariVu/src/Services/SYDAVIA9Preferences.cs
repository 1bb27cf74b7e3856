using System;
using System.IO;
using System.Text.RegularExpressions;
using CariVu.Model;
using CariVu.Utilities;

namespace CariVu.Services
{
    /// <summary>
    /// Reads settings from SYDAVIA.INI in the given root folder, and the language from
    /// SYDAVIA.PNL.
    /// </summary>
    public class SYDAVIA9Preferences : IBangLibPreferences
    {
        private const string SoftwareSection = "SOFTWARE";
        private readonly IniSettings _preferences;
        private readonly string _sydaviaLanguageResourceFile;

        public SYDAVIA9Preferences(string sydaviaRootFolder)
        {
            _preferences = new IniSettings(Path.Combine(sydaviaRootFolder, "SYDAVIA.INI"));
            _sydaviaLanguageResourceFile = Path.Combine(sydaviaRootFolder, "SYDAVIA.PNL");
        }

        public bool UseFDINotation
        {
            get
            {
                // Setting called toothno: us indicates we should use a different notation(Universal)
                var country = _preferences.GetSetting(SoftwareSection, "toothno", "");

                // A non-empty toothno takes precedence: "us" in any case means Universal notation,
                // and any other value means FDI.
                if (!String.IsNullOrEmpty(country))
                {
                    return !String.Equals(country, "us", StringComparison.OrdinalIgnoreCase);
                }

                // With no toothno, country decides instead, with the same rule; a missing country
                // counts as "us", giving Universal.
                country = _preferences.GetSetting(SoftwareSection, "country", "us");

                // Retain this for backwards compat
                return !String.Equals(country, "us", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool FlippedView
        {
            get { return String.Equals(_preferences.GetSetting(SoftwareSection, "flipped", "no"), "yes", StringComparison.OrdinalIgnoreCase); }
        }

        public bool ClearVu
        {
            // Defaults to on when the key is missing; any value other than "yes" turns it off.
            get { return String.Equals(_preferences.GetSetting(SoftwareSection, "inclearvu", "yes"), "yes", StringComparison.OrdinalIgnoreCase); }
        }

        public bool UseClassicClearVuMode
        {
            get
            {
                int clearVuMode;
                // Only a parsable mode other than 2 selects classic mode; a missing or unparsable
                // value does not.
                return int.TryParse(_preferences.GetSetting(SoftwareSection, "clearvumode", "2"), out clearVuMode) && clearVuMode != 2;
            }
        }

        public string Culture
        {
            get
            {
                // First look in the preferences, if there is a value there, use it.
                var culture = _preferences.GetSetting(SoftwareSection, "culture", "");
                if (!String.IsNullOrWhiteSpace(culture))
                    return culture;

                // If not, use logic to figure it out
                var languageInfo = new Regex("\\&helpfile.+\\\"dman(?<language>.+)\\.pdf\"", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                // Throws if SYDAVIA.PNL is missing. The pattern captures the text between "dman"
                // and ".pdf" on the helpfile line; when nothing matches, "us" is used.
                var matches = languageInfo.Match(File.ReadAllText(_sydaviaLanguageResourceFile)).Groups["language"];
                var sydaviaLanguage = (matches.Success ? matches.Value : "us").ToLower();

                var country = _preferences.GetSetting(SoftwareSection, "country", "").ToLower().Trim();
                // For Canada, only French maps to fr-CA; every other language becomes en-US.
                if (country == "ca")
                    return sydaviaLanguage == "fr" ? "fr-CA" : "en-US";

                switch (sydaviaLanguage)
                {
                    case "us": return "en-US";
                    case "de": return "de-DE";
                    case "es": return "es-ES";
                    case "fr": return "fr-FR";
                    case "it": return "it-IT";
                    case "jp": return "ja-JP";
                    case "ru": return "ru-RU";
                    default: return "en-US";
                }
            }
        }

        public string VideoImportFolder
        {
            // Path.Combine throws when xdata is missing, because the default here is null. The
            // bracketed segments are kept literally.
            get { return Path.Combine(_preferences.GetSetting(SoftwareSection, "xdata", null), "[dexcapture]", "[PatientId]"); }
        }

        public bool SavePngWithoutAlphaChannel => false;
    }
}
