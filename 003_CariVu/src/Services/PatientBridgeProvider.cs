using System;
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;

namespace CariVu.Services
{
    /// <summary>
    /// Holds the patient bridge of the process's own command line from construction on, so the
    /// culture and the modality can be read before any patient loads. A command line without an
    /// id leaves PatientId null.
    /// </summary>
    public class PatientBridgeProvider : IPatientBridgeProvider
    {
        public PatientBridgeProvider()
        {
            GetPatientBridge(Environment.GetCommandLineArgs());
        }

        public PatientBridge Current { get; private set; }

        /// <summary>
        /// args is a full command line, the program path first (the parser skips it).
        /// </summary>
        public PatientBridge GetPatientBridge(IList<string> args)
        {
            return Current = PatientBridgeParser.ParsePatientBridge(args?.ToArray());
        }
    }
}
