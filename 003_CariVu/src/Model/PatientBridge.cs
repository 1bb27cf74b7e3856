/*
 * Turns command-line arguments into a PatientBridge holding the patient id, image id, working
 * directory, preferred modality and culture. An option is recognised by a '-' or '/' prefix
 * followed by a letter, matched regardless of case. Any other argument becomes the patient id.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CariVu.Model
{
    internal static class PatientBridgeParser
    {
        public static PatientBridge ParsePatientBridge(string[] args)
        {
            // The working directory defaults to the folder of the executing assembly. That default
            // is kept when no -w option is given or args is null.
            var workingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var result = new PatientBridge
            {
                WorkingDir = workingDir
            };

            if (args == null)
            {
                return result;
            }

            // The first element is dropped and never parsed.
            args = args.Skip(1).ToArray();

            foreach (var arg in args)
            {
                if (arg.StartsWith("-i", StringComparison.InvariantCultureIgnoreCase) ||
                    arg.StartsWith("/i", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A bare "-i" with nothing after the letter is ignored rather than clearing
                    // the id.
                    if (arg.Length > 2)
                    {
                        result.ImageId = arg.Substring(2);
                    }
                }
                else if (arg.StartsWith("-w", StringComparison.InvariantCultureIgnoreCase) ||
                         arg.StartsWith("/w", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (arg.Length > 2)
                    {
                        // Quotes and trailing backslashes are removed, so /w"C:\Data\" gives
                        // C:\Data.
                        result.WorkingDir = arg
                            .Substring(2)
                            .Trim('"')
                            .TrimEnd('\\');
                    }
                }
                else if (arg.StartsWith("-m", StringComparison.InvariantCultureIgnoreCase) ||
                         arg.StartsWith("/m", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The value is trimmed and parsed regardless of case; an unknown name leaves
                    // the modality unchanged.
                    if (arg.Length > 2 &&
                        Enum.TryParse(arg.Substring(2).Trim(), true, out AcquisitionModality modality))
                    {
                        result.PreferredModality = modality;
                    }
                }
                else if (arg.StartsWith("-l", StringComparison.InvariantCultureIgnoreCase) ||
                         arg.StartsWith("/l", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (arg.Length > 2)
                    {
                        result.Culture = arg.Substring(2);
                    }
                }
                else
                {
                    // When there are several plain arguments, the last one wins.
                    result.PatientId = arg;
                }
            }

            return result;
        }
    }

    public class PatientBridge
    {
        public string ImageId { get; set; }
        public string PatientId { get; set; }
        public string WorkingDir { get; set; }
        public AcquisitionModality PreferredModality { get; set; }
        public string Culture { get; set; }
    }
}
