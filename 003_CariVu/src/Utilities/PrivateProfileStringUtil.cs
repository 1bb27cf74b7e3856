using System.Runtime.InteropServices;
using System.Text;

namespace CariVu.Utilities
{
    /// <summary>
    /// Win32 INI file access through kernel32.
    /// </summary>
    static class PrivateProfileStringUtil
    {
        /// <summary>Copies a string into the specified section of an initialization file.</summary>
        /// <param name="lpAppName">Section where the string will be copied.
        /// 
        ///If this parameter is NULL, the entire file, 
        ///including section names and keys, is deleted.</param>
        /// <param name="lpKeyName">Key name to be associated with the string. 
        /// 
        ///If the key does not exist in the specified section, it is created. 
        ///If this parameter is NULL, the whole section, 
        /// including all entries within the section, is deleted.</param>
        /// <param name="lpString">A null-terminated string to be written to the file. 
        /// 
        ///If this parameter is NULL, the key pointed to by the lpKeyName 
        /// parameter is deleted.</param>
        /// <param name="lpFileName">Ini file to write to.</param>
        /// <returns>True if it succeeds, false if it fails.</returns>
        [DllImport("kernel32.dll")]
        public static extern bool WritePrivateProfileString(string lpAppName,
                                                             string lpKeyName,
                                                             string lpString,
                                                             string lpFileName);

        /// <summary>Retrieves a string from the specified section in an initialization file.</summary>
        /// <param name="lpAppName">Section containing the key name.
        ///
        ///If this parameter is NULL, 
        ///GetPrivateProfileString copies all section names in the file 
        ///to the supplied buffer.</param>
        /// <param name="lpKeyName">Key name whose associated string is to be retrieved. 
        /// 
        ///If this parameter is NULL, all key names
        /// in the section specified by the lpAppName parameter are copied
        /// to the buffer specified by the lpReturnedString parameter.</param>
        /// <param name="lpDefault">Default value if the key name cannot be found in the initialization file.</param>
        /// <param name="lpReturnedString">Destination buffer.</param>
        /// <param name="nSize">Size of destination buffer.</param>
        /// <param name="lpFileName">Ini file name.</param>
        /// <returns>Number of bytes copied to destination buffer, not including the terminating null character.</returns>
        [DllImport("kernel32.dll")]
        public static extern uint GetPrivateProfileString(string lpAppName,
                                                               string lpKeyName,
                                                               string lpDefault,
                                                               StringBuilder lpReturnedString,
                                                               uint nSize,
                                                               string lpFileName);

        /// <summary>Retrieves a string from the specified section in an initialization file, using the Unicode entry point.</summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            string lpReturnString,
            int nSize,
            string lpFilename
        );        
    }
}
