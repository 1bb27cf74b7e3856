/*
 * Appends an exception's message and stack trace, each on its own new line, to a log message
 * string.
 */
using System;

namespace CariVu.Logging
{
    public static class LogUtil
    {
        public static string WithException(this string message, Exception exception)
        {
            return $"{message}{FormatException(exception)}";
        }

        private static string FormatException(Exception exception)
        {
            if (exception != null)
            {
                return $"{Environment.NewLine}{exception.Message}{Environment.NewLine}{exception.StackTrace}";
            }
            // A null interpolates as empty text, so a null exception leaves the message unchanged.
            return null;
        }
    }
}
