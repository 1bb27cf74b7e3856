/*
 * Answers every storage path query with one folder under the local application data Temp
 * directory. The constructor creates that folder, so callers can write to it at once.
 */
using System;
using System.IO;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignStoragePathProvider : IStoragePathProvider
    {
        private readonly string _dir;

        public DesignStoragePathProvider ()
        {
            _dir = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.LocalApplicationData ), "Temp", "DexCaptureDesign" );
            DirectoryInfo dirInfo = new DirectoryInfo ( _dir );
            // Create does nothing when the folder already exists, so constructing several
            // providers is harmless.
            dirInfo.Create ();
        }

        public string GetStagingDirectory ()
        {
            // Staging, settings, program, desktop, user settings and manual queries all return
            // this same folder.
            return _dir;
        }

        public string GetCariVuSettingsPath ()
        {
            return _dir;
        }

        public string GetAppProgramDirectory ()
        {
            return _dir;
        }

        public string GetDesktopStoragePath ()
        {
            return _dir;
        }

        public string GetSydaviaUserSettings ()
        {
            return _dir;
        }

        public string GetUserManual ()
        {
            return _dir;
        }
    }
}
