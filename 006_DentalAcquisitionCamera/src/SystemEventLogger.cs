/*
 * Static wrapper around EventLog: Register creates the event source if it is missing, and Log
 * writes entries under that source with the numeric ApplicationEventId as the event id.
 */
using System;
using System.Diagnostics;

namespace Dental.Acquisition.Camera
{
    // Used to log various issues to the windows event logger
    public class SystemEventLogger
    {
        private static readonly string _source = "JalroTra DIAGNOcam";
        private static readonly string _log = "Application";

        public static void Register()
        {
            try
            {
                // Creating a source usually needs administrator rights; any failure is only
                // printed to the console.
                if (!EventLog.SourceExists(_source))
                {
                    EventLog.CreateEventSource(_source, _log);
                }
            }
            catch(Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        public static void Log(string message, ApplicationEventId applicationEventId, EventLogEntryType type)
        {
            try
            {
                // Write errors are printed and swallowed, so logging never throws to the caller.
                EventLog.WriteEntry(_source, message, type, (int) applicationEventId);
            }
            catch(Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
    }
}
