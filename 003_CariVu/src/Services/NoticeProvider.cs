/*
 * Collects the text of every .txt file in a Notices folder beside the executing assembly and joins
 * the texts with a dashed separator line for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CariVu.Services
{
    /// <summary>
    /// Provides contents of the notice files for display to the user.
    /// </summary>
    internal class NoticeProvider : INoticeProvider
    {
        public string GetNotices()
        {
            const string boundary = "--------------------------------------------";
            var separator = Environment.NewLine + boundary + Environment.NewLine;
            var noticeFileContents = GetNoticeFileContents();
            return string.Join(separator, noticeFileContents);
        }

        private string ExecutingAssemblyPath()
        {
            // CodeBase is a file URI, so its path is unescaped (turning %20 back into spaces)
            // before the directory is taken.
            var uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var uri = Uri.UnescapeDataString(uriBuilder.Path);
            return Path.GetDirectoryName(uri);
        }

        private string NoticesPath()
        {
            return Path.Combine(ExecutingAssemblyPath(), "Notices");
        }

        private IEnumerable<string> GetNoticeFileContents()
        {
            // Exceptions thrown here yield an empty sequence, which GetNotices joins into an empty
            // string.
            try
            {
                return Directory.EnumerateFiles(NoticesPath(), "*.txt").Select(File.ReadAllText);
            }
            catch { return Enumerable.Empty<string>(); }
        }
    }
}
