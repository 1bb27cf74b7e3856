/*
 * Returns file system locations as strings: the staging, settings, program, desktop storage and
 * user settings paths, plus the user manual.
 */
using CariVu.BangLib;
using Dental.Teeth.Utility;
using GalaSoft.MvvmLight.Threading;
using CariVu.Model;

namespace CariVu.Services
{
    public interface IStoragePathProvider
    {
        string GetStagingDirectory();

        string GetCariVuSettingsPath();

        string GetAppProgramDirectory();

        string GetDesktopStoragePath();

        string GetSydaviaUserSettings();

        string GetUserManual();
    }
}
