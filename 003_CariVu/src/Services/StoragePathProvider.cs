using System;
using System.IO;
using System.Reflection;

namespace CariVu.Services
{
    /// <summary>
    /// The folders and files of the application: staging and settings under the user's local
    /// application data, the user manual beside the program. Needs nothing from the practice
    /// software, so it also serves a start without a patient.
    /// </summary>
    public class StoragePathProvider : IStoragePathProvider
    {
        private const string ApplicationFolder = "PeltaLor";
        private const string SettingsFile = "PeltaLor.ini";
        private const string UserManual = "UserManual.pdf";

        private static string LocalApplicationData => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationFolder);

        /// <summary>
        /// Uncommitted captures and their session files; created on first use.
        /// </summary>
        public string GetStagingDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(LocalApplicationData, "Staging")).FullName;
        }

        /// <summary>
        /// The settings file itself; it need not exist yet.
        /// </summary>
        public string GetCariVuSettingsPath()
        {
            return Path.Combine(Directory.CreateDirectory(LocalApplicationData).FullName, SettingsFile);
        }

        public string GetAppProgramDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public string GetDesktopStoragePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        /// <summary>
        /// The practice software's per-user INI, as BangLibElevenPreferences reads it.
        /// </summary>
        public string GetSydaviaUserSettings()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Taldarel_Dental", "SYDAVIA_User.ini");
        }

        /// <summary>
        /// Null when no manual ships beside the program, so Help does nothing.
        /// </summary>
        public string GetUserManual()
        {
            var path = Path.Combine(GetAppProgramDirectory(), UserManual);
            return File.Exists(path) ? path : null;
        }
    }
}
