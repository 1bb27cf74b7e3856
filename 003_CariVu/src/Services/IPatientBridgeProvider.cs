/*
 * Builds a PatientBridge from an argument list and exposes the current one.
 */
using System.Collections.Generic;
using CariVu.Model;

namespace CariVu.Services
{
   public interface IPatientBridgeProvider
    {
        PatientBridge Current { get; }

        PatientBridge GetPatientBridge(IList<string> args);
    }
}
