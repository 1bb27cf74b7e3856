/*
 * Reads and writes settings in one INI file through private-profile calls. When a key reads as
 * empty here, it falls back to an optional second IniSettings.
 */
using System.Collections.Generic;
using System.Text;

namespace CariVu.Utilities
{
    public class IniSettings
    {
        private readonly IniSettings _childSettings;
        private readonly string _file;

        public IniSettings(string file, IniSettings childSettings = null)
        {
            _file = file;
            _childSettings = childSettings;
        }

        public bool WriteSetting(string section, string key, string value)
        {
            return PrivateProfileStringUtil.WritePrivateProfileString(section, key, value, _file);
        }

        public string GetSetting(string section, string key, string defaultValue)
        {
            var stringBuilder = new StringBuilder(1024);
            var size = PrivateProfileStringUtil.GetPrivateProfileString(section, key, null, stringBuilder, (uint) stringBuilder.Capacity, _file);
            // A size of 0 means the key is absent or empty. The child is then asked, and only the
            // last link in the chain returns defaultValue.
            return size == 0 && _childSettings != null ? _childSettings.GetSetting(section, key, defaultValue) : size != 0 ? stringBuilder.ToString() : defaultValue;
        }

        public List<string> GetKeys(string section)
        {
            string keyString = new string(' ', 32000);
            PrivateProfileStringUtil.GetPrivateProfileString(section, null, null, keyString, 32000, _file);

            // Key names are expected null-separated, followed by an extra null and then the
            // untouched space padding. So "a\0b\0\0" plus spaces splits into a, b, an empty entry
            // and the padding, and removing the last two leaves a and b.
            List<string> array = new List<string>(keyString.Split('\0'));
            if (array.Count >= 2)
            {
                array.RemoveRange(array.Count - 2, 2);
            }

            return array;
        }
    }
}
