/*
 * Parses the command-line arguments into a patient bridge for design time. It falls back to a
 * patient with id "1" when parsing yields no bridge or an empty patient id, and it remembers the
 * result in Current.
 */
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;
using CariVu.Services;

namespace CariVu.Design
{
    public class DesignPatientBridgeProvider : IPatientBridgeProvider
    {
        public PatientBridge GetPatientBridge ( IList<string> args )
        {
            var bridge = PatientBridgeParser.ParsePatientBridge ( args.ToArray () );

            // The null-conditional covers a parser that returns null. Either a null bridge or one
            // with an empty id is replaced.
            if ( string.IsNullOrEmpty ( bridge?.PatientId ) )
            {
                bridge = new PatientBridge {PatientId = "1"};
            }

            // Assigns Current and returns the same object, so Current is null only until the first
            // call.
            return Current = bridge;
        }

        public PatientBridge Current { get; private set; }
    }
}
