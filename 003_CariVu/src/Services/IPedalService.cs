/*
 * Lists pedal port names and starts or stops the pedal service.
 */
using System.Collections.Generic;

namespace CariVu.Services
{
    public interface IPedalService
    {        
        List<string> GetPedalPortNames();

        void Start();

        void Stop();
    }
}
