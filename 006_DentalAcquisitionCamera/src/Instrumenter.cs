/*
 * Writes log text to the console only when a machine-wide registry flag enables instrumentation.
 */
using Microsoft.Win32;
using System;
using System.Windows;

namespace Dental.Acquisition.Camera
{
    public static class Instrumenter
    {
        /// <summary>
        /// Read once at type initialization, so later registry changes need a restart; a missing
        /// key or value yields false.
        /// </summary>
        private static readonly Boolean _instrument = Convert.ToBoolean(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\SYDAVIA\SYDAVIA DEXCapture", @"Instrumentation", false));

        public static void ToConsole(String log)
        {
            if (_instrument)
                Console.WriteLine(log);
        }
    }
}
