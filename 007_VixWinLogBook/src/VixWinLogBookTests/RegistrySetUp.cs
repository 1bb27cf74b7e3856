using Microsoft.Win32;
using NUnit.Framework;

namespace VixWinLogBookTests
{
    /// <summary>
    /// Gives the run the VixWin settings the fixtures open and expect: the Database and Preferences
    /// keys with their drive and language values. Only missing values are written, so an installed
    /// VixWin keeps its own. Under Mono the run has its own HOME (see the csproj), so the registry
    /// written here is the run's own.
    /// </summary>
    [SetUpFixture]
    public class RegistrySetUp
    {
        [OneTimeSetUp]
        public void Seed()
        {
            Seed(@"Software\Caldavo\VixWin32\Database", "DefaultImageDrive", "C");
            Seed(@"Software\Caldavo\VixWin32\Database", "Dbdrive", "C");
            Seed(@"Software\Caldavo\VixWin32\Preferences", "Language", "lngengls.dll");
        }

        private static void Seed(string key, string name, object value)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(key);
            if (regKey.GetValue(name) == null)
                regKey.SetValue(name, value);
            regKey.Close();
        }
    }
}
